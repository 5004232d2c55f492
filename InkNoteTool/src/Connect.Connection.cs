using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using InkNote.Utility;

namespace InkNoteTool
{
    public partial class Connect
    {
        /// <summary>
        /// Called by the host when it loads the add-in: picks the host's object, registers the
        /// message that wakes the drawing tool, and builds the add-in's toolbar from the saved
        /// settings.
        /// </summary>
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            theApp = application;
            addInInstance = (COMAddIn)addInInst;
            EldeVel.Model.SingletonRepository.ServiceManager.Initialize(new ServicesFactory());
            ToolLocalizationCS.Locale.GetInstance().SetLocalization(CultureInfo.CurrentUICulture);
            m_iRegisterMsgID = InkAwareInterop.RegisterInkAwareMessage();

            if (application is Excel.Application excel)
            {
                officeApp = new ExcelObj(application) { Version = MajorVersion(excel.Version) };
                strAppPre = HostApplicationType.eExcel.ToString();
            }
            else if (application is Word.Application word)
            {
                officeApp = new WordObj(application) { Version = MajorVersion(word.Version) };
                strAppPre = HostApplicationType.eWord.ToString();
            }
            else if (application is PowerPoint.Application ppt)
            {
                officeApp = new PowerPointObj(application) { Version = MajorVersion(ppt.Version) };
                strAppPre = HostApplicationType.ePowerpoint.ToString();
                ppt.SlideShowBegin += Application_SlideShowBegin;
                ppt.SlideShowNextSlide += Application_SlideShowNext;
                ppt.SlideShowEnd += Application_SlideShowEnd;
            }

            AppCommandBar = CreateCommandBar(ToolLocalizationCS.Locale.InkAwareToolbarCaption);
            InsertAsImageButton = CreateCommandBarButton(ToolLocalizationCS.Locale.InkAwareToolbarInsertAsImage, 0, ToolLocalizationCS.Locale.InkAwareTooltipInsertAsImage);
            InsertAsImageButton.Click += InsertAsImageButton_Click;
            InsertAsTextButton = CreateCommandBarButton(ToolLocalizationCS.Locale.InkAwareToolbarInsertAsText, 0, ToolLocalizationCS.Locale.InkAwareTooltipInsertAsText);
            InsertAsTextButton.Click += InsertAsTextButton_Click;
            SettingButton = CreateCommandBarButton(ToolLocalizationCS.Locale.InkAwareToolbarSetting, 0, ToolLocalizationCS.Locale.InkAwareTooltipSetting);
            SettingButton.Click += SettingButton_Click;
            SetToolbarPosition();
        }

        /// <summary>"14.0" gives 14.</summary>
        private static int MajorVersion(string version)
        {
            return int.Parse(version.Split('.')[0], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Turns an image into the picture object that a toolbar button shows.</summary>
    internal sealed class MatarotHost : AxHost
    {
        private MatarotHost() : base(null)
        {
        }

        public static object ImageToIPicture(Image image)
        {
            return GetIPictureDispFromPicture(image);
        }
    }
}
