/*
 * Reads one gallery folder into an ImageGallery: each picture file that GlobalSettings.CheckImage
 * accepts becomes a GalleryImage and each .gitem a PEBGalleryImage, in file name order. Thumbnail
 * (.tmb) and other files are left out.
 */
using System;
using System.IO;
using EldeVel.Configuration;

namespace EldeVel.components
{
    public class GalleryLoader
    {
        /// <summary>
        /// Both the user's content and the built-in gallery are read the same way; pIsMyContent
        /// tells which of the two the folder belongs to.
        /// </summary>
        public ImageGallery LoadGallery(string pPath, bool pIsMyContent)
        {
            var gallery = new ImageGallery(pPath);
            string[] files = Directory.GetFiles(pPath);
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                if (string.Equals(Path.GetExtension(file), ".gitem", StringComparison.OrdinalIgnoreCase))
                    gallery.Images.Add(new PEBGalleryImage(file));
                else if (GlobalSettings.CheckImage(file))
                    gallery.Images.Add(new GalleryImage(file));
            }
            return gallery;
        }
    }
}
