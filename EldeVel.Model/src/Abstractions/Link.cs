/*
 * Link is a model object that pairs a LinkType with a loosely typed target (a page Guid, an
 * Attachment, a file path or URL string) and a double-click flag. Execute switches on the type. It
 * moves between pages through IController, opens attachments, files and URLs with Process.Start,
 * or plays and pauses audio through the parent object. Failures go to ExceptionService and, in
 * some cases, a message box. TryToCorrectLink rebinds attachment links to the document's own
 * attachments and can turn a link into an AudioFile link. Equality and hashing treat AudioFile and
 * PlayPauseAudio as the same kind of link.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Model.Visitors;
using EldeVel.Utility;
using System.IO;
using EldeVel.Configuration;

namespace EldeVel.Model.Abstractions
{
    public sealed class Link
	: AbstractObject, IEquatable<Link>
    {
        /// <summary>
        /// Not read anywhere in this class except by equality, hashing, ToString and cloning.
        /// </summary>
        private bool m_isDoubleClickAllowed;
        /// <summary>
        /// The expected runtime type depends on m_linkType. Navigation expects a Guid, Attachment
        /// an Attachment, ActiveFile and InternetFile a string, and AudioFile either an Attachment
        /// or any object whose ToString yields a path.
        /// </summary>
        private object m_linkObject;
        private LinkType m_linkType;

        #region Con(De)structors

        public Link()
        {
            m_linkType = LinkType.None;
            // An empty string rather than null, so ToString and the object comparison in Equals
            // start with a non-null target.
            m_linkObject = string.Empty;
        }

        public Link(LinkType linkType, object linkObject)
        {
            m_linkType = linkType;
            m_linkObject = linkObject;
            m_isDoubleClickAllowed = false;
        }

        public Link(LinkType linkType, object linkObject, bool isDoubleClickAllowed)
        {
            m_linkType = linkType;
            m_linkObject = linkObject;
            m_isDoubleClickAllowed = isDoubleClickAllowed;
        }

        #endregion Con(De)structors

        #region Properties

        public bool IsDoubleClickAllowed
        {
            get { return m_isDoubleClickAllowed; }
            set { m_isDoubleClickAllowed = value; }
        }

        public object LinkObject
        {
            get { return m_linkObject; }
            set { m_linkObject = value; }
        }

        public LinkType LinkType
        {
            get { return m_linkType; }
            set { m_linkType = value; }
        }

        #endregion Properties

        #region Operators

        /// <summary>
        /// The static object.Equals returns true for two nulls and false for one null before it
        /// reaches the virtual Equals(object), so neither operator throws on null operands.
        /// </summary>
        public static bool operator ==(Link left, Link right)
        {
            return (Equals(left, right));
        }

        public static bool operator !=(Link left, Link right)
        {
            return (!Equals(left, right));
        }

        #endregion Operators

        #region Overrides

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact type test rejects any other type before the cast, then defers to the typed
            // Equals.
            return obj.GetType() == typeof(Link) && Equals((Link)obj);
        }

        public override int GetHashCode()
        {
            var hashCode = base.GetHashCode();
            // 397 is an odd multiplier that spreads each field's bits before XOR-ing in the next
            // one; a null link object contributes 0.
            hashCode = (hashCode * 397) ^ (m_linkObject != null ? m_linkObject.GetHashCode() : 0);
            // PlayPauseAudio is hashed as AudioFile so that the type part of the hash agrees with
            // Equals, which treats those two types as interchangeable.
            hashCode = (hashCode * 397) ^ (m_linkType == LinkType.PlayPauseAudio ? LinkType.AudioFile : m_linkType).GetHashCode();
            hashCode = (hashCode * 397) ^ m_isDoubleClickAllowed.GetHashCode();

            return hashCode;
        }

        public override string ToString()
        {
            return $"LinkObject: {m_linkObject}, LinkType: {m_linkType}, IsDoubleClickAllowed: {m_isDoubleClickAllowed}";
        }

        #endregion Overrides

        #region Methods

        public Link Clone()
        {
            return (Link)CloneInternal();
        }

        public bool Equals(Link other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // && binds tighter than ||, so the type test reads as "same type, or both are
            // AudioFile/PlayPauseAudio". For example, an AudioFile link and a PlayPauseAudio link
            // with the same object and flag are equal, while Navigation and AudioFile never are.
            return Equals(other.m_linkObject, m_linkObject) && Equals(other.m_isDoubleClickAllowed, m_isDoubleClickAllowed) &&
                   (Equals(other.m_linkType, m_linkType) ||
                    (other.m_linkType == LinkType.AudioFile || other.m_linkType == LinkType.PlayPauseAudio) &&
                    (m_linkType == LinkType.AudioFile || m_linkType == LinkType.PlayPauseAudio));
        }

        /// <summary>
        /// Does nothing when the controller has no active view. linkParent is used only by the
        /// AudioFile and PlayPauseAudio cases.
        /// </summary>
        public void Execute(IController controller, ObjectWithProperties linkParent)
        {
            IView activeView = controller.ActiveView;
            if (activeView == null)
            {
                return;
            }

            switch (LinkType)
            {
                case LinkType.Navigation:
                    try
                    {
                        Document doc = controller.GetDocument();
                        // Navigation is silently skipped when there is no document, the target is
                        // not a Guid, or the active view is pinned.
                        if (doc != null && LinkObject is Guid && !activeView.IsPinned)
                        {
                            // The pages are copied into a list so that IndexOf can turn the
                            // matching page into the index SetCurrentPage expects.
                            List<Page> pagesList = new List<Page>(doc.Pages);

                            // Counts the pages that did not match; it reaches the page count only
                            // when no page has the target ID. For example, 3 pages with no match
                            // give count 3 and the warning, and an empty document gives 0 == 0 and
                            // also warns.
                            int count = 0;

                            foreach (Page p in pagesList)
                            {
                                if (p.ID.Equals((Guid)LinkObject))
                                {
                                    int index = pagesList.IndexOf(p);
                                    controller.SetCurrentPage(index);// reset index
                                    break;
                                }
                                else
                                {
                                    count++;
                                }
                            }

                            if (count == pagesList.Count)
                            {
                                MessageBox.ShowOKWarning(Locale.LinkedPageIsNotFound);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionService.Instance.HandleException("impossible to set page ", e);
                    }
                    break;
                case LinkType.Attachment:
                    // Show wait cursor
                    ShowWaitCursor(activeView);

                    try
                    {
                        Attachment attachment = (Attachment)LinkObject;
                        // FileName comes from GetLinkFilePath: the BLOB name, the attachment Path,
                        // or for a URL the attachment Name. The URL and File branches start only
                        // that string, so ErrorDialog and UseShellExecute apply only in the
                        // default branch.
                        ProcessStartInfo processStartInfo = new ProcessStartInfo()
                        {
                            ErrorDialog = true,
                            FileName = GetLinkFilePath(),
                            UseShellExecute = true
                        };
                        switch (attachment.AttachmentType)
                        {
                            case AttachmentType.URL:
                                System.Diagnostics.Process.Start(processStartInfo.FileName);
                                break;
                            case AttachmentType.File:
                                // A missing file is raised as an exception so that the catch below
                                // logs it and shows the not-found message with the attachment's
                                // display name.
                                if (!System.IO.File.Exists(processStartInfo.FileName))
                                {
                                    throw new Exception("Attached file does not exist");
                                }
                                System.Diagnostics.Process.Start(processStartInfo.FileName);
                                break;
                            default:
                                if (!System.IO.File.Exists(processStartInfo.FileName))
                                {
                                    throw new Exception("Attached file does not exist");
                                }
                                // For attachment types other than URL and File, the file is marked
                                // read-only before it is opened. If setting the attribute fails,
                                // the failure is reported but the file is still opened.
                                FileAttributes attributes = System.IO.File.GetAttributes(processStartInfo.FileName);
                                if ((attributes & FileAttributes.ReadOnly) == 0)
                                {
                                    try
                                    {
                                        System.IO.File.SetAttributes(processStartInfo.FileName, attributes | FileAttributes.ReadOnly);
                                    }
                                    catch (Exception ex)
                                    {
                                        ExceptionService.Instance.HandleException("Cannot set ReadOnly attribute.", ex);
                                    }
                                }
                                System.Diagnostics.Process.Start(processStartInfo);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionService.Instance.HandleException("impossible to open attachment", e);
                        MessageBox.ShowOKError(string.Format("{0} {1}",
                                                             Locale.LinkedFileIsNotFound, ((Attachment)LinkObject).DisplayName));
                    }

                    break;
                case LinkType.ActiveFile:
                    // The cast requires a string target. File.Exists is false for a null or empty
                    // path, so those go straight to the not-found message without the wait cursor.
                    string path = ((string)LinkObject);
                    if (File.Exists(path))
                    {
                        ShowWaitCursor(activeView);
                        try
                        {
                            ProcessStartInfo processStartInfo = new ProcessStartInfo()
                            {
                                ErrorDialog = true,
                                FileName = path,
                                UseShellExecute = true
                            };

                            System.Diagnostics.Process.Start(processStartInfo);
                        }
                        catch (Exception e)
                        {
                            ExceptionService.Instance.HandleException("TODO: change message here", e);
                            MessageBox.ShowOKError(string.Format("{0} {1}",
                                                         Locale.LinkedFileIsNotFound, LinkObject));
                        }
                    }
                    else
                    {
                        MessageBox.ShowOKError(string.Format("{0} {1}",
                                                     Locale.LinkedFileIsNotFound, LinkObject));
                    }
                    break;
                case LinkType.InternetFile:
                    ShowWaitCursor(activeView);
                    try
                    {
                        // The string is handed to Process.Start as is. If the start fails, the
                        // invalid-URL text and the URL are each passed through
                        // RTLUtility.StringReplaceLRM before being shown.
                        System.Diagnostics.Process.Start((string)LinkObject);
                    }
                    catch (Exception e)
                    {
                        ExceptionService.Instance.HandleException("TODO: change message here", e);
                        string beginMessage = Locale.Ninvalidurl;
                        string urlLink = (string)LinkObject;
                        MessageBox.ShowOKError(string.Format("{0}\n{1}",
                            RTLUtility.StringReplaceLRM(beginMessage),
                            RTLUtility.StringReplaceLRM(urlLink)));
                    }

                    break;
                case LinkType.NextPage:
                    try
                    {
                        // Advances only while a later page exists. For example, with 5 pages and
                        // current index 4, 4 < 4 is false and nothing happens.
                        if (!activeView.IsPinned && controller.GetCurrentPageIndex() < controller.GetPagesCount() - 1)
                        {
                            controller.SetCurrentPage(controller.GetCurrentPageIndex() + 1);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionService.Instance.HandleException("impossible to set next page ", e);
                    }
                    break;
                case LinkType.PreviousPage:
                    try
                    {
                        // Index 0 is the first page, so going back is skipped there.
                        if (!activeView.IsPinned && controller.GetCurrentPageIndex() > 0)
                        {
                            controller.SetCurrentPage(controller.GetCurrentPageIndex() - 1);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionService.Instance.HandleException("impossible to set prev page ", e);
                    }
                    break;
                case LinkType.FirstPage:
                    try
                    {
                        // First and last page jumps obey the pinned view just like the other
                        // navigation cases.
                        if (!activeView.IsPinned)
                        {
                            controller.SetCurrentPage(0);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionService.Instance.HandleException("impossible to set first page ", e);
                    }
                    break;
                case LinkType.LastPage:
                    try
                    {
                        if (!activeView.IsPinned)
                        {
                            controller.SetCurrentPage(controller.GetPagesCount() - 1);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionService.Instance.HandleException("impossible to set last page ", e);
                    }
                    break;
                case LinkType.AudioFile:
                    // An empty path means GetLinkFilePath found no usable file, for example a URL
                    // attachment, so nothing is played.
                    string audioFilePath = GetLinkFilePath();
                    if (audioFilePath != string.Empty)
                    {
                        try
                        {
                            if (!File.Exists(audioFilePath))
                            {
                                MessageBox.ShowOKError(string.Format("{0} {1}", Locale.LinkedFileIsNotFound, audioFilePath));
                                // This break leaves the switch from inside the try, so the audio
                                // device is not touched for a missing file.
                                break;
                            }
                            // The parent object opens the file in its audio device, then is
                            // registered with the controller's audio check timer.
                            linkParent.OpenAudioFileInDevice(audioFilePath);
                            controller.AddObjectToCheckAudioTimer(linkParent);
                        }
                        catch (Exception e)
                        {
                            ExceptionService.Instance.HandleException("impossible to play audio", e);
                        }
                    }
                    break;
                case LinkType.PlayPauseAudio:
                    // Toggling is delegated to the parent's audio device; return here has the same
                    // effect as break because nothing follows the switch.
                    linkParent.PauseAudioDevice();
                    return;
                default:
                    break;
            }
        }

        /// <summary>
        /// Works for any LinkType whose target is an Attachment. Attachments match by path, name,
        /// display name and type, not by ID.
        /// </summary>
        public bool IsLinkToAttachment(Attachment attachment)
        {
            return LinkObject != null && LinkObject is Attachment && AreEqualAttachments((Attachment)LinkObject, attachment);
        }

        public bool IsLinkToPage(Guid pageGuid)
        {
            // Equals on the boxed target is true only when it is a Guid with the same value, so a
            // string or Attachment target never matches.
            return LinkType == LinkType.Navigation && LinkObject.Equals(pageGuid);
        }

        /// <summary>
        /// Returns false when the target cannot be resolved against doc, and true otherwise,
        /// including for every type other than Navigation, Attachment and ActiveFile. As side
        /// effects it may replace LinkObject with the document's attachment instance and change
        /// LinkType to AudioFile.
        /// </summary>
        public bool TryToCorrectLink(Document doc)
        {
            bool exist = true;

            if (LinkType == LinkType.Navigation)
            {
                if (LinkObject is Guid)
                {
                    Guid pageGuid = (Guid)LinkObject;
                    // check if page exist (it is possible that the link points to deleted page)
                    bool pageExist = false;
                    // A Guid that names no page in doc, such as a deleted page, makes the link
                    // unresolvable.
                    foreach (Page page in doc.Pages)
                    {
                        Guid gd = page.ID;
                        if (gd.Equals(pageGuid))
                        {
                            pageExist = true;
                            break;
                        }
                    }
                    if (!pageExist)
                    {
                        exist = false;
                    }

                }
                else
                {
                    exist = false;
                }
            }
            else if (LinkType == LinkType.Attachment)
            {
                Attachment linkAttachment = LinkObject as Attachment;

                if (linkAttachment != null)
                {
                    bool attahmentLink = false;
                    foreach (Attachment docAtt in doc.Attachments)
                    {
                        Guid gd = docAtt.ID;
                        // A document attachment matches on either its ID or its IDClip. The first
                        // match wins, and its instance replaces the stored one.
                        if (gd.Equals(linkAttachment.ID) || docAtt.IDClip.Equals(linkAttachment.IDClip))
                        {
                            LinkObject = docAtt;
                            string linkName = null;
                            // The name checked for audio is the BLOB name or the file name. For
                            // URL attachments linkName stays null.
                            if (docAtt.AttachmentType == AttachmentType.BLOB)
                            {
                                linkName = docAtt.Source.GetBLOBName();
                            }
                            else if (docAtt.AttachmentType == AttachmentType.File)
                            {
                                linkName = docAtt.Name;
                            }
                            if (FileUtilities.IsSupportedAudiofile(linkName))
                            {
                                // After this switch, Execute plays the link through
                                // GetLinkFilePath's AudioFile branch, which accepts Attachment
                                // targets of type BLOB or File.
                                LinkType = LinkType.AudioFile;
                            }
                            attahmentLink = true;
                            break;
                        }
                    }

                    if (!attahmentLink)
                    {
                        exist = false;
                    }
                }
                else
                {
                    exist = false;
                }
            }
            else if (LinkType == LinkType.ActiveFile)
            {
                // ActiveFile links store a plain path. An empty path is unresolvable, and a path
                // to a supported audio file turns into an AudioFile link keeping the string
                // target.
                string path = (string)LinkObject;
                if (string.IsNullOrEmpty(path))
                {
                    exist = false;
                }
                else
                {
                    if (FileUtilities.IsSupportedAudiofile(path))
                    {
                        LinkType = LinkType.AudioFile;
                    }
                }
            }

            return exist;
        }

        public override void VisitObject(IVisitor visitor)
        {
            // Double dispatch: the visitor receives the concrete Link through its VisitLink
            // overload.
            visitor.VisitLink(this);
        }

        #endregion Methods

        #region Protected methods

        protected override object CloneInternal()
        {
            // The parameterless constructor sets temporary defaults that CopyTo then overwrites.
            Link clone = new Link();
            CopyTo(clone);
            return clone;
        }

        #endregion Protected methods

        #region Private methods

        private static bool AreEqualAttachments(Attachment att1, Attachment att2)
        {
            // Comparison is field by field on strings plus the attachment type; IDs and IDClip are
            // not considered.
            return AreEqualStrings(att1.Path, att2.Path) && AreEqualStrings(att1.Name, att2.Name) &&
                   AreEqualStrings(att1.DisplayName, att2.DisplayName) && att1.AttachmentType.Equals(att2.AttachmentType);
        }

        private static bool AreEqualStrings(string str1, string str2)
        {
            // Null and empty count as equal, and other strings compare ordinally ignoring case.
            // For example, null vs "" gives true, and "A.wav" vs "a.WAV" gives true.
            return string.IsNullOrEmpty(str1) && string.IsNullOrEmpty(str2) ||
                   string.Equals(str1, str2, StringComparison.OrdinalIgnoreCase);
        }

        private void CopyTo(Link abstractLink)
        {
            // Base state is copied first, then the three link fields. The link object reference is
            // assigned, so the clone shares the same target instance.
            base.CopyTo(abstractLink);
            abstractLink.LinkType = LinkType;
            abstractLink.LinkObject = LinkObject;
            abstractLink.IsDoubleClickAllowed = IsDoubleClickAllowed;
        }

        /// <summary>
        /// Resolves the file or URL that Execute opens for Attachment and AudioFile links. It
        /// returns an empty string when no branch applies, for example for other link types or for
        /// an AudioFile attachment of URL type.
        /// </summary>
        private string GetLinkFilePath()
        {
            switch (LinkType)
            {
                case LinkType.Attachment:
                    // The cast requires an Attachment target here. An attachment type other than
                    // BLOB, File and URL falls through to the empty result.
                    Attachment attachment = (Attachment)LinkObject;
                    switch (attachment.AttachmentType)
                    {
                        case AttachmentType.BLOB:
                            return attachment.Source.GetBLOBName();
                        case AttachmentType.File:
                            return attachment.Path;
                        case AttachmentType.URL:
                            return attachment.Name;
                    }
                    break;
                case LinkType.AudioFile:
                    if (LinkObject is Attachment)
                    {
                        Attachment audioAttachment = (Attachment)LinkObject;
                        switch (audioAttachment.AttachmentType)
                        {
                            case AttachmentType.BLOB:
                                return audioAttachment.Source.GetBLOBName();
                            case AttachmentType.File:
                                return audioAttachment.Path;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // A non-Attachment audio target, such as the path string kept by
                        // TryToCorrectLink for ActiveFile links, is used through its ToString.
                        return LinkObject.ToString();
                    }
                    break;
                default:
                    break;
            }

            return string.Empty;
        }

        private void ShowWaitCursor(IView view)
        {
            // Asks the view to hold the application-starting cursor, passing 1000 as the duration,
            // while the shell launches the target.
            view.KeepMouseCursor(MouseCursor.APPSTARTING, 1000);
        }

        #endregion Private methods
    }
}
