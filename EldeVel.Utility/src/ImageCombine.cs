/*
 * Produces a new bitmap the size of the source image, with the source drawn first and a mask drawn
 * over it. A GDI+ colour matrix turns the mask's pure blue into the chosen colour. Both inputs are
 * drawn from copies and stay untouched. The returned bitmap is new and is owned by the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace EldeVel.Utility
{
	/// <summary>
	/// Combines an image with a coloured mask.
	/// </summary>
	public static class ImageCombine
	{
		public static Image CombineImages(Image pImage, Image pMask, Color pColor)
		{
			if (pImage == null)
			{
				return null;
			}

			// Blank target canvas; every later draw lands here, and a null source returns before
			// anything is allocated.
			Bitmap newImage = new Bitmap(pImage.Width, pImage.Height);
			// Create an overlay Bitmap copy so the original stays intact

			// If the image is N x M we want the mask to be the same
			using (Bitmap overlayBitmap = new Bitmap(pImage))
			{
				using (Bitmap maskBitmap = new Bitmap(pMask))
				{
					// Each copy gets its default transparent colour made transparent, so those
					// pixels let the layer below show through.
					maskBitmap.MakeTransparent();
					overlayBitmap.MakeTransparent();
					using (Graphics layeredGraphics = Graphics.FromImage(newImage))
					{
						// The ImageAttributes class allows you to apply options to the bitmap you are about to visualize
						using (ImageAttributes imageAttributes = new ImageAttributes())
						{
							// There are several options such as Gamma and Threshold, but this is all we will need.
							ColorMatrix colorMatrix = GetTranslationColorMatrix(Color.Blue, pColor);
							// ColorAdjustType.Bitmap limits the matrix to bitmap drawing, which is how
							// both DrawImage calls below render.
							imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

							// The source is drawn without attributes, so only the mask drawn after it
							// is recoloured.
							layeredGraphics.DrawImage(overlayBitmap, 0, 0);

							// The mask is stretched to the canvas rectangle, so a mask of another size
							// still covers the whole image.
							layeredGraphics.DrawImage(maskBitmap, new Rectangle(0, 0, newImage.Width, newImage.Height), 0, 0, maskBitmap.Width, maskBitmap.Height, GraphicsUnit.Pixel, imageAttributes);
						}
					}
				}
			}

			return newImage;
		}


		/// <summary>
		/// Builds a matrix in which each output channel is the sum of the input R, G and B scaled
		/// by target channel / origin sum. For Blue (0,0,255) the sum is 255, so a pure blue pixel
		/// maps exactly to the target colour.
		/// </summary>
		private static ColorMatrix GetTranslationColorMatrix(Color pOriginColor, Color pNewColor)
		{
			ColorMatrix colorMatrix = new ColorMatrix();

			// When the colours already match, the identity matrix leaves every pixel as it is.
			if (pNewColor.Equals(pOriginColor))
			{
				return colorMatrix;
			}
			
			// Example with target (255,128,0): the factors are 1, about 0.502 and 0, so blue
			// (0,0,255) becomes (255,128,0), and white (255,255,255) clamps to (255,255,0).
			float matrix00 = (float)pNewColor.R / (pOriginColor.R + pOriginColor.G + pOriginColor.B);
			float matrix11 = (float)pNewColor.G / (pOriginColor.R + pOriginColor.G + pOriginColor.B);
			float matrix22 = (float)pNewColor.B / (pOriginColor.R + pOriginColor.G + pOriginColor.B);

			// Independent of R, G and B add the remaining new color values to achieve the target color
			colorMatrix.Matrix00 = matrix00;
			// The same factor in rows 0, 1 and 2 makes the output channel ignore which input
			// channel the brightness came from.
			colorMatrix.Matrix10 = matrix00;
			colorMatrix.Matrix20 = matrix00;

			colorMatrix.Matrix01 = matrix11;
			colorMatrix.Matrix11 = matrix11;
			colorMatrix.Matrix21 = matrix11;

			colorMatrix.Matrix02 = matrix22;
			colorMatrix.Matrix12 = matrix22;
			colorMatrix.Matrix22 = matrix22;

			return colorMatrix;
		}
	}
}
