/*
 * Loads the list of fonts the editor supports into the global settings at startup. A failure is
 * reported and logged instead of being passed to the caller.
 */
using System;
using System.Windows.Forms;
using EldeVel.Model.Dialogs;
using EldeVel.Utility;

using EldeVel.Configuration;
namespace EldeVel
{
    public class Initializer
    {
       

        public static void Init()
        {
            try
            {
                GlobalSettings.SupportedFonts = Editor.EnumerateSupportedFonts();
            }
            catch (Exception e)
            {
                // After this, Init returns normally and SupportedFonts keeps whatever value it had
                // before.
                ExceptionHandler.Instance.HandleException("TODO: change message here", e);
                EldevelLog.WriteException(e.ToString(), "");
            }



        }
    }
}
