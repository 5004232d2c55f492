/*
 * Supplies a thumbnail for one image file. GetThumbnailImage first reuses the image kept from an
 * earlier call. Failing that, it reads a sidecar .tmb file next to the image, if fresh, and
 * resizes it to the requested size. Failing that, it builds a thumbnail from the full image and
 * tries to save it as the new .tmb. Images replaced along the way are disposed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.Utility.Logger;

namespace EldeVel.components
{
    using Graphics = System.Drawing.Graphics;
    public class GalleryImage : IDisposable
    {
        protected string m_pFileName;
        protected Image m_pThumb;

        #region Construction

        public GalleryImage(string fileName)
        {
            m_pFileName = fileName;
        }
        #endregion

        public string  GetFileFullName()
        {
            return m_pFileName;
        }

        public static string GetTmbFileFullName(string imageFileName)
        {
            // E.g. C:\pics\cat.jpg gives C:\pics\cat.jpg.tmb; the original extension stays in the
            // name.
            return Path.GetDirectoryName(imageFileName) + @"\" + Path.GetFileName(imageFileName) + ".tmb";
        }

        /// <summary>
        /// Once a thumbnail is cached, it is returned as is, even if a later call asks for another
        /// size.
        /// </summary>
        public virtual Image GetThumbnailImage(int width, int height)
        {
            string tmbFile = GetTmbFileFullName(m_pFileName);

			if( m_pThumb == null )
			{
				m_pThumb = TryReadTmbFile(tmbFile, m_pFileName);

				if (m_pThumb != null)
				{
					Image loaded = m_pThumb;
					m_pThumb = ResizeImage(loaded, new Size(width, height));
					// ResizeImage hands back its input when the size already matches, so only an
					// image that was replaced gets disposed.
					if (!ReferenceEquals(loaded, m_pThumb))
					{
						loaded.Dispose();
					}
				}
			}

			if(m_pThumb == null)
			{
				Image full = ImagesHelper.LoadImageToMemory(m_pFileName);
				if (full == null)
				{
					return null;
				}

				m_pThumb = ImagesHelper.CreateThumbnailImage(full, width, height);
				if (!ReferenceEquals(full, m_pThumb))
				{
					full.Dispose();
				}
				// A failed .tmb write is logged and the new thumbnail is still returned; only
				// ExternalException is caught.
				try
				{
					m_pThumb.Save(tmbFile);
                }
                catch (ExternalException ex)
                {
	 			    String logMessage = String.Format("Error while saving the tmb image. Path: {0}", tmbFile);
	 			    EldeVelLogManager.Logger.LogError(logMessage, ex);
	            }
	 			return m_pThumb;
			}	
            return m_pThumb;
        }

        protected Image TryReadTmbFile(string tmbFileName, string imageFileName)
        {
            if (!File.Exists(tmbFileName))
            {
                return null;
            }

            // The .tmb is stale only if the image was written more than a minute after it. E.g. an
            // image saved 90 seconds after its thumbnail forces a rebuild, while an image older
            // than its thumbnail always passes.
            DateTime tmbLastWrite = File.GetLastWriteTime(tmbFileName);
            DateTime imageLastWrite = File.GetLastWriteTime(imageFileName);
            TimeSpan diff = new TimeSpan(0);
            if (imageLastWrite > tmbLastWrite)
            {
                diff = imageLastWrite - tmbLastWrite;
            }
            
            TimeSpan oneMinute = TimeSpan.FromMinutes(1.0);
            if (diff > oneMinute)
            {
                return null;
            }

            Image tmb = ImagesHelper.LoadImageToMemory(tmbFileName);
			return tmb;
        }

        #region IDisposable

        public virtual void Dispose()
        {
           
        }
        #endregion IDisposable
        
        /// <summary>
        /// Fits the image inside size keeping its aspect ratio, centred on a white canvas of
        /// exactly that size, and returns a new bitmap unless the size already matches. E.g.
        /// 400x200 into 100x100: the width factor 0.25 is smaller, giving 100x50 drawn at y = 25.
        /// </summary>
        protected static Image ResizeImage(Image imgToResize, Size size)
        {
            if (imgToResize.Width == size.Width && imgToResize.Height == size.Height)
            {
                return imgToResize;
            }
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;
     
            float nPercentW = ((float)size.Width / (float)sourceWidth);
            float nPercentH = ((float)size.Height / (float)sourceHeight);
     
            int destWidth;
            int destHeight;
            int destX = 0;
            int destY = 0;
     
            if (nPercentH < nPercentW)
            {
				destWidth = (int)(sourceWidth * nPercentH);
				destHeight = (int)(sourceHeight * nPercentH);
				destX = (size.Width - destWidth)/2;
            }
            else
            {
				destWidth = (int)(sourceWidth * nPercentW);
				destHeight = (int)(sourceHeight * nPercentW);
				destY = (size.Height - destHeight)/2;
            }
     
            Bitmap bmPhoto = new Bitmap(size.Width, size.Height);
     
            Graphics grPhoto = Graphics.FromImage(bmPhoto);
            grPhoto.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            grPhoto.Clear(Color.White);
            grPhoto.DrawImage(imgToResize, destX, destY, destWidth, destHeight);
            grPhoto.Dispose();
     
            return bmPhoto;
        }

    }

}
