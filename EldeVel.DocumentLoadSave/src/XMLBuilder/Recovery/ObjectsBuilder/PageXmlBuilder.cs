/*
 * The recovery variant of the page builder writes a page's background image as a PNG file in the
 * temp data folder, and stores only the file name in the page XML.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

using EldeVel.Configuration;
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.XMLBuilder.Recovery.ObjectsBuilder
{
    internal sealed class PageXMLBuilder : EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder.PageXMLBuilder
    {
        protected override void BuildBackground( XMLBuilderArgs pBuilderArgs, Page pObject, XmlNode pageNode )
        {
            Image backgroundImage = pObject.BackgroundImage;

            // A page without a background image gets no BackgroundImage element at all.
            if ( backgroundImage != null )
            {
                // The file is named after the 1-based page position, so page index 0 gives
                // "pagebackground-1.png".
                string fileName = "pagebackground-" + ( pBuilderArgs.Document.GetPageIndex( pObject ) + 1 ) + ".png";
                string tempFile = GlobalSettings.TempDirectory + @"\data\" + fileName;

                // Any leftover file from an earlier save is removed before the new one is written.
                if ( File.Exists( tempFile ) )
                {
                    File.Delete( tempFile );
                }

				// The image is redrawn onto a transparent 32-bit ARGB bitmap of the same size, and
				// that copy is what is saved as PNG.
				using (Bitmap bm = new Bitmap(backgroundImage.Width, backgroundImage.Height, PixelFormat.Format32bppArgb))
				{
					using (Graphics gr = Graphics.FromImage(bm))
					{
						gr.Clear(Color.Transparent);
						gr.DrawImage(backgroundImage, 0, 0, backgroundImage.Width, backgroundImage.Height);
					}
					bm.Save(tempFile, ImageFormat.Png);
				}

                BuildElement( pBuilderArgs, pageNode, "BackgroundImage", fileName );
            }
        }
    }
}
