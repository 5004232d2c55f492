using System.Drawing;
using EldeVel.components;
using EldeVel.Model.Dialogs;

namespace EldeVel
{
    /// <summary>
    /// One entry of the gallery thumbnail list: a caption and thumbnail for one gallery file. The
    /// thumbnail may start null; the list makes it from GalleryImage on first display.
    /// </summary>
    public class GalleryItem : ImageItem
    {
        public GalleryItem(string caption, Image image, GalleryImage galleryImage)
            : base(caption, image)
        {
            GalleryImage = galleryImage;
        }

        public GalleryImage GalleryImage { get; private set; }

        /// <summary>Full path of the gallery file this item shows.</summary>
        public string ImagePath
        {
            get { return GalleryImage.GetFileFullName(); }
        }
    }
}
