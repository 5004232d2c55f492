/*
 * Radio-style command that, on Execute, marks itself checked and tells the main form's navigator
 * to show the gallery; the form is the only state it holds.
 */
using EldeVel.Controller.CommonGuiCommands.Base;
using EldeVel.Localization;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.GuiCommands.NavigatorCommands
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class GalleryActivatedGuiCommand : AbstractGuiRadioCommand
    {
        private readonly MainForm m_MainForm;

        public GalleryActivatedGuiCommand(IPerson pPerson, MainForm pForm)
            : base(pPerson, GuiCommandType.GlleryActivate, Locale.Gallery)
        {
            m_MainForm = pForm;
        }

        #region Overrides of AbstractGuiCommand

        public override void Execute()
        {
            Checked = true;
            m_MainForm.Navigator.ShowGallery();
        }

        #endregion

    }

}
