/*
 * Writes GDI+ images as TIFF: either a new file of one or more pages, or an existing file rebuilt
 * with new pages appended. Every path follows one encoder order: save the first page with
 * MultiFrame, add each further page with SaveAdd and FrameDimensionPage, then close with Flush.
 * Appending rewrites all pages into a temporary file and swaps it in with File.Replace. Failures
 * surface as ApplicationException.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using Encoder = System.Drawing.Imaging.Encoder;

namespace EldeVel.Utility
{
    public static class TiffUtility
    {
        /// <summary>
        /// A null array does nothing, and an empty one writes nothing, since neither length branch
        /// matches.
        /// </summary>
        public static void SaveMultipage(string pFileName, Image[] pImages, bool pIsCompression)
        {
            if(pImages != null)
            {
                // LZW when compression is requested, otherwise uncompressed; the same parameter is
                // used for every page.
                long compressionLevel = pIsCompression ? (long)EncoderValue.CompressionLZW : (long)EncoderValue.CompressionNone;
                EncoderParameter codecParameter = new EncoderParameter(Encoder.Compression, compressionLevel);

                try
                {
                    // The encoder is found by its format description.
                    ImageCodecInfo codecInfo = GetCodecForstring("TIFF");
                    // A single page is saved and flushed in one call, with no SaveAdd.
                    if(pImages.Length == 1) // Only one image which to be save
                    {
                        EncoderParameters encoderParams = new EncoderParameters(2);
                        encoderParams.Param[0] = codecParameter;
                        encoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);

                        pImages[0].Save(pFileName, codecInfo, encoderParams);
                    }
                    else if(pImages.Length > 1) // need multi page tiff
                    {
                        EncoderParameters encoderParams = new EncoderParameters(2);
                        encoderParams.Param[0] = codecParameter;
                        encoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
                        
                        // The old file goes first so the multi-frame save starts a fresh file.
                        File.Delete(pFileName);
                        pImages[0].Save(pFileName, codecInfo, encoderParams);

                        // A null entry ends the loop, so [a, b, null, d] writes only a and b.
                        for(int index = 1; index < pImages.Length; index++)
                        {
                            if(pImages[index] == null)
                                break;

                            encoderParams.Param[0] = codecParameter;
                            encoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                            // Later pages are attached through the first image, which holds the
                            // open encoder until the Flush.
                            pImages[0].SaveAdd(pImages[index], encoderParams);
                        }

                        encoderParams = new EncoderParameters(1);
                        encoderParams.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
                        // The final Flush closes the multi-frame file; pages added after it would
                        // not be written.
                        pImages[0].SaveAdd(encoderParams);
                    }
                }
                catch(Exception pExp)
                {
                    // Only the original message text is carried over, with a fixed suffix.
                    throw new ApplicationException(pExp.Message + "  Error in saving as multipage " );
                }
            }
        }

        /// <summary>
        /// Appends pages to an existing TIFF. The original is read through an open stream, all its
        /// pages and the new ones are written to a file in pTempDirectory, and that file then
        /// replaces the original. The old content is kept as a .Backup beside it.
        /// </summary>
        public static void SaveToExistingFile(string pFileName, Image[] pImages, string pTempDirectory, bool pIsTIFFCompression)
        {
            Image origionalTiffImage = null;
            FileStream st = null;
            try
            {
                // GetTempFileName creates an empty file in the system temp folder; only its name
                // is reused inside pTempDirectory, so that file is deleted at once.
                string tempFilePath = Path.GetTempFileName();
                File.Delete(tempFilePath);

                if(! Directory.Exists(pTempDirectory))
                {
                    Directory.CreateDirectory(pTempDirectory);
                }

                string tempFile = Path.Combine(pTempDirectory, Path.GetFileName(tempFilePath));
                long compressionLevel = pIsTIFFCompression ? (long)EncoderValue.CompressionLZW : (long)EncoderValue.CompressionNone;
                // The stream stays open while the image is in use, because an image read with
                // Image.FromStream depends on its stream.
                st = File.Open(pFileName, FileMode.Open, FileAccess.ReadWrite);
                
                origionalTiffImage = Image.FromStream(st); 

                // Set the posiotion of stream at first place otherwise it can throw argument exception 
                // on save of image using stream.
                st.Position = 0;

                // The page count picks the copy path: one page is saved directly, and more pages
                // are copied frame by frame.
                int pageCount = GetPageNumber(origionalTiffImage);

                if(pImages != null)
                {
                    if(pageCount > 1)
                        SaveImageExistingMultiplePage(pImages, origionalTiffImage, compressionLevel, pageCount, tempFile);
                    else if(pageCount == 1)
                        SaveImageExistingSinglePage(pImages, origionalTiffImage, compressionLevel, tempFile);
                }
                else
                {
                    // Thrown inside the try, so it reaches the caller wrapped again with the
                    // common suffix.
                    throw new ApplicationException("Please give existing File and newly scanned image");
                }

                // The original is closed before the swap, since File.Replace needs the target file
                // free.
                origionalTiffImage.Dispose();
                st.Flush();
                st.Close();

                // Moves the temp file over pFileName and keeps the previous content as tempFile +
                // ".Backup"; true lets metadata mismatches pass.
                File.Replace(tempFile, pFileName, tempFile + ".Backup", true);
            }
            catch(Exception pExp)
            {
                throw new ApplicationException(pExp.Message + "  Error in saving as multipage " );
            }
            finally
            {
                if(origionalTiffImage != null)
                    origionalTiffImage.Dispose();
                if(st != null)
                    st.Close();
            }
        }

        /// <summary>
        /// The single-page original becomes the first frame, and every new image follows as a
        /// further page.
        /// </summary>
        private static void SaveImageExistingSinglePage(Image[] pImages, Image pOrigionalImage, long pCompressionLevel, string pTempFile)
        {
            try
            {
                ImageCodecInfo codecInfo = GetCodecForstring("TIFF");

                EncoderParameters encoderParams = new EncoderParameters(2);
                EncoderParameter codecParameter = new EncoderParameter(Encoder.Compression, pCompressionLevel );
                encoderParams.Param[0] = codecParameter;
                encoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);

                pOrigionalImage.Save(pTempFile, codecInfo, encoderParams);

                // Every entry is appended, with no early stop on null.
                for(int index = 0 ; index < pImages.Length ; index ++)
                {
                    encoderParams.Param[0] = codecParameter;
                    encoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                    pOrigionalImage.SaveAdd(pImages[index], encoderParams);
                }

                encoderParams = new EncoderParameters(1);
                encoderParams.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
                pOrigionalImage.SaveAdd(encoderParams);
            }
            catch(Exception pExp)
            {
                throw new ApplicationException("Can't save existed multipage file.",  pExp);
            }
        }

        /// <summary>
        /// Copies each page of the original into the temp file, then appends the new images. Each
        /// page is copied into a Bitmap because selecting a frame changes what the shared image
        /// shows.
        /// </summary>
        private static void SaveImageExistingMultiplePage(Image[] pImages,Image pOrigionalImage, long pCompressionLevel, int PageNumber, string pTempFile)
        {
            try
            {
                ImageCodecInfo codecInfo = GetCodecForstring("TIFF");

                EncoderParameters encoderParams = new EncoderParameters(2);
                EncoderParameter codecParameter = new EncoderParameter(Encoder.Compression, pCompressionLevel);

                // Frame 0 is selected first so the copy below is the first page; the copy holds
                // the encoder from here on.
                pOrigionalImage.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page , 0);
                Bitmap bitMap = new Bitmap(pOrigionalImage); 

                encoderParams.Param[0] = codecParameter;
                encoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
                bitMap.Save(pTempFile, codecInfo, encoderParams);

                // Pages from 1 to PageNumber - 1; for a 3-page original that means frames 1 and 2,
                // after frame 0 above.
                for(int index = 1 ; index < PageNumber ; index ++)
                {
                    encoderParams.Param[0] = codecParameter;
                    encoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                    pOrigionalImage.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page , index);
                    Bitmap tempBitMap = new Bitmap(pOrigionalImage); 
                    bitMap.SaveAdd(tempBitMap, encoderParams);
                    tempBitMap.Dispose();
                }

                // New pages follow all original pages in array order.
                for(int index = 0 ; index < pImages.Length ; index ++)
                {
                    encoderParams.Param[0] = codecParameter;
                    encoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                    bitMap.SaveAdd(pImages[index], encoderParams);
                }

                encoderParams = new EncoderParameters(1);
                encoderParams.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
                bitMap.SaveAdd( encoderParams);
                bitMap.Dispose();
            }
            catch(Exception pExp)
            {
                throw new ApplicationException("Can't save existed single page file.",  pExp);
            }
        }

        /// <summary>
        /// Counts frames along the first dimension the image lists, which for a TIFF is its pages.
        /// </summary>
        private static int GetPageNumber(Image pImage)
        {
            Guid objGuid = pImage.FrameDimensionsList[ 0 ];
            FrameDimension objFrameDimension = new FrameDimension(objGuid);
            int PageNumber = pImage.GetFrameCount(objFrameDimension);
            return PageNumber;

        }

        /// <summary>
        /// Linear scan of the installed encoders with an exact, case-sensitive description match;
        /// null when none matches.
        /// </summary>
        private static ImageCodecInfo GetCodecForstring(string pImageType)
        {
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for(int index = 0; index < encoders.Length; index++)
            {
                if(encoders[index].FormatDescription .Equals (pImageType))
                {
                    return encoders[index];
                }
            }
            return null;
        }
    }
}
