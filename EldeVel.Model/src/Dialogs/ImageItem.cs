using System;
using System.Drawing;

namespace EldeVel.Model.Dialogs
{
    /// <summary>
    /// Pairs a caption with an image. ToString gives the caption, and Dispose disposes the image,
    /// so the item owns it.
    /// </summary>
    public class ImageItem : IDisposable
    {
        public ImageItem(string caption, Image image)
        {
            Caption = caption;
            Image = image;
        }

        public string Caption { get; set; }

        public Image Image { get; set; }
        
        public override string ToString()
        {
            return Caption;
        }

        public int Index { get; set; }

        public void Dispose()
        {
            Image.Dispose();
        }
    }
}
