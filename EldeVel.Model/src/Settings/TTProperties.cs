/*
 * Holds TT settings as public fields. SetDefaultValues assigns every field, with both folders set
 * under the user's Personal folder. SetValue updates one field from a name and string pair,
 * converting booleans, integers and doubles with Convert. Two keys are validated before use: the
 * palette tab position must be a defined enum name, and the device type must be 1 or 2; otherwise
 * the current value is kept. Unknown names are ignored.
 */
namespace EldeVel.Model.Settings
{
    /// <summary>
    /// Represents the settings with default values, required for the TT application
    /// </summary>
    public struct TTProperties
    {
        /// <summary>
        /// The numbers are fixed explicitly, so any stored integer form stays stable if the members
        /// are reordered.
        /// </summary>
        public enum PaletteTabPositions
        {
            BothSides = 0, 
            RightSide = 1, 
            LeftSide = 2 
        };

        public bool TIFFCompression;
        public PaletteTabPositions PaletteTabPosition;
        public double LeftTabPosition;
        public double RightTabPosition;
        public int JPEGCompression;
        public string ImageFormat;
        public string SystemScreenSaverStatus;
        public string SaveFolder;
        public string DocCameraPath;
        public string VotingSystemPath;
        public string TeleconferencingSystemPath;
        public bool Autosave;
        public bool ShowSaveVerificationDialog;
        public bool CalibrateOnStartup;
        public string PowerPointDefaultFolder;
        public int iConnectDeviceType;

        public void SetDefaultValues()
        {
            TIFFCompression = false;
            PaletteTabPosition = PaletteTabPositions.BothSides;
            // Both tab positions start at -1 rather than a real position.
            LeftTabPosition = -1;
            RightTabPosition = -1;
            JPEGCompression = 70;
            ImageFormat = "BMP";
            SystemScreenSaverStatus = "OK";
            // Path.Combine joins the folder name onto the user's Personal folder path.
            SaveFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Panaboard");
            DocCameraPath = string.Empty;
            VotingSystemPath = string.Empty;
            TeleconferencingSystemPath = string.Empty;
            Autosave = false;
            ShowSaveVerificationDialog = true;
            CalibrateOnStartup = true;
            PowerPointDefaultFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                                      "Panaboard");
            iConnectDeviceType = 1;
        }

        public void SetValue(string name, string value)
        {
            if (name.Equals("TIFFCompression"))
            {
                TIFFCompression = System.Convert.ToBoolean(value);
            }
            else if (name.Equals("PaletteTabPosition"))
            {
                // Enum.IsDefined with a string matches member names only, case-sensitively, so
                // "RightSide" is accepted while "rightside" or "1" is skipped and the previous
                // value remains.
                string enumName = value;
                if (System.Enum.IsDefined(typeof(PaletteTabPositions), enumName))
                {
                    PaletteTabPosition =
                        (PaletteTabPositions)
                        System.Enum.Parse(typeof(PaletteTabPositions), enumName);
                }
            }
            else if (name.Equals("LeftTabPosition"))
            {
                LeftTabPosition = System.Convert.ToDouble(value);
            }
            else if (name.Equals("RightTabPosition"))
            {
                RightTabPosition = System.Convert.ToDouble(value);
            }
            else if (name.Equals("JPEGCompression"))
            {
                JPEGCompression = System.Convert.ToInt32(value);
            }
            else if (name.Equals("ImageFormat"))
            {
                ImageFormat = value;
            }
            else if (name.Equals("SystemScreenSaverStatus"))
            {
                SystemScreenSaverStatus = value;
            }
            else if (name.Equals("SaveFolder"))
            {
                SaveFolder = value;
            }
            else if (name.Equals("DocCameraPath"))
            {
                DocCameraPath = value;
            }
            else if (name.Equals("VotingSystemPath"))
            {
                VotingSystemPath = value;
            }
            else if (name.Equals("TeleconferencingSystemPath"))
            {
                TeleconferencingSystemPath = value;
            }
            else if (name.Equals("Autosave"))
            {
                Autosave = System.Convert.ToBoolean(value);
            }
            else if (name.Equals("ShowSaveVerificationDialog"))
            {
                ShowSaveVerificationDialog = System.Convert.ToBoolean(value);
            }
            else if (name.Equals("CalibrateOnStartup"))
            {
                CalibrateOnStartup = System.Convert.ToBoolean(value);
            }
            else if (name.Equals("PowerPointDefaultFolder"))
            {
                PowerPointDefaultFolder = value;
            }
            else if (name.Equals("ConnectDeviceType"))
            {
                // Read from the key "ConnectDeviceType"; non-numeric text still throws from
                // ToInt32, while numbers other than 1 or 2 are silently dropped.
                int tempConnectDeviceType = System.Convert.ToInt32(value);
                if ((1 == tempConnectDeviceType) || (2 == tempConnectDeviceType))
                {
                    iConnectDeviceType = tempConnectDeviceType;
                }
            }
        }
    }
}
