/*
 * Manages the images of one gallery directory: a list of GalleryImage objects, deletion of image
 * files with their thumbnails, and clipboard copy and paste. Paste reads a file list from the
 * clipboard and gives each file a unique name in the directory with GetNewFileName. It copies
 * image files directly and adds them to the list, and copies .gitem files block by block in
 * CopyFileCallback behind a modal progress dialog. Because the callback gets no arguments, the
 * source and target paths travel through m_sourceFileName and m_destFileName, which must be set
 * before the dialog is shown. Dispose releases every image and empties the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.Localization;
using EldeVel.Utility;
using MessageBox = EldeVel.Utility.MessageBox;

namespace EldeVel.components
{
    /// <summary>
    ///   Wraps image directory
    /// </summary>
    public class ImageGallery
    {
        #region Properties

        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove items change the
        /// gallery itself.
        /// </summary>
        public IList<GalleryImage> Images
        {
            get { return m_pImages; }
        }

        #endregion

        private readonly IList<GalleryImage> m_pImages = new List<GalleryImage>();
        private readonly string m_directory;
        /// <summary>
        /// Source and target of the current media copy, set by PasteFromClipboard just before the
        /// progress dialog runs CopyFileCallback.
        /// </summary>
        private string m_destFileName;
        private string m_sourceFileName;

        /// <summary>
        ///   Initializes gallery for the directory provided
        /// </summary>
        /// <param name="pDir">
        ///   Directory path
        /// </param>
        public ImageGallery(string pDir)
        {
            m_directory = pDir;
        }

        /// <summary>
        ///   Removes existing image
        /// </summary>
        public bool Delete(GalleryImage pImage)
        {
            // Holds the path being deleted at each moment, so the access error names the image or
            // its thumbnail, whichever failed.
            string file = string.Empty; 
            try
            {
                string imageFileName = pImage.GetFileFullName();
                file = imageFileName;

                // Delete the image itself
                if (File.Exists(imageFileName))
                {
                    // Resetting the attributes first lets read-only files be deleted.
                    File.SetAttributes(imageFileName, FileAttributes.Normal);
                    File.Delete(imageFileName);
                }

                // Delete the thumbnail
                string imageThumbnailFileName = GalleryImage.GetTmbFileFullName(imageFileName);
                file = imageThumbnailFileName;
                if (File.Exists(imageThumbnailFileName))
                {
                    File.SetAttributes(imageThumbnailFileName, FileAttributes.Normal);
                    File.Delete(imageThumbnailFileName);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // The *FILE NAME* placeholder in the localized text is replaced by the quoted
                // path.
                string message = Locale.Nfolderaccessden.Replace("*FILE NAME*", string.Format("\"{0}\"", file));
                MessageBox.ShowOKError(message);
                return false;
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException(ex.Message, ex);
                return false;
            }

            // Dispose object and remove it from the list
            if (m_pImages.Contains(pImage))
            {
                pImage.Dispose();
                return m_pImages.Remove(pImage);
            }

            return false;
        }

        /// <summary>
        ///   Copies image into the windows clipboard
        /// </summary>
        /// <param name="pGalleryImage"></param>
        public void CopyToClipboard(GalleryImage pGalleryImage)
        {
            // Prepare clipboard object
            var imagePaths = new[] { pGalleryImage.GetFileFullName() };
            var itemData = new DataObject();
            itemData.SetData(DataFormats.FileDrop, imagePaths);
            // Besides the file path, a "From gallary" flag marks the clipboard data as coming from
            // a gallery.
            itemData.SetData("From gallary", true);

            Clipboard.SetDataObject(itemData);
        }


        public bool PasteFromClipboard()
        {
            try
            {
                IDataObject clipboardData = Clipboard.GetDataObject();
                if (null != clipboardData && clipboardData.GetDataPresent(DataFormats.FileDrop))
                {
                    var fileArray = clipboardData.GetData(DataFormats.FileDrop) as string[];
                    // A file list that is missing or empty counts as nothing pasted.
                    if (fileArray == null || fileArray.Length == 0)
                    {
                        return false;
                    }

                    foreach (string imagePath in fileArray)
                    {
                        // Keeps the same file name in this gallery's directory, with a counter
                        // added if the name is taken.
                        string fileName = GetNewFileName(imagePath);
                        var imageFileTypes = new List<string>() { ".jpg", ".jpeg", ".bmp", ".png", ".gif", ".tif", ".tiff", ".wmf", ".emf" };
                        
                        // The extension test ignores case and uses the target name, which keeps
                        // the source extension. Files of other types are skipped.
                        if (imageFileTypes.Contains((Path.GetExtension(fileName) ?? string.Empty).ToLower()))
                        {
                            // Just an image
                            File.Copy(imagePath, fileName);
                            // Image files are copied in one call and added to the list at once.
                            var galleryImage = new GalleryImage(fileName);
                            m_pImages.Add(galleryImage);
                        }
                        else if ((Path.GetExtension(fileName) ?? string.Empty).ToLower() == ".gitem")
                        {
                            // The callback reads these two fields, so they must be set before
                            // ShowDialog.
                            m_sourceFileName = imagePath;
                            m_destFileName = fileName;
                            
                            // Show progress form to copy image file
                            var pForm = new ProgressForm(CopyFileCallback, null);
                            pForm.FormTitle = Locale.Ntitleerror;
                            pForm.JobName.Text = Locale.RemoveAmps(Locale.CopyMediaObject);

                            // The layout setting is read as width, height, X and Y, separated by
                            // commas.
                            string location = CommonConfiguration.EBConfigManager.Instance().GetProperties().Layout;
                            string[] locations = location.Split(',');

                            int currWidth = int.Parse(locations[0]);
                            int currHeight = int.Parse(locations[1]);
                            int currX = int.Parse(locations[2]);
                            int currY = int.Parse(locations[3]);

                            pForm.StartPosition = FormStartPosition.Manual;
                            // Centres the dialog on that rectangle. With width 800, height 600, X
                            // 100, Y 50 and a 300 by 100 dialog, it opens at 100 + 400 - 150 = 350
                            // and 50 + 300 - 50 = 300.
                            pForm.Location = new System.Drawing.Point((int)(currX + currWidth / 2 - pForm.Width / 2), (int)(currY + currHeight / 2 - pForm.Height / 2));
                            // The dialog is modal, so each media file is copied before the next
                            // path is handled. Copied media files are not added to Images.
                            try
                            {
                                pForm.ShowDialog();
                            }
                            finally
                            {
                                pForm.Dispose();
                            }
                        }
                    }
                }

                // Gives true even when some files were skipped for their type. Any exception ends
                // the loop, keeps the files already copied and gives false.
                return true;
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", ex);
            }

            return false;
        }

        private string GetNewFileName(string fileName)
        {
            // Example: with photo.png already present, the loop tries photo(1).png, then
            // photo(2).png, until it finds a free name.
            string newFileName = m_directory + @"\" + Path.GetFileName(fileName);
            int count = 0;
            string fileNameW = Path.GetFileNameWithoutExtension(fileName);
            string fileNameExt = Path.GetExtension(fileName);

            while (File.Exists(newFileName))
            {
                ++count;
                newFileName = string.Format(@"{0}\{1}({2}){3}", m_directory, fileNameW, count, fileNameExt);
            }
            
            return newFileName;
        }

        /// <summary>
        ///   Removes all objects from the list
        /// </summary>
        public void Dispose()
        {
            // Clear list and dispose objects
            foreach (GalleryImage pImage in m_pImages)
            {
                pImage.Dispose();
            }

            m_pImages.Clear();
        }

        /// <summary>
        ///   Copy file callback - used by the progress form
        /// </summary>
        /// <param name="pForm">
        ///   Progress form
        /// </param>
        /// <param name="args">
        ///   Callback arguments (not used)
        /// </param>
        private object CopyFileCallback(IProgressForm pForm, object args)
        {
            // The bar starts visible at 0 and is set to 100 only after a full copy.
            pForm.JobProgress.Visible = true;
            pForm.SetProgress(0);

            // Copies in 1 MiB blocks.
            const long copyStreamBlockSize = 1024 * 1024;
            FileStream sourceStream = null;
            FileStream destStream = null; 
            
            try
            {
                sourceStream = File.OpenRead(m_sourceFileName);
                destStream = File.OpenWrite(m_destFileName);

                var buffer = new byte[copyStreamBlockSize];
                // Percent per block: a 4 MiB file gives 100 / 4 = 25. Files under one block are
                // capped at 100, including empty ones, where the division gives infinity.
                var step = 100F / (sourceStream.Length / (float)copyStreamBlockSize);
                if (step > 100)
                {
                    step = 100;
                }

                int bytesRead;
                var i = 0;
                do
                {
                    // Progress is set before each read, so a 4 MiB file reports 0, 25, 50, 75 and
                    // finally 100 on the empty read that ends the loop.
                    pForm.SetProgress((int)(step * i));
                    
                    bytesRead = sourceStream.Read(buffer, 0, (int)copyStreamBlockSize);
                    destStream.Write(buffer, 0, bytesRead);

                    // A short read marks the end. When the size is an exact multiple of the block,
                    // one more read returns 0 bytes, writes nothing and stops.
                    if (bytesRead < copyStreamBlockSize)
                    {
                        break;
                    }

                    // Redraws the dialog between blocks.
                    pForm.UpdateAll(); // force update
                    i++;
                } while (true);

                sourceStream.Close();
                destStream.Close();

                // Copy thumbnail
                string sourceTmbFileName = m_sourceFileName + ".tmb";
                // The thumbnail sits next to the file, named by adding .tmb to the full file name.
                string destTmbFileName = m_destFileName + ".tmb";
                if (File.Exists(sourceTmbFileName))
                {
                    // Finally copy thumbnail image (might fail)
                    try
                    {
                        // Overwrites any thumbnail already at the target.
                        File.Copy(sourceTmbFileName, destTmbFileName, true);
                        // Gives the thumbnail the same last-write time as the copied file.
                        File.SetLastWriteTime(destTmbFileName, File.GetLastWriteTime(m_destFileName));
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException("TODO: change message here", ex);

                // Used only to pick the warning text.
                bool noSpace = false;
                // Evaluate exception types
                try
                {
                    var freeSpace = FileUtilities.GetAvailableFreeSpace(m_destFileName);
                    // Reports lack of space only when the source is non-empty and larger than the
                    // free space at the target.
                    if (sourceStream != null && sourceStream.Length > 0 && sourceStream.Length > freeSpace)
                    {
                        noSpace = true;
                    }
                }
                catch (Exception ex1)
                {
                    ExceptionService.Instance.HandleException("TODO: change message here", ex1);
                }

                // Terminate progress event
                pForm.HideProgressForm();

                // Release all the resources allocated
                if (sourceStream != null)
                {
                    // Each close has its own try, so one failure does not stop the rest of the
                    // cleanup.
                    try
                    {
                        sourceStream.Close();
                    }
                    catch (Exception ex1)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex1);
                    }
                }

                if (destStream != null)
                {
                    try
                    {
                        destStream.Close();
                    }
                    catch (Exception ex1)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", ex1);
                    }
                }

                // Try delete partially copied file
                try
                {
                    // The partial copy is removed; a failure here is only logged.
                    File.Delete(m_destFileName);
                }
                catch (Exception ex1)
                {
                    ExceptionService.Instance.HandleException("TODO: change message here", ex1);
                }

                // Shows the free-space warning or the general open-failure warning, depending on
                // the check above.
                MessageBox.ShowOKWarning(noSpace ? Locale.ErrorFreeSpace : Locale.Ffailopen);

                // Thrown after cleanup, so the failure leaves the callback.
                throw new Exception("CopyFileCallback Exception");                
            }

            pForm.SetProgress(100);
            return 0;
        }
    }

}
