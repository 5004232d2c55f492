using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;

using EldeVel.Configuration;
using EldeVel.Model.Interface;
using EldeVel.Model.Profiler;
using EldeVel.Model.Settings;
using Win32Interop;

namespace CommonConfiguration
{
    /// <summary>
    /// One XML settings file in the user's application-data folder
    /// (GlobalSettings.GetEldevelConfigDirectory()): a root with Property Name/Value elements.
    /// A missing file is a first start: the properties keep their defaults until SaveConfig.
    /// </summary>
    public abstract class BaseConfigManager
    {
        private static readonly IntPtr HWND_BROADCAST = (IntPtr)0xFFFF;
        private static uint m_WMUpdateSettings;
        private static uint m_WMUpdateProfile;

        protected XmlDocument m_Document;
        private readonly string m_FileName;

        protected BaseConfigManager(string fileName)
        {
            m_FileName = fileName;
        }

        /// <summary>
        /// Sent to every program when the shared settings were saved.
        /// </summary>
        public static uint WM_UPDATESETTINGS
        {
            get
            {
                if (m_WMUpdateSettings == 0)
                    m_WMUpdateSettings = User32.RegisterWindowMessage("EldeVel_WM_UPDATESETTINGS");
                return m_WMUpdateSettings;
            }
        }

        /// <summary>
        /// Sent with the person id (WParam) and the sender's process id (LParam) when a person's
        /// profiles were saved.
        /// </summary>
        public static uint WM_UPDATEPROFILE
        {
            get
            {
                if (m_WMUpdateProfile == 0)
                    m_WMUpdateProfile = User32.RegisterWindowMessage("EldeVel_WM_UPDATEPROFILE");
                return m_WMUpdateProfile;
            }
        }

        public static void ReloadAllConfigs()
        {
            User32.PostMessage(HWND_BROADCAST, WM_UPDATESETTINGS, IntPtr.Zero, 0);
        }

        public static void ReloadPersonProfile(uint personId)
        {
            User32.PostMessage(HWND_BROADCAST, WM_UPDATEPROFILE, (IntPtr)personId, Process.GetCurrentProcess().Id);
        }

        public string FilePath
        {
            get { return Path.Combine(GlobalSettings.GetEldevelConfigDirectory(), m_FileName); }
        }

        public event EventHandler OnReload;

        /// <summary>
        /// Reads the file again (or the defaults when there is none) and tells the listeners.
        /// </summary>
        public void Reload()
        {
            m_Document = new XmlDocument();
            if (File.Exists(FilePath))
                m_Document.Load(FilePath);
            else
                m_Document.AppendChild(m_Document.CreateElement("Settings"));
            SetDefaultValues();
            foreach (XmlNode node in m_Document.DocumentElement.SelectNodes("Property"))
                SetValue(XmlHelper.GetAttribute(node, "Name"), XmlHelper.GetAttribute(node, "Value"));
            if (OnReload != null)
                OnReload(this, EventArgs.Empty);
        }

        public void SaveConfig()
        {
            foreach (XmlNode node in m_Document.DocumentElement.SelectNodes("Property").Cast<XmlNode>().ToList())
                m_Document.DocumentElement.RemoveChild(node);
            foreach (DictionaryEntry entry in GetValues())
            {
                XmlNode node = XmlHelper.AddChildNode(m_Document.DocumentElement, "Property");
                XmlHelper.SetAttribute(node, "Name", entry.Key.ToString());
                XmlHelper.SetAttribute(node, "Value", Convert.ToString(entry.Value, System.Globalization.CultureInfo.InvariantCulture));
            }
            m_Document.Save(FilePath);
        }

        protected abstract void SetDefaultValues();
        protected abstract void SetValue(string name, string value);
        protected abstract IDictionary GetValues();
    }

    /// <summary>
    /// Settings file that also holds the tool profiles of each person, in a Persons element
    /// (first format) and a PersonsNew element (format with the selected index).
    /// </summary>
    public abstract class PensConfigManager : BaseConfigManager, IPersonConfigManager
    {
        protected PensConfigManager(string fileName) : base(fileName) { }

        private XmlNode GetPersonNode(string listName, IPerson person)
        {
            XmlNode list = m_Document.DocumentElement.SelectSingleNode(listName)
                           ?? XmlHelper.AddChildNode(m_Document.DocumentElement, listName);
            XmlNode node = list.SelectSingleNode("Person[@Id='" + person.PersonID + "']");
            return node ?? XmlHelper.AddChildNode(list, "Person");
        }

        public IPersonProfile GetPersonProfile(IPerson person)
        {
            ProfilesSettingsHelper.ReadPersonProfiles(person, GetPersonNode("Persons", person));
            return person.Profile;
        }

        public IPersonProfile GetPersonProfileNew(IPerson person)
        {
            ProfilesSettingsHelper.ReadPersonProfilesNew(person, GetPersonNode("PersonsNew", person));
            return person.Profile;
        }

        public void ReplaceProfilesByDefault(string tableKey, AbstractProfiler oldProfiles, bool isMousePerson)
        {
            ProfilesSettingsHelper.ReplaceProfilesByDefault(tableKey, oldProfiles, isMousePerson);
        }

        public void SetPersonProfile(IPerson person)
        {
            ProfilesSettingsHelper.WrirePersonProfiles(person, GetPersonNode("Persons", person));
        }

        public void SetPersonProfileNew(IPerson person)
        {
            ProfilesSettingsHelper.WrirePersonProfilesNew(person, GetPersonNode("PersonsNew", person));
        }
    }

    /// <summary>
    /// Settings of the whiteboard program (EldeVel.xml). TempDirectory is this run's own folder
    /// under the system temp path, made on load; the program deletes it at exit.
    /// </summary>
    public sealed class EBConfigManager : PensConfigManager, IEBConfigManager
    {
        private static EBConfigManager m_Instance;
        private EBProperties m_Properties;

        private EBConfigManager() : base("EldeVel.xml") { }

        public static EBConfigManager Instance()
        {
            if (m_Instance == null)
            {
                m_Instance = new EBConfigManager();
                m_Instance.Reload();
            }
            return m_Instance;
        }

        public IEBProperties GetProperties()
        {
            return m_Properties;
        }

        public void SetProperties(IEBProperties properties)
        {
            m_Properties = (EBProperties)properties;
        }

        protected override void SetDefaultValues()
        {
            m_Properties = new EBProperties { m_frontColor = GlobalSettings.FrontColor, m_backColor = GlobalSettings.BackColor };
            m_Properties.SetDefaultConfiguration();
            m_Properties.TempDirectory = Path.Combine(Path.GetTempPath(), "EldeVel" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(m_Properties.TempDirectory);
        }

        protected override void SetValue(string name, string value)
        {
            if (name != "TempDirectory")
                m_Properties.HashTable[name] = value;
        }

        protected override IDictionary GetValues()
        {
            Hashtable values = new Hashtable();
            foreach (DictionaryEntry entry in m_Properties.HashTable)
                if (entry.Value is IConvertible && !"TempDirectory".Equals(entry.Key))
                    values.Add(entry.Key, entry.Value);
            return values;
        }
    }

    /// <summary>
    /// Settings of the drawing tool (DrawingTool.xml).
    /// </summary>
    public sealed class DTConfigManager : PensConfigManager
    {
        private static DTConfigManager m_Instance;
        private DTProperties m_Properties;

        private DTConfigManager() : base("DrawingTool.xml") { }

        public static DTConfigManager Instance()
        {
            if (m_Instance == null)
            {
                m_Instance = new DTConfigManager();
                m_Instance.Reload();
            }
            return m_Instance;
        }

        public DTProperties GetProperties() { return m_Properties; }
        public void SetProperties(DTProperties properties) { m_Properties = properties; }

        protected override void SetDefaultValues() { m_Properties.SetDefaultValues(); }
        protected override void SetValue(string name, string value) { m_Properties.SetValue(name, value); }

        protected override IDictionary GetValues()
        {
            DTProperties p = m_Properties;
            return new Hashtable {
                { "SameWidth", p.SameWidth }, { "ToolbarXPos", p.ToolbarXPos }, { "ShrinkState", p.ShrinkState },
                { "ToolbarYPos", p.ToolbarYPos }, { "FingerToolPaletteFullSize", p.FingerToolPaletteFullSize },
                { "WhiteBoadrToolPaletteXPos", p.WhiteBoadrToolPaletteXPos },
                { "WhiteBoadrToolPaletteYPos", p.WhiteBoadrToolPaletteYPos },
                { "DefaultHighlighterTransrency", p.DefaultHighlighterTransrency } };
        }
    }

    /// <summary>
    /// Settings shared by the tools (Tools.xml): paths of the programs they start, save folders,
    /// palette tab positions.
    /// </summary>
    public sealed class TTConfigManager : BaseConfigManager
    {
        private static TTConfigManager m_Instance;
        private TTProperties m_Properties;

        private TTConfigManager() : base("Tools.xml") { }

        public static TTConfigManager Instance()
        {
            if (m_Instance == null)
            {
                m_Instance = new TTConfigManager();
                m_Instance.Reload();
            }
            return m_Instance;
        }

        public TTProperties GetProperties() { return m_Properties; }
        public void SetProperties(TTProperties properties) { m_Properties = properties; }

        protected override void SetDefaultValues() { m_Properties.SetDefaultValues(); }
        protected override void SetValue(string name, string value) { m_Properties.SetValue(name, value); }

        protected override IDictionary GetValues()
        {
            TTProperties p = m_Properties;
            return new Hashtable {
                { "TIFFCompression", p.TIFFCompression }, { "PaletteTabPosition", p.PaletteTabPosition.ToString() },
                { "LeftTabPosition", p.LeftTabPosition }, { "RightTabPosition", p.RightTabPosition },
                { "JPEGCompression", p.JPEGCompression }, { "ImageFormat", p.ImageFormat },
                { "SystemScreenSaverStatus", p.SystemScreenSaverStatus }, { "SaveFolder", p.SaveFolder },
                { "DocCameraPath", p.DocCameraPath }, { "VotingSystemPath", p.VotingSystemPath },
                { "TeleconferencingSystemPath", p.TeleconferencingSystemPath }, { "Autosave", p.Autosave },
                { "ShowSaveVerificationDialog", p.ShowSaveVerificationDialog },
                { "CalibrateOnStartup", p.CalibrateOnStartup }, { "PowerPointDefaultFolder", p.PowerPointDefaultFolder },
                { "ConnectDeviceType", p.iConnectDeviceType } };
        }
    }

    /// <summary>
    /// Default tool palette kind (Default.xml).
    /// </summary>
    public sealed class DefaultConfigManager : BaseConfigManager
    {
        private static DefaultConfigManager m_Instance;
        private DefaultProperties m_Properties;

        private DefaultConfigManager() : base("Default.xml") { }

        public static DefaultConfigManager Instance()
        {
            if (m_Instance == null)
            {
                m_Instance = new DefaultConfigManager();
                m_Instance.Reload();
            }
            return m_Instance;
        }

        public DefaultProperties GetProperties() { return m_Properties; }

        protected override void SetDefaultValues() { m_Properties.SetDefaultValues(); }
        protected override void SetValue(string name, string value) { m_Properties.SetValue(name, value); }

        protected override IDictionary GetValues()
        {
            return new Hashtable { { "ToolPaletteGeneral", m_Properties.ToolPaletteGeneral }, { "ToolPaletteSmall", m_Properties.ToolPaletteSmall } };
        }
    }

    /// <summary>
    /// Settings the tools share that have no settings file of their own.
    /// </summary>
    public static class CommonSettings
    {
        public enum OnScreenKeyboard
        {
            Windows,
            Keyboard
        }

        /// <summary>
        /// Which on-screen keyboard the keyboard command starts; Windows' own unless set.
        /// </summary>
        public static OnScreenKeyboard ScreenKeyboard { get; set; }
    }
}
