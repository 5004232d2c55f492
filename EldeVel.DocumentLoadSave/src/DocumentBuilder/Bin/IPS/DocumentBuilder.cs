/*
 * Reads a binary slide-and-stroke file into a Document in one sequential pass: a file header, a
 * fixed-length field that is skipped, a slide count, then for each slide a header followed by its
 * stroke records. Each stroke record is a header followed by its coordinates. Marker strokes
 * become Pen objects carrying marker type, color and width, with points read by the base
 * ReadPenPoints. Eraser strokes are read and dropped. Every step must consume exactly its own
 * bytes, or every later record would be read from the wrong offset.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model;
using EldeVel.Model.Drawn;
using EldeVel.Model.Property;
using EldeVel.Utility;
using Pen = EldeVel.Model.Drawn.Pen;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.Bin.IPS
{
    #region class DocumentBuilder

    /// <summary>
    /// Binary IPS document builder.
    /// </summary>
    internal sealed class DocumentBuilder : BaseDocumentBuilder
    {
        #region Constants

        private const int PB_PPT_PATH_LENGTH = 312;
        private const string PB_APL_NAME = "PBIntAtv";
        private const string PB_STR_FILE_PROJECTOR = "Projector";

        #endregion Constants

        #region BaseDocumentBuilder implementation

        /// <summary>
        /// Builds the document from specified stream.
        /// </summary>
        /// <param name="pFileStream"> Stream to read from. </param>
        /// <returns> Build document. </returns>
        public static Document Build(FileStream pFileStream)
        {
            // create document to work with
            Document doc = new Document();

            // obtain general file information
            PBFileInfBlock fileInfBlock = ReadStruct<PBFileInfBlock>(pFileStream);
            if (fileInfBlock.m_aplId != PB_APL_NAME &&
                fileInfBlock.m_fileId != PB_STR_FILE_PROJECTOR)
                throw new DocumentBuilderException("Wrong version."); // to be localized in IPS implementation
            // Skips the PB_PPT_PATH_LENGTH bytes that follow the file header without reading them,
            // so the slide count is read from the next position.
            pFileStream.Seek(PB_PPT_PATH_LENGTH, SeekOrigin.Current);

            // obtain number of slides used
            UInt32 nSlides = ReadUInt32(pFileStream);

            // go through all slides
            bool hasMarkersOnZeroPage = false;
            for (UInt32 i = 0; i < nSlides; ++i)
            {
                // slide header
                PBPPTDrawHeader header = ReadStruct<PBPPTDrawHeader>(pFileStream);

                // process document to add a new page
                Page page = new Page();

                // A slide number below the current page count inserts the page at that index; any
                // other number appends. For example, with 3 pages, slide number 1 is inserted at
                // index 1, while slide number 7 becomes index 3, so no gaps are created.
                if (doc.Pages.Count > header.nSlideNo)
                {
                    doc.InsertPage(page, (int)header.nSlideNo);
                }
                else
                {
                    doc.AddPage(page);
                }

                // Remembered for the final padding step, which decides whether a leading empty
                // page is needed.
                if (header.nSlideNo == 0)
                {
                    hasMarkersOnZeroPage = true;
                }

                // go through all objects on this slide
                for (UInt32 j = 0; j < header.nStroke; ++j)
                {
                    // object header
                    PBObjStroke strokeHeader = ReadStruct<PBObjStroke>(pFileStream);

                    // process object
                    Pen pen = new Pen();

                    // process marker/eraser type
                    switch (strokeHeader.iType)
                    {
                        case ToolType.PB_OBJ_DRAW_PCMARKER:
                            pen.Properties[PropertyTypes.MarkerType].Value = (int)MarkerType.HighQuality;
                            break;
                        case ToolType.PB_OBJ_DRAW_PCMARKER_HIGHLIGHT:
                            pen.Properties[PropertyTypes.MarkerType].Value = (int)MarkerType.Highlight;
                            break;
                        // Eraser records are not kept, but their nCoord * 4 bytes of coordinates
                        // are still read so the stream stays aligned on the next stroke header.
                        case ToolType.PB_OBJ_DRAW_PCERASER:
                            //PBE ignores eraser objects
                            pen.Dispose();

                            // skip bytes
                            int byteLength = strokeHeader.nCoord * 2 * 2/*sizeof(short)*/;
                            byte[] buf = new byte[byteLength];
                            if (pFileStream.Read(buf, 0, byteLength) != byteLength)
                                throw new DocumentBuilderException("Unabled to read points");

                            // Goes straight to the next stroke, so the disposed pen never gets
                            // properties and is never added to the page.
                            continue;
                        default:
                            // Any other tool type aborts the whole build.
                            throw new NotSupportedException();
                    }

                    // color
                    pen.Properties[PropertyTypes.Color].Value = ColorTranslator.FromWin32(strokeHeader.attColor);

                    // width
                    pen.Properties[PropertyTypes.MarkerWidth].Value = strokeHeader.attWidth;

                    // points
                    ReadPenPoints(pFileStream, strokeHeader.nCoord, pen);

                    // add to page
                    page.Add(pen);
                }
            }

            // A trailing empty page is always added. An empty first page is inserted only when no
            // slide numbered zero was read. For example, 3 slides numbered 1 to 3 give 3 + 2 = 5
            // pages.
            doc.AddPage(new Page());
            if (hasMarkersOnZeroPage == false)
            {
                doc.InsertPage(new Page(), 0);
                Debug.Assert(doc.Pages.Count == nSlides + 2);
            }
            else
            {
                Debug.Assert(doc.Pages.Count == nSlides + 1);
            }

            // done
            return doc;
        }

        #endregion BaseDocumentBuilder implementation
    }

    #endregion class DocumentBuilder
}
