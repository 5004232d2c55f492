/*
 * Clipboard of the drawing tool: the selection goes to the clipboard in the programs' own object
 * format ("PNSObjects30") with a picture of it, and comes back from that format or from a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonConfiguration;
using EldeVel.DocumentLoadSave.DocumentLoad.Clipboard;
using EldeVel.DocumentLoadSave.DocumentSave.Clipboard;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.DrawingTool.GuiCommands.Utilities
{
    internal sealed class DTClipboardProccesing
    {
        private const string OBJECTS_FORMAT = "PNSObjects30";
        private static DTClipboardProccesing m_Instance;

        private DTClipboardProccesing()
        {
        }

        public static DTClipboardProccesing Instance
        {
            get { return m_Instance ?? (m_Instance = new DTClipboardProccesing()); }
        }

        public void Copy(IController pController, Document pDocument)
        {
            Selection selection = pController.ActiveView.GetSelection();
            if (selection.Count == 0)
            {
                return;
            }
            List<ObjectWithProperties> clones = new List<ObjectWithProperties>();
            foreach (ObjectWithProperties obj in selection)
            {
                clones.Add(obj.Clone());
            }
            MemoryStream stream = new MemoryStream();
            ArrayListSerializer.Serialize(EBConfigManager.Instance().GetProperties().TempDirectory, stream, clones);
            DataObject data = new DataObject();
            data.SetData(OBJECTS_FORMAT, stream);
            Clipboard.SetDataObject(data, true);
            foreach (Page page in pDocument.Pages)
            {
                page.PasteCounter = 0;
            }
        }

        public void Cut(IController pController, Document pDocument)
        {
            Copy(pController, pDocument);
            CommandManager.Instance.DeleteSelection(pController);
        }

        public bool CanPasteFromClipboard(Document pDocument)
        {
            IDataObject data = Clipboard.GetDataObject();
            if (data == null)
            {
                return false;
            }
            if (data.GetDataPresent(OBJECTS_FORMAT))
            {
                List<ObjectWithProperties> objs = ArrayListDeserializer.CanDeserialize(
                    EBConfigManager.Instance().GetProperties().TempDirectory, new MemoryStream(((MemoryStream)data.GetData(OBJECTS_FORMAT)).ToArray()), pDocument);
                return objs != null && objs.Count > 0;
            }
            return data.GetDataPresent(DataFormats.Bitmap);
        }

        /// <summary>
        /// Pasted objects get new identities and are shifted 30 units further on every paste onto
        /// the same page; they end up selected.
        /// </summary>
        public void Paste(IController pController, Document pDocument)
        {
            IDataObject data = Clipboard.GetDataObject();
            if (data == null)
            {
                return;
            }
            if (data.GetDataPresent(OBJECTS_FORMAT))
            {
                List<ObjectWithProperties> objs = ArrayListDeserializer.Deserialize(
                    EBConfigManager.Instance().GetProperties().TempDirectory, new MemoryStream(((MemoryStream)data.GetData(OBJECTS_FORMAT)).ToArray()), pDocument);
                Page page = pController.GetCurrentPage();
                page.PasteCounter = page.PasteCounter + 1;
                float offset = 30f * page.PasteCounter;
                foreach (ObjectWithProperties obj in objs)
                {
                    obj.Position = new PointF(obj.Position.X + offset, obj.Position.Y + offset);
                    obj.IDClip = Guid.NewGuid();
                    obj.ID = Guid.NewGuid();
                }
                CommandManager.Instance.CreateImmediately(PointF.Empty, PointF.Empty, new PastedObjectsFactory(objs), pController);
                Selection selection = pController.ActiveView.GetSelection();
                selection.BeginUpdate();
                foreach (ObjectWithProperties obj in objs)
                {
                    selection.Add(obj);
                }
                selection.EndUpdate();
            }
            else if (data.GetDataPresent(DataFormats.Bitmap))
            {
                ImageBlobSource source = BLOBSourceManager.GetBlobSource((Image)data.GetData(DataFormats.Bitmap));
                BitmapImageCreationFactory factory = new BitmapImageCreationFactory(source);
                PointF center = factory.ObjectLocation;
                SizeF size = source.Image.Size;
                CommandManager.Instance.CreateImmediately(new PointF(center.X - size.Width / 2f, center.Y - size.Height / 2f),
                    new PointF(center.X + size.Width / 2f, center.Y + size.Height / 2f), factory, pController);
            }
        }

        /// <summary>
        /// Hands the pasted objects to the create command as they are.
        /// </summary>
        private sealed class PastedObjectsFactory : CreationFactory
        {
            private readonly List<ObjectWithProperties> m_Objects;

            public PastedObjectsFactory(List<ObjectWithProperties> pObjects)
            {
                m_Objects = pObjects;
            }

            public override Type GetInstanceType()
            {
                return typeof(List<ObjectWithProperties>);
            }

            public override List<ObjectWithProperties> GetNewInstance()
            {
                return m_Objects;
            }
        }
    }
}
