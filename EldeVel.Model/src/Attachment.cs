/*
 * Models a file attachment as a BLOB-backed object that carries a name, a display name, a path and
 * a type. Cloning builds a fresh instance and copies the base state and then these fields. Value
 * equality compares the same fields on top of the base comparison, and GetHashCode mixes them in
 * the same order so that equal attachments hash alike.
 */
using System;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Visitors;
using EldeVel.Utility;

namespace EldeVel.Model
{
    public sealed class Attachment : AbstractBLOBObject, IEquatable<Attachment>
    {
        private AttachmentType m_AttachmentType;
        private String m_DisplayName;
        private String m_Name;
        private String m_Path;

        /// <summary>
        /// Name and DisplayName start as empty strings and the type as Unknown, but Path stays null
        /// until set; Equals and GetHashCode both accept a null Path.
        /// </summary>
        public Attachment()
        {
            m_Name = "";
            m_DisplayName = "";
            m_AttachmentType = AttachmentType.Unknown;
        }

        public Attachment(BGPageSource source) : this()
        {
            Source = source;
        }

        public String Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        public AttachmentType AttachmentType
        {
            get { return m_AttachmentType; }
            set { m_AttachmentType = value; }
        }

        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public String DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        /// <summary>
        /// Creates a default Attachment and fills it through CopyTo, so the copy's fields match
        /// this one's.
        /// </summary>
        protected override object CloneInternal()
        {
            Attachment attachment = new Attachment();
            CopyTo(attachment);
            return attachment;
        }

        /// <summary>
        /// Hides the base Clone to return the concrete type; the cast cannot fail because
        /// CloneInternal always builds an Attachment.
        /// </summary>
        public new Attachment Clone()
        {
            return (Attachment) CloneInternal();
        }

        private void CopyTo(Attachment pAttachment)
        {
            base.CopyTo(pAttachment);
            pAttachment.Name = Name;
            pAttachment.AttachmentType = AttachmentType;
            pAttachment.DisplayName = DisplayName;
            pAttachment.Path = Path;
            pAttachment.Path = Path;
        }

        public override void VisitObject(IVisitor pVisitor)
        {
            pVisitor.VisitAttachment(this);
        }

        /// <summary>
        /// Equal only when the base comparison agrees and all four fields match; the static
        /// object.Equals treats two null strings as equal.
        /// </summary>
        public bool Equals(Attachment other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return base.Equals(other) && Equals(other.m_AttachmentType, m_AttachmentType) &&
                   Equals(other.m_DisplayName, m_DisplayName) && Equals(other.m_Name, m_Name) &&
                   Equals(other.m_Path, m_Path);
        }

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
            // The as cast yields null for non-Attachment objects, which the typed overload turns
            // into false.
            return Equals(obj as Attachment);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplication by 397 wrap on overflow instead of throwing; each
            // step folds in one more field, and a null string contributes 0.
            unchecked
            {
                int result = base.GetHashCode();
                result = (result*397) ^ m_AttachmentType.GetHashCode();
                result = (result*397) ^ (m_DisplayName != null ? m_DisplayName.GetHashCode() : 0);
                result = (result*397) ^ (m_Name != null ? m_Name.GetHashCode() : 0);
                result = (result*397) ^ (m_Path != null ? m_Path.GetHashCode() : 0);
                return result;
            }
        }
    }
}
