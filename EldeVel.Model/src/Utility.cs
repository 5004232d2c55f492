using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Utility;
using Win32Interop;

namespace EldeVel.Model
{
    /// <summary>
    /// Helpers over model objects, their media and their files.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Media objects of the list are left out of the next drawing pass.
        /// </summary>
        public static void SetNotRenderFlagMedia(IEnumerable<ObjectWithProperties> pObjects)
        {
            foreach (ObjectWithProperties obj in pObjects)
                if (obj is BaseMediaObject)
                    obj.RenderFlag = false;
        }

        /// <summary>
        /// Only the media objects of the list are drawn in the next drawing pass.
        /// </summary>
        public static void SetRenderFlagMedia(IEnumerable<ObjectWithProperties> pObjects)
        {
            foreach (ObjectWithProperties obj in pObjects)
                obj.RenderFlag = obj is BaseMediaObject;
        }

        /// <summary>
        /// Every object of the list is drawn again.
        /// </summary>
        public static void SetRenderFlagAll(IEnumerable<ObjectWithProperties> pObjects)
        {
            foreach (ObjectWithProperties obj in pObjects)
                obj.RenderFlag = true;
        }

        /// <summary>
        /// Returns the page's objects that lie after (above) the one holding the media object and
        /// overlap it, to be drawn into its picture; pIsAfter tells whether there are any.
        /// </summary>
        public static List<ObjectWithProperties> SetRenderFlagBeforeAfter(Page pPage, BaseMediaObject pMedia, ref bool pIsAfter)
        {
            List<ObjectWithProperties> objects = new List<ObjectWithProperties>(pPage);
            int index = objects.FindIndex(o => o == pMedia || Array.IndexOf(o.GetAllObjects(true, false), pMedia) >= 0);
            RectangleF bounds = pMedia.GetBounds();
            List<ObjectWithProperties> after = new List<ObjectWithProperties>();
            for (int i = index + 1; i < objects.Count && index >= 0; i++)
            {
                if (((RectangleF)objects[i].GetBounds()).IntersectsWith(bounds))
                {
                    objects[i].RenderFlag = true;
                    after.Add(objects[i]);
                }
            }
            pIsAfter = after.Count > 0;
            return after;
        }

        /// <summary>
        /// True while the key with the given virtual-key code is held down.
        /// </summary>
        public static bool IsKeyPressed(int vKey)
        {
            return (Win32Functions.GetKeyState(vKey) & 0x8000) != 0;
        }

        /// <summary>
        /// Brings the window with the given handle to the front, shown in its normal size.
        /// </summary>
        public static void ShowWindow(int hWnd)
        {
            IntPtr handle = new IntPtr(hWnd);
            User32.ShowWindow(handle, Win32Constants.ShowWindow.SW_SHOWNORMAL);
            User32.SetForegroundWindow(handle);
        }

        /// <summary>
        /// Adds to pResult every object of pObjects with the groups opened, down to the single
        /// objects; a page or group passed in gives its own children. Objects shaded at start are
        /// left out unless pWithShaded, and groups themselves come along only with pWithGroups.
        /// </summary>
        public static void GetUngroupedObjects(IEnumerable<ObjectWithProperties> pObjects, List<ObjectWithProperties> pResult,
                                               bool pWithShaded, bool pWithGroups = false)
        {
            if (pObjects == null)
                return;
            foreach (ObjectWithProperties obj in pObjects)
                pResult.AddRange(obj.GetAllObjects(pWithShaded, pWithGroups));
        }
    

        /// <summary>
        /// Two lists are equal when both are null, or when they hold equal items in the same order.
        /// </summary>
        public static bool AreEquals<T>(IList<T> pLeft, IList<T> pRight)
        {
            if (ReferenceEquals(pLeft, pRight))
                return true;
            if (pLeft == null || pRight == null || pLeft.Count != pRight.Count)
                return false;
            for (int i = 0; i < pLeft.Count; i++)
                if (!Equals(pLeft[i], pRight[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// Two paths are equal when they hold the same points with the same point types.
        /// </summary>
        public static bool AreEquals(GraphicsPath pLeft, GraphicsPath pRight)
        {
            if (ReferenceEquals(pLeft, pRight))
                return true;
            if (pLeft == null || pRight == null || pLeft.PointCount != pRight.PointCount)
                return false;
            return pLeft.PointCount == 0 || AreEquals(pLeft.PathPoints, pRight.PathPoints) && AreEquals(pLeft.PathTypes, pRight.PathTypes);
        }

        /// <summary>
        /// Two regions are equal when they cover the same scans.
        /// </summary>
        public static bool AreEquals(Region pLeft, Region pRight)
        {
            if (ReferenceEquals(pLeft, pRight))
                return true;
            if (pLeft == null || pRight == null)
                return false;
            using (var matrix = new Matrix())
                return AreEquals(pLeft.GetRegionScans(matrix), pRight.GetRegionScans(matrix));
        }

        /// <summary>
        /// Hands the audio device that pSource plays or holds paused on to its copy pTarget, with the
        /// link state that tells whether it plays.
        /// </summary>
        public static void CopyAudioState(ObjectWithProperties pSource, ObjectWithProperties pTarget)
        {
            if (pSource.Link.LinkType != LinkType.AudioInRecord && pSource.Link.LinkType != LinkType.AudioOut)
                return;
            if (pSource.AudioDeviceStatus == "no file")
                return;
            pTarget.AudioDeviceName = pSource.AudioDeviceName;
            pTarget.Link.LinkType = pSource.Link.LinkType;
        }

        /// <summary>
        /// Puts a still picture in place of every video or flash object inside pGroup, down through
        /// the nested groups, so that the group can be dragged without its media controls. The
        /// picture is the object's preview; pPosition and the two flags are taken as the callers pass them.
        /// </summary>
        public static void ReplaceVideoByImage(Group pGroup, float pPosition, bool pWithShaded, bool pWithGroups)
        {
            for (int i = 0; i < pGroup.Count; i++)
            {
                if (pGroup[i] is BaseMediaObject)
                    pGroup[i] = ((BaseMediaObject)pGroup[i]).CloneImage();
                else if (pGroup[i] is Group)
                    ReplaceVideoByImage((Group)pGroup[i], pPosition, pWithShaded, pWithGroups);
            }
        }

        /// <summary>
        /// Gives every video or flash object inside pGroup, down through the nested groups, a copy
        /// with its own media control, and releases the replaced one.
        /// </summary>
        public static void ReplaceVideoByVideo(Group pGroup)
        {
            for (int i = 0; i < pGroup.Count; i++)
            {
                ObjectWithProperties obj = pGroup[i];
                if (obj is BaseMediaObject)
                {
                    pGroup[i] = ((BaseMediaObject)obj).CloneWithControl();
                    obj.Dispose();
                }
                else if (obj is Group)
                    ReplaceVideoByVideo((Group)obj);
            }
        }

        /// <summary>
        /// Copies pSource to pDestination, overwriting it. No preview is taken of the copied file:
        /// the result is null, which callers read as "no screenshot".
        /// </summary>
        public static object CopyFileWithProgress(string pSource, string pDestination, string pJobName, bool pTakeScreenShot)
        {
            File.Copy(pSource, pDestination, true);
            return null;
        }

        /// <summary>
        /// The short (8.3) form of an existing file's path; the path itself where there is none.
        /// </summary>
        public static string GetDOSFileName(string pFileName)
        {
            int length = Kernel32.GetShortPathName(pFileName, null, 0);
            if (length <= 0)
                return pFileName;
            var buffer = new StringBuilder(length);
            Kernel32.GetShortPathName(pFileName, buffer, (uint)length);
            return buffer.ToString();
        }

        /// <summary>
        /// Readies objects that come from a file or the clipboard, groups opened: no audio plays
        /// for them yet, and each media object without a control gets one loaded with its file.
        /// </summary>
        public static void ProcessObjects(IEnumerable<ObjectWithProperties> pObjects)
        {
            var objects = new List<ObjectWithProperties>();
            GetUngroupedObjects(pObjects, objects, true, true);
            foreach (ObjectWithProperties obj in objects)
            {
                if (obj.Link != null && obj.Link.LinkType == LinkType.AudioOut)
                    obj.Link.LinkType = LinkType.AudioInRecord;
                if (obj is BaseMediaObject)
                    CreateMediaControl((BaseMediaObject)obj);
            }
        }

        /// <summary>
        /// Gives every media object of the book its control, loaded with its file, so that its
        /// frame stands on the page; the progress runs over the pages.
        /// </summary>
        public static void GenerateFreezeFrameForDoc(IProgressForm pProgressForm, Document pDoc)
        {
            for (int i = 0; i < pDoc.Pages.Count; i++)
            {
                var objects = new List<ObjectWithProperties>();
                GetUngroupedObjects(pDoc.Pages[i], objects, true);
                foreach (ObjectWithProperties obj in objects)
                    if (obj is BaseMediaObject)
                        CreateMediaControl((BaseMediaObject)obj);
                if (pProgressForm != null)
                    pProgressForm.SetProgress((i + 1) * 100 / pDoc.Pages.Count);
            }
        }

        private static void CreateMediaControl(BaseMediaObject pMedia)
        {
            if (pMedia.MediaControl != null || !File.Exists(pMedia.FileName) || !BaseMediaObject.IsMediaFeatureEnabled())
                return;
            try
            {
                pMedia.CreateControl();
            }
            catch (Exception ex)
            {
                ExceptionService.Instance.HandleException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Objects of the book, groups opened, whose ID is empty or already taken by an earlier
        /// object get a new one, so that every ID is unique.
        /// </summary>
        public static void FixedDocumentIds(Document pDoc)
        {
            var ids = new HashSet<Guid>();
            foreach (Page page in pDoc.Pages)
            {
                var objects = new List<ObjectWithProperties>();
                GetUngroupedObjects(page, objects, true, true);
                foreach (ObjectWithProperties obj in objects)
                    if (!ids.Add(obj.ID) || obj.ID == Guid.Empty)
                    {
                        obj.ID = Guid.NewGuid();
                        ids.Add(obj.ID);
                    }
            }
        }

        public static DialogResult ShowMessageBox(LocaleStringName pText, LocaleStringName pCaption, MessageBoxIcon pIcon)
        {
            return System.Windows.Forms.MessageBox.Show(LocaleStringConverter.GetString(pText), LocaleStringConverter.GetString(pCaption),
                                   MessageBoxButtons.OK, pIcon);
        }
    }
}
