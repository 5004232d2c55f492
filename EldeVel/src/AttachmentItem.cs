using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using EldeVel.Localization;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;

namespace EldeVel
{
    public class AttachmentItem : ListViewItem
    {      
        public AttachmentItem(Attachment att)
        {
            string atttributes = "";
            // Attachment types with no case here keep an empty detail column.
            switch (att.AttachmentType )
            {
                case (AttachmentType.FlashObject):
                    atttributes = ((AbstractBLOBObject)att).Source.GetBLOBStreamSize() + " " + Locale.Bytes;
                                                                                                                            break;
                case (AttachmentType.OleObject) when AttachmentType.OleObject != AttachmentType.Hyperlink:
                    // Cuts from the last backslash to the end, so "C:\docs\a.doc" becomes
                    // "C:\docs".
                    atttributes = att.Path.LastIndexOf('\\') < 0 ? "" : att.Path.Remove(att.Path.LastIndexOf('\\'), att.Path.Length - att.Path.LastIndexOf('\\'));
                                                                                                                            break;
                case (AttachmentType.Hyperlink) :
                    // With a display name set, the row text shows the display name and this column
                    // shows the link. Without one, the link is already the row text, so the column
                    // is left empty.
                    atttributes = att.DisplayName == ""?"" : att.Name;
                                                                                                                            break;
            }
            
            this.Text = att.DisplayName==""?att.Name : att.DisplayName;
            
            // Adds the detail text as the second column, after the item's own text.
            this.SubItems.Add(new ListViewItem.ListViewSubItem(this,atttributes));
            m_Attachment= att;
        }
        
        protected Attachment m_Attachment;
        public Attachment Attachment
        {
            get
            {
                return m_Attachment;
            }
            set
            {
                m_Attachment=value;
            }

        }
    }
    
    [Serializable()] 
    public class FlyObject :  System.Collections.ArrayList
    {
        public  FlyObject()
        {
        }
    }
    [Serializable()]
    public  class FlyObjectItem     
    {
        public FlyObjectItem()
        {
            Type = AttachmentType.Hyperlink;
            Name="http://";
            Path="";
        }
        public AttachmentType Type;

        public string Name;

        public string DisplayName;

        public string Path;
    }
}
