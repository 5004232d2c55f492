/*
 * Label that draws a 16x16 pin icon at one edge and raises SpinClick with the current pinned state
 * when the icon itself is clicked. ChangeImage picks the pinned or unpinned image and records the
 * state. OnPaint places the icon at the right or left edge based on layout direction and
 * ChangePinPossition, mirrors the unpinned image while it sits on the left, and adds a highlight
 * box while the mouse is over the label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EldeVel.Localization;

namespace EldeVel
{
    public class LabelPin : Label
    {
        public delegate void PinStateDelegate(object sender, bool pin);
        public event PinStateDelegate SpinClick;

        private const int CImageWidth = 16;
        private const int CImageHeight = 16;
        private const int C_CONST = 5;
        private const int CRectBorder = 2;
        private const int CRectBorderPadding = 1;

        private Image   mImgPin;
        private Image   mImgNotPin;
        private Point   mImgPos = new Point();
        private Image   currImg;
        /// <summary>
        /// A negative value keeps the icon on the default side, which is right for left-to-right
        /// and left for right-to-left layouts; zero or more swaps the sides.
        /// </summary>
        public int ChangePinPossition = -1;
        private bool	m_bPinned = true;
        private bool	m_enter;

		/// <summary>
		/// True while currImg is mirrored. RotateFlip alters the image itself, so this flag stops
		/// each repaint from flipping it again.
		/// </summary>
		private bool m_Fliped;

        public LabelPin()
        {
        }

        public LabelPin(Image imgNormal, Image imgPin)
        {
            mImgPin = imgNormal;
            mImgNotPin = imgPin;
            currImg = mImgPin;
        }

        public Image ImagePin
        {
            get { return mImgPin; }
            set 
            { 
                mImgPin = value; 
            }
        }

        public Image ImageNotPin
        {
            get { return mImgNotPin; }
            set { mImgNotPin = value; }
        }

        #region Overrides of Control

        /// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources. </param>
		protected override void Dispose(bool disposing)
        {
            // Both images are disposed with the label, so the label owns any images given to it.
            if(mImgPin!=null)
                mImgPin.Dispose();
            if(mImgNotPin!=null)
                mImgNotPin.Dispose();
            base.Dispose(disposing);
        }

        #endregion
        

        public Rectangle ImageRectangle
        {
            get { return new Rectangle(mImgPos, new Size(CImageWidth, CImageHeight)); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if(currImg == null)
                currImg = mImgPin;
            if (currImg != null)
			{
                if((!Locale.IsRightToLeft && ChangePinPossition < 0) || (Locale.IsRightToLeft && ChangePinPossition >= 0))
				{
                    // The icon is vertically centred, e.g. a 30-pixel-high label puts it at y = 15
                    // - 8 = 7, and at x = Width - 21 on the right.
                    mImgPos = new Point(Width - CImageWidth - C_CONST, Height / 2 - CImageHeight/2);

                    if (!m_bPinned && m_Fliped)
					{
						currImg.RotateFlip(RotateFlipType.RotateNoneFlipX);
						m_Fliped = false;
					}
				}
                else
				{
                    mImgPos = new Point(C_CONST, Height / 2 - CImageHeight/2);

					if (!m_bPinned && !m_Fliped)
					{
						m_Fliped = true;
						currImg.RotateFlip(RotateFlipType.RotateNoneFlipX);
					}
				}

				if(m_enter)
				{
					// Hover box drawn under the icon: a white frame 2 pixels outside it and a
					// light sky blue fill 1 pixel inside the frame. With the icon at (5, 7), these
					// are (3, 5, 19, 19) and (4, 6, 18, 18).
					using(Pen pen  = new Pen(Color.White, 1.0f))
					{
						e.Graphics.DrawRectangle(pen, 
							new Rectangle(mImgPos.X - CRectBorder, 
							mImgPos.Y - CRectBorder, 
							CImageWidth + 2 * CRectBorder - CRectBorderPadding, 
							CImageHeight + 2 * CRectBorder - CRectBorderPadding));

						e.Graphics.FillRectangle(Brushes.LightSkyBlue, 
							new Rectangle(mImgPos.X - CRectBorder + CRectBorderPadding, 
							mImgPos.Y - CRectBorder + CRectBorderPadding, 
							CImageWidth + 2 * (CRectBorder - CRectBorderPadding), 
							CImageHeight + 2 * (CRectBorder - CRectBorderPadding)));
					}
				}
				e.Graphics.DrawImage(currImg, mImgPos.X, mImgPos.Y, CImageWidth, CImageHeight);
            }
			base.OnPaint(e);
		}

        protected override void OnClick(EventArgs e)
        {
			// Only clicks whose cursor position, in client coordinates, lies on the icon raise
			// SpinClick; other clicks go only to the base handler.
			if (ImageRectangle.Contains(PointToClient(MousePosition)))
			{
				Capture = false;
				// The handler gets the state as it was when clicked; the label does not toggle it,
				// which is left to ChangeImage.
				if(SpinClick!=null)
					SpinClick(this, m_bPinned);
			}
            base.OnClick(e);
        }

		public bool IsPointOnPinIcon(Point p)
		{
			return ImageRectangle.Contains(p);
		}

		public void ChangeImage(bool bPinned)
		{
			if(bPinned)
			{
				currImg = mImgPin;
				m_bPinned = true;
			}
			else
			{
				currImg = mImgNotPin;
				m_bPinned = false;
			}
			Invalidate(ImageRectangle);
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			m_enter = true;
			Invalidate();
			base.OnMouseEnter(e);
		}


		protected override void OnMouseLeave(EventArgs e)
		{
			m_enter = false;
			Invalidate();
			base.OnMouseLeave(e);
		}
    }
}
