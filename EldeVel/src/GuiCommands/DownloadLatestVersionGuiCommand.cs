/*
 * Opens a software download page with the system's default handler, choosing the page from the
 * connected device type and the current culture's language. For device type DEVICE_WB it only
 * tells Japanese apart from all other languages. Otherwise Chinese is split by sub-language,
 * Japanese has its own page, and every other language gets the default page. Any failure,
 * including one from starting the process, is passed to the exception service and does not
 * propagate.
 */
using System;
using System.Globalization;
using CommonConfiguration;
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using System.Windows.Forms;
using System.Diagnostics;

namespace EldeVel.GuiCommands
{
    internal sealed class DownloadLatestVersionGuiCommand : AbstractGuiCommand
    {
        public DownloadLatestVersionGuiCommand(IPerson pPerson)
            : base(pPerson, GuiCommandType.HelpUpdateCheck, Locale.HelpDownload)
        {
        }

        public override void Execute()
        {
            try
            {
                bool lDevice = false;
                // The device type is read from the TT configuration manager, not the EB one that
                // the other commands use.
                if (TTConfigManager.Instance().GetProperties().iConnectDeviceType == (int)EldeVel.Utility.DeviceType.DEVICE_WB)
                    lDevice = true;

                if (lDevice)
                {
                    // PRIMARYLANGID keeps only the language part of the culture's LCID, so every
                    // regional variant of Japanese takes the same branch.
                    int priLang = Locale.PRIMARYLANGID(CultureInfo.CurrentCulture.LCID);
                    if (priLang == ((ushort)Locale.Languages.Japanese))
                    {
                        Process.Start("http://jp.vendor.example/prodisplays/download/software/dkb.html");
                    }
                    else
                    {
                            Process.Start("http://global.vendor.example/prodisplays/download/software/dkb.html");
                    }
                }
                else
                {
                    int priLang = Locale.PRIMARYLANGID(CultureInfo.CurrentCulture.LCID);
                    switch (priLang)
                    {
                        case (ushort)Locale.Languages.Chinese:
                            {
                                // SUBLANGID separates Simplified Chinese from the other Chinese
                                // variants, which get the default page.
                                if (Locale.SUBLANGID(CultureInfo.CurrentCulture.LCID) == (ushort)Locale.SubLanguages.SCHinese)
                                    Process.Start("http://www.vendor.example/products/en/eboard/elite/download_sch.html");
                                else
                                    Process.Start("http://www.vendor.example/products/en/eboard/elite/download.html");
                                break;
                            }
                        case (ushort)Locale.Languages.Japanese:
                            {
                                Process.Start("http://jp.vendor.example/doc/eboard/elite/download.html");
                                break;
                            }
                        default:
                            Process.Start("http://www.vendor.example/products/en/eboard/elite/download.html");
                            break;
                    }
                }             
            }
            catch (System.Exception ex) // generic
            {
                ExceptionService.Instance.HandleException("Message", ex);
            }
        }
    }
}
