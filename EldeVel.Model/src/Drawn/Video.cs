/*
 * Represents a video placed on a page, hosted in a Windows Media Player based VideoControl. The
 * two static checks decide whether video is supported. A config value of "1" accepts, "0" rejects,
 * and anything else triggers a version probe that throws NotSupportedException below major version
 * 10. GetScreenShotDX takes a frame through a native DirectX helper and returns it as a JPEG
 * stream. The preview reuses a stored DX screenshot from Source when one exists. AddEventHandlers
 * and RemoveEventHandlers wire player events to region updates and frame initialisation.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using AxWMPLib;
using EldeVel.Localization;
using EldeVel.Model.Media;
using EldeVel.Model.Property;
using EldeVel.Model.Visitors;
using EldeVel.Utility;
using Microsoft.Win32;
using Win32Interop;
using Cursor = System.Windows.Forms.Cursor;

namespace EldeVel.Model.Drawn
{
    /// <summary>
    /// Represents a video object in Page. <seealso cref="Page"/>
    /// </summary>
    public sealed class Video : BaseMediaObject
    {
        /// <summary>
        /// Creates an empty instance with no properties and no control; CloneInternal and
        /// CloneWithControlInternal fill it through CopyTo.
        /// </summary>
        public Video()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class <see cref="Video"/>
        /// </summary>
        /// <param name="path">A string that represents a path to video file.</param>
        public Video(string path)
        {
            // Every video created from a file starts with a line weight of 4.
            this.Properties.Add(PropertyTypes.LineWeight, new LineWeightPropertyValue(4));
            this.FileName = path;
            this.CreateControl();
        }

        /// <summary>確認 ビデオコントロールのインストール</summary>
        /// <remarks>ビデオコントロールがインストールしてない場合、メッセージを出していない。</remarks>
        public static void CheckVideoControl()
        {
            //判断<WMP.DLL>バージョン(Media Player 10)
            string v = SingletonRepository.ServiceManager.GetEBConfigManager().GetProperties().VideoControl;
            // Only the exact strings "1" and "0" short-circuit the check; any other value,
            // including null, falls through to probing a live player.
            if (v == "1")
            {
                return;
            }
            if (v == "0")
            {
                throw new NotSupportedException();
            }
            VideoControl player;
            player = new VideoControl();
            // The player is hosted on a 1x1 borderless form whose region is emptied, so the form
            // can be shown and the control created without anything appearing on screen.
            Form f = new Form();
            f.Bounds = new Rectangle(0, 0, 1, 1);
            f.Text = Locale.Ntitleerror;//"Error"
            f.FormBorderStyle = FormBorderStyle.FixedDialog;
            f.ControlBox = false;
            f.MinimizeBox = false;
            f.ShowInTaskbar = false;
            f.Controls.Add(player);
            f.Region = new Region();
            f.Region.MakeEmpty();
            f.Show();

            string strVer = player.versionInfo;

            // Keeps the text before the first dot, so "12.0.7601" gives "12"; int.Parse then turns
            // it into the major version.
            strVer = strVer.Substring(0, strVer.IndexOf(@".", 0));

            int ver = int.Parse(strVer);
            
            // The probe form is closed and disposed before the comparison, so a version that is
            // too old still releases it before throwing.
            f.Close();
            f.Controls.Clear();
            f.Dispose();


            if (ver < 10)
            {
                throw new NotSupportedException();
            }
            // Only reached once the version passes; SEM_FAILCRITICALERRORS stops Windows showing
            // critical-error dialogs and reports those errors to the process instead.
            Kernel32.SetErrorMode(Win32Constants.ErrorModes.SEM_FAILCRITICALERRORS);
        }

        /// <summary>
        /// Runs the same config and major-version gate as CheckVideoControl, but reads the
        /// installed version from the registry instead of creating a player.
        /// </summary>
        public static void CheckWMPVersionInRegistry()
        {
            string videoControl = SingletonRepository.ServiceManager.GetEBConfigManager().GetProperties().VideoControl;
            if (videoControl == "1")
            {
                return;
            }
            if (videoControl == "0")
            {
                throw new NotSupportedException();
            }
            // A missing PlayerUpgrade key is treated as an unsupported player.
            RegistryKey retkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\MediaPlayer\PlayerUpgrade\"); 
            if (retkey == null)
            {
                throw new NotSupportedException();
            }
            string versionInfo = (string) retkey.GetValue("PlayerVersion");
            retkey.Close();
            // PlayerVersion is comma separated, so "12,0,7601,17514" yields 12.
            int version = int.Parse(versionInfo.Substring(0, versionInfo.IndexOf(',')));
            if(version < 10)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// DXを使ってスクショ
        /// </summary>
        /// <param name="fileName">ビデオファイル</param>
        public static MemoryStream GetScreenShotDX(string fileName)
        {
            // Stays null when the native call does not return 0, so callers get null rather than
            // an empty stream on failure.
            MemoryStream ret = null;
            long imgWidth = 0, imgHeight = 0, len = 0;
            IntPtr data = IntPtr.Zero;
            // The native helper fills in a pointer to the frame buffer, its byte length, and the
            // frame width and height.
            long hResult = Win32Functions.DXGetScreenShot(fileName, ref data, ref len, ref imgWidth, ref imgHeight);
            if (hResult == 0)
            {
                System.Drawing.Bitmap p = 
                    new Bitmap((int)imgWidth, (int)imgHeight, PixelFormat.Format32bppArgb);
                Rectangle rect = new Rectangle(0, 0, (int)imgWidth, (int)imgHeight);
                BitmapData bitmapData = 
                    p.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);

                // Despite its name, this is the byte size of all rows (stride times height). Any
                // bytes in the native buffer before the last such block are skipped. For example,
                // a 640x480 frame has stride 2560 and 1,228,800 bytes of rows.
                int oldStride = bitmapData.Stride * (int)imgHeight;
                IntPtr destData = bitmapData.Scan0;
                byte[] videoFrameData = new byte[len];
                System.Runtime.InteropServices.Marshal.Copy(data, videoFrameData, 0, (int)len);
                // Source rows are stored bottom-up, so bitmap row y takes source row height-y-1;
                // with a height of 480, row 0 reads source row 479.
                for (int y = 0; y < imgHeight; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(
                        videoFrameData,
                        (int)(len - oldStride + (imgHeight - y - 1) * bitmapData.Stride),
                        (IntPtr)((int)destData + y * bitmapData.Stride),
                        bitmapData.Stride);
                }

                p.UnlockBits(bitmapData);
                // The native buffer is released only after its bytes are in the managed array and
                // the bitmap.
                Win32Functions.ReleaseArray(data);
                ret = new MemoryStream();
                // After Save the stream position is at its end, so a reader must rewind it first.
                p.Save(ret, ImageFormat.Jpeg);
                p.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// Retrieves a thumbmail image of the object.
        /// </summary>
        /// <returns>returns a Bitmap object.</returns>
        protected override Bitmap CreatePreview()
        {
            // Falls back to the base preview when no DX screenshot is stored.
            return GetVideoShapshotFromSource() ?? base.CreatePreview();
        }

        public Video Clone()
        {
            return (Video) this.CloneInternal();
        }

        /// <summary>
        /// Unlike Clone, passes true to CopyTo, so the copy also carries the media control.
        /// </summary>
        public Video CloneWithControl()
        {
            return (Video) this.CloneWithControlInternal();
        }

        /// <summary>
        /// DXスクショデータで再度スクショ
        /// </summary>
        private Bitmap GetVideoShapshotFromSource()
        {
            //スクリーンショットをストリームから作る
            if (Source.ScreenshotFromDX.CanRead
                && Source.ScreenshotFromDX.Length != 0)
            {
                // Availability is judged on the ScreenshotFromDX stream, but the bitmap form is
                // returned as a clone so the caller owns and can dispose it.
                return (Bitmap)Source.ScreenshotFromDXBMP.Clone();
            }
            return null;
        }

        public override void VisitObject(IVisitor visitor)
        {
            // Double dispatch: the visitor receives the concrete Video type.
            visitor.VisitVideo(this);
        }

        #region BaseMediaObject members

        protected override void AddEventHandlers()
        {
            // A null control is skipped; a control of another type makes the cast throw.
            VideoControl vControl = (VideoControl)this.MediaControl;
            if (vControl != null)
            {
                vControl.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(this.Player_PlayStateChange);
                vControl.GotFocus += new EventHandler(this.Player_GotFocus);
                vControl.StatusChange += new EventHandler(this.Player_StatusChange);
            }
        }

        protected override void CheckMediaControlVersion()
        {
            Video.CheckVideoControl();
        }

        protected override object CloneInternal()
        {
            Video result = new Video();
            this.CopyTo(result, false);
            return result;
        }

        protected override BaseMediaObject CloneWithControlInternal()
        {
            Video result = new Video();
            this.CopyTo(result, true);
            return result;
        }

        protected override IMediaControl CreateControlInstance()
        {
            return new VideoControl();
        }

        protected override void RemoveEventHandlers()
        {
            VideoControl vControl = (VideoControl)this.MediaControl;
            if (vControl != null)
            {
                // Removal works with fresh delegate instances because delegates compare equal by
                // target and method.
                vControl.PlayStateChange -= new _WMPOCXEvents_PlayStateChangeEventHandler(this.Player_PlayStateChange);
                vControl.GotFocus -= new EventHandler(this.Player_GotFocus);
                vControl.StatusChange -= new EventHandler(this.Player_StatusChange);
            }
        }

        #endregion

        #region Player Event handlers

        private void Player_GotFocus(object sender, EventArgs e)
        {
            // Focus and status changes both recompute the control region.
            this.UpdateControlRegion();
        }

        private void Player_PlayStateChange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
            // Every play state change reinitialises the frame, whatever the new state is.
            this.InitializeFrame();
        }

        private void Player_StatusChange(object sender, EventArgs e)
        {
            this.UpdateControlRegion();
        }

        #endregion
    }
}
