/*
 * Fills an IGuiCommandManager with EldeVel's GUI commands and their icons when Initialize is
 * called, doing nothing for a person whose IsPenPerson is true. The main and full-screen forms
 * given to the constructor, and a Presenter fetched from ServiceManager, are passed into the
 * command constructors. Each Register goes through the stored manager, and a GetCommand by type
 * right after it is how a command receives its small and large icons, so m_Manager has to be set
 * before either helper runs. Some types, such as Line, DrawVariantShape and Selection, are only
 * fetched from the manager here for icons or radio grouping. Several RadioCommandParent objects
 * collect the radio-style commands, and ChangeIcons runs last to set icons on a further batch of
 * commands.
 */
using System.Windows.Forms;
using EldeVel.Controller;
using EldeVel.GuiCommands;
using EldeVel.GuiCommands.FileOperationsCommands;
using EldeVel.GuiCommands.FormatCommands;
using EldeVel.GuiCommands.MediaCommands;
using EldeVel.GuiCommands.NavigatorCommands;
using EldeVel.GuiCommands.PageOperationCommads;
using EldeVel.GuiCommands.ToolBarsCommands;
using EldeVel.GuiCommands.ZoomCommands;
using EldeVel.Model.Interface;
using EldeVel.Model.interfaces;
using EldeVel.Utility;
using EldeVel.Model;
using EldeVel.Properties;
using System.IO;
using System.Windows;
using EldeVel.Localization;
using RadioCommandParent = EldeVel.Controller.CommonGuiCommands.Base.RadioCommandParent;
using AbstractGuiRadioCommand = EldeVel.Controller.CommonGuiCommands.Base.AbstractGuiRadioCommand;
using ServiceManager = EldeVel.Model.SingletonRepository.ServiceManager;
using EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands;
using EldeVel.EldeVelGuiCommands;
using EldeVel.EldeVelGuiCommands.ExportCommands;
using EldeVel.EldeVelGuiCommands.CustomizingCommands;
using EldeVel.EldeVelGuiCommands.CustomizingCommands.PensCustomizingCommands;
using EldeVel.EldeVelGuiCommands.DualSinglePageModesCommands;
using Resources = EldeVel.Properties.Resources;

namespace EldeVel.EldeVelGuiCommands
{
    /// <summary>
    /// Registers all gui commands for EldeVel.
    /// </summary>
    public class EldeVelGuiCommands : IGuiCommandsInitializer
    {
        /// <summary>
        /// Assigned only in Initialize and read by Register, GetCommand and ChangeIcons; it stays
        /// null until then, so calling any of them earlier throws NullReferenceException.
        /// </summary>
        private IGuiCommandManager m_Manager;
        /// <summary>
        /// Main window, stored by the constructor and only read afterwards; most form-aware
        /// commands below receive it.
        /// </summary>
        private MainForm m_MainForm;
        /// <summary>
        /// Full-screen window, handed to commands such as FullScreenGuiCommand and the three
        /// full-screen toolbar commands, which take it instead of the main form.
        /// </summary>
        private FullScreenForm m_fscrForm;

        /// <summary>
        /// Only stores the two forms; no command exists until Initialize is called with a manager.
        /// </summary>
        public EldeVelGuiCommands(MainForm mainform, FullScreenForm fscrForm)
        {
            m_MainForm = mainform;
            m_fscrForm = fscrForm;
        }

        #region helper methods

        /// <summary>
        /// Forwards to the stored manager so that Initialize can stay a flat list of Register
        /// calls.
        /// </summary>
        private void Register(IGuiCommand command)
        {
            m_Manager.Register(command);
        }

        /// <summary>
        /// Looks a command up by its GuiCommandType in the stored manager, so it returns whatever
        /// the manager holds under that type at the moment of the call, not necessarily the object
        /// most recently passed to Register.
        /// </summary>
        private IGuiCommand GetCommand(GuiCommandType type)
        {
            return m_Manager.GetCommand(type);
        }

        #endregion

        #region IGuiCommandsInitializer Members

        /// <summary>
        /// Builds the command set on the given manager in one pass. Order matters in two ways:
        /// m_Manager must be assigned before the first Register, and every InitIcons call or radio
        /// grouping reads a command back out of the manager by type, seeing only what is registered
        /// under that type at that point.
        /// </summary>
        public void Initialize(IGuiCommandManager mng)
        {
            // A pen person gets none of these commands, and because the return comes before the
            // assignment below, m_Manager stays null for this object.
            if (mng.Person.IsPenPerson) return;
           

            // Register, GetCommand and ChangeIcons all read this field, so it must be set before
            // the first Register call below.
            m_Manager = mng; //Strongly needed for Register(IGuiCommand)
            // The same person object is passed to every command constructed below.
            IPerson person = mng.Person;
            // The controller from ServiceManager is cast to Presenter; if it is some other
            // IController type, the cast throws InvalidCastException before any command has been
            // registered.
            Presenter presenter = (Presenter) ServiceManager.GetController();
           

            //FileOpenGui command
            Register(new FileOpenGuiCommand(person, presenter, m_MainForm,m_fscrForm ));

            //FileNew command
            Register(new FileNewGuiCommand(person));
            // Icon pairs are passed as the resource named _sm first and the one named _big second,
            // and the rest of the method keeps that order.
            GetCommand(GuiCommandType.FileNew).InitIcons(Resources.newDoc_sm, Resources.new_big);
            // FileOpen was registered two statements earlier, so its icons can be set here after
            // FileNew's; the lookup only needs the command to be in the manager.
            GetCommand(GuiCommandType.FileOpen).InitIcons(Resources.openFile_sm, Resources.open_big);

            //FileSaveGui command
            Register(new FileSaveGuiCommand(person, presenter, m_MainForm,m_fscrForm));
            // Save and Save As below share the same save_sm and save_big pair.
            GetCommand(GuiCommandType.FileSave).InitIcons(Resources.save_sm, Resources.save_big); 

            //FileSaveAs command
            Register(new FileSaveAsGuiCommand(person));
            // Looked up by its own type, so this sets icons on the Save As command even though the
            // images are identical to Save's.
            GetCommand(GuiCommandType.FileSaveAs).InitIcons(Resources.save_sm, Resources.save_big); 

            //ExportToPicture command
            Register(new ExportToPictureGuiCommand(person, presenter));

            //ExportHTML command
            Register(new ExportToHTMLGuiCommand(person, presenter));

            //Export PDF command
            Register(new ExportToPDFGuiCommand(person, presenter));

            //PrintPreview command
            Register(new PrintPreviewGuiCommand(person, presenter));

            //File Information command
            Register(new FileInformationGuiCommand(person,presenter));

            //ExportImage settings command
            Register(new ExportImageSettingsGuiCommand(person,presenter));

            //Recovery settings command
            Register(new RecoverySettingsGuiCommand(person, presenter, m_MainForm));

            //FileExit command
            Register(new FileExitGuiCommand(person, m_MainForm, presenter));

            //Paste command
            Register(new PasteGuiCommand(person, presenter,m_MainForm,m_fscrForm));
            // Paste gets its icons straight after registration, the same register-then-look-up
            // pattern used for the other edit commands.
            GetCommand(GuiCommandType.Paste).InitIcons(Resources.paste_sm, Resources.paste_big); 


            //Cut command
            Register(new CutGuiCommand(person, presenter));
            // Cut, Copy and Delete each follow the same two-step pattern directly after their
            // Register calls.
            GetCommand(GuiCommandType.Cut).InitIcons(Resources.cut_sm, Resources.cut_big); 

            //Copy command
            Register(new CopyGuiCommand(person, presenter));
            // Copy's large icon comes from the resource named copy rather than a _big one.
            GetCommand(GuiCommandType.Copy).InitIcons(Resources.copy_sm, Resources.copy); 

            //Delete command
            Register(new DeleteGuiCommand(person, presenter, m_MainForm));
            // Delete takes the main form in its constructor, unlike Cut and Copy.
            GetCommand(GuiCommandType.Delete).InitIcons(Resources.delete_sm, Resources.delete_big); 

            //SelectAll command
            Register(new SelectAllGuiCommand(person, presenter));

            //Edit Text command
            Register(new EditTextGuiCommand(person, presenter));

            //Display All Shade commands
            Register(new DisplayAllShadeGuiCommand(person, presenter));
            // UnlockAll is registered right after DisplayAllShade and gets no icons in this
            // method.
            Register(new UnlockAllGuiCommand(person, presenter));

            //Insert Picture File command
            Register(new InsertPictureFileGuiCommand(person, presenter, m_MainForm));

            //Insert Media File command
            Register(new InsertMediaFileGuiCommand(person, presenter, m_MainForm));

            //GoToNextPage command
            Register(new GoToNextPageGuiCommand(person, presenter, m_MainForm,m_fscrForm));
            // The arrows are swapped by locale direction: with IsRightToLeft true, GoToNextPage
            // gets prevpage_sm/prevpage_big, otherwise nextpage_sm/nextpage_big. The if and else
            // each guard only the single following statement.
            if (Locale.IsRightToLeft)
            GetCommand(GuiCommandType.GoToNextPage).InitIcons(Resources.prevpage_sm, Resources.prevpage_big);
            else
                GetCommand(GuiCommandType.GoToNextPage).InitIcons(Resources.nextpage_sm, Resources.nextpage_big); 

            //GoToPreviousPage
            Register(new GoToPreviousPageGuiCommand(person, presenter, m_MainForm,m_fscrForm));
            // Mirror of the block above. In both branches, GoToPreviousPage and GoToNextPage end
            // up with opposite arrow pairs.
            if (Locale.IsRightToLeft)
                GetCommand(GuiCommandType.GoToPreviousPage).InitIcons(Resources.nextpage_sm, Resources.nextpage_big);
            else 
            GetCommand(GuiCommandType.GoToPreviousPage).InitIcons(Resources.prevpage_sm, Resources.prevpage_big); 

            //AddNewPage
            Register(new AddNewPageGuiCommand(person, m_MainForm));
            // Of the page commands registered here, AddNewPage is the only one given icons.
            GetCommand(GuiCommandType.AddNewPage).InitIcons(Resources.addpage_sm, Resources.addpage_big); 

            //AddPageCopy
            Register(new AddPageCopyGuiCommand(person, m_MainForm));

            //Clear Current Page
            Register(new ClearCurrentPageGuiCommand(person, presenter, m_MainForm,m_fscrForm));

            //Delete Current Page
            Register(new DeleteCurrentPageGuiCommand(person, presenter, m_MainForm));

            //Delete Current Page Background
            Register(new DeletePageBackGroundGuiCommand(person, presenter));

            //Activation of Page Sorter
            Register(new PageSorterActivatedGuiCommand(person, m_MainForm));

            //Activation of Gallery 
            Register(new GalleryActivatedGuiCommand(person, m_MainForm));

            //Activation of Attachment
            Register(new AttachmentsActivatedGuiCommand(person, m_MainForm));

            //ToolbarsRadios Command
            RadioCommandParent toolBarsRadios = new RadioCommandParent();
            // Fills the toolbar radio parent by looking up FileEditToolBar, PageToolbar and
            // ToolToolBar in the manager at this point. Each result is cast to
            // AbstractGuiRadioCommand, and a non-null command of another class makes the cast
            // throw InvalidCastException.
            toolBarsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.FileEditToolBar));
            // ZoomToolBar, registered below, is not added to this group.
            toolBarsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.PageToolbar));
            // toolBarsRadios is a local that is never stored, so after Initialize it is reachable
            // only through whatever AddCommand links it to.
            toolBarsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.ToolToolBar));

            //FileEditToolbar Command
            Register(new FileEditToolBarGuiCommand(person, m_MainForm, true));

            //PageToolbar Command
            Register(new PageToolbarGuiCommand(person, m_MainForm, true));

            //ToolToolBar Command
            Register(new ToolToolBarGuiCommand(person, m_MainForm, true));

            //ZoomToolBar Command
            Register(new ZoomToolBarGuiCommand(person, m_MainForm, true));


            //Z300 Command
            Register(new Zoom300GuiCommand(person, presenter));

            //Z200 Command
            Register(new Zoom200GuiCommand(person, presenter));

            //Z150 Command
            Register(new Zoom150GuiCommand(person, presenter));

            //Z125 Command
            Register(new Zoom125GuiCoomand(person, presenter));

            //Z100 Command
            Register(new Zoom100GuiCommand(person, presenter));

            //Z75 Command
            Register(new Zoom75GuiCommand(person, presenter));

            //Z50 Command
            Register(new Zoom50GuiCommand(person, presenter));

            //ZoomEntirePage Command
            Register(new EntirePageGuiCommand(person, presenter));

            //ZoomFitWidth Command
            Register(new FitWidthGuiCommand(person, presenter));

            //z300-z50;ZoomEntirePage,ZoomFitWidth radios Command
            RadioCommandParent zradio = new RadioCommandParent();
            // The zoom radio group gets the seven fixed levels in ascending order, 50 through 300,
            // followed by FitToPage and FitToWidth.
            zradio.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Zoom50));
            zradio.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Zoom75));
            zradio.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Zoom100));
            zradio.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Zoom125));
            zradio.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Zoom150));
            zradio.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Zoom200));
            zradio.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Zoom300));
            // The entire-page and fit-width commands are registered as EntirePageGuiCommand and
            // FitWidthGuiCommand, and are looked up here under the FitToPage and FitToWidth types.
            zradio.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.FitToPage));
            zradio.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.FitToWidth));

            //SinglePageMode
            Register(new SinglePageModeGuiCommand(person,m_MainForm));
            //DualPageMode
            Register(new DualPageModeGuiCommand(person, m_MainForm));

            //Full screen Command
            Register(new FullScreenGuiCommand(person,m_MainForm,m_fscrForm,presenter));
            // Full screen's large icon is the resource named fullscreen_big, while the small one
            // is fullscr_sm.
            GetCommand(GuiCommandType.FullScreen).InitIcons(Resources.fullscr_sm, Resources.fullscreen_big); 

            //PinPage Command
            Register(new PinPageGuiCommand(person, m_MainForm));

            //Icons Settings Command
            Register(new IconsSettingsGuiCommand(person, presenter, m_MainForm));

            //FormatProperties command
            Register(new FormatPropertiesGuiCommand(person, presenter, m_MainForm,m_fscrForm));

            //Group Shape/Text
            Register(new EldeVel.Controller.CommonGuiCommands.commands.CommonCommands.FormatCommands.FormatGroupGuiCommand(person, presenter));

            //Ungroup Shape/Text
            Register(new FormatUngroupGuiCommand(person, presenter));

            //Flip Horizontal
            Register(new FormatFlipHorizontalGuiCommand(person, presenter));

            //Flip Vertical
            Register(new FormatFlipVerticalGuiCommand(person, presenter));

            //Order To Front
            Register(new FormatOrderToFrontGuiCommand(person, presenter));

            //Order To Back
            Register(new FormatOrderToBackGuiCommand(person, presenter));

            //Order Step To Front
            Register(new FormatOrderStepToFrontGuiCommand(person, presenter));

            //Order Step To Back
            Register(new FormatOrderStepToBackGuiCommand(person, presenter));

            //Fix Unlock
            Register(new FormatFixUnlockGuiCommand(person, presenter));

            //Fix lock In place
            Register(new FormatFixLockInPlaceGuiCommand(person, presenter));

            //Fix Allow Move
            Register(new FormatFixAllowMoveGuiCommand(person, presenter));

            //Fix Allow Move And Rotate
            Register(new FormatFixAllowMoveAndRotateGuiCommand(person, presenter));


            //Shade off
            Register(new FormatShadeOffGuiCommand(person, presenter));

            //Shade on shaded
            Register(new FormatShadeOnShadedGuiCommand(person, presenter));

            //Shade on unshade
            Register(new FormatShadeOnUnshadedGuiCommand(person, presenter));

            //Select Shade Color GuiCommand
            Register( new SelectShadeColorGuiCommand(person, presenter, m_MainForm,m_fscrForm));

            //Set Shade Color As Background GuiCommand
            Register(new SetShadeColorAsBackgroundGuiCommand(person, presenter));

            //Properties Link Command
            Register(new FormatLinkGuiCommand(person, presenter, m_MainForm,m_fscrForm));

            //Zoom In Command
            Register(new ZoomInGuiCommand(person));
            // ZoomIn and ZoomOut get icons here and are grouped later with the drawing tools in
            // toolsRadios, not with the zoom-level radios above.
            GetCommand(GuiCommandType.ZoomIn).InitIcons(Resources.zoomIn_sm, Resources.zoomIn_big); 

            //Zoom out Command
            Register(new ZoomOutGuiCommand(person));
            // Same pattern as ZoomIn, using the zoomOut_sm and zoomOut_big pair.
            GetCommand(GuiCommandType.ZoomOut).InitIcons(Resources.zoomOut_sm, Resources.zoomOut_big); 

            //Cloner for Shape/Text
            Register(new ClonerGuiCommand(person));
            // Cloner is also added to toolsRadios below.
            GetCommand(GuiCommandType.Cloner).InitIcons(Resources.clone_sm, Resources.clone_big); 


            //Line command
            GetCommand(GuiCommandType.Line).InitIcons(Resources.line_sm, Resources.line_big); 
           
            //Text command
            Register(new TextGuiCommand(person));
            // Line, just above, is only fetched for icons, while Text is registered first and then
            // given its icons.
            GetCommand(GuiCommandType.Text).InitIcons(Resources.text_sm, Resources.text_big); 
            //Shape command
            GetCommand(GuiCommandType.DrawVariantShape).InitIcons(Resources.shapes_sm, Resources.shapes_big); 


            // ShapeRecognition, like Line and DrawVariantShape, is only fetched from the manager
            // here to set its icons.
            GetCommand(GuiCommandType.ShapeRecognition).InitIcons(Resources.recog_shape_16, Resources.recog_shape_24); 



            //PenBlack customizing Command
            Register(new PenBlackCustomizeGuiCommand(person, m_MainForm ,m_fscrForm , presenter));

            //PenBlue customizing Command
            Register(new PenBlueCustomizeGuiCommand(person, m_MainForm, m_fscrForm, presenter));

            //PenGreen customizing Command
            Register(new PenGreenCustomizeGuiCommand(person, m_MainForm, m_fscrForm, presenter));

            //PenRed customizing Command
            Register(new PenRedCustomizeGuiCommand(person, m_MainForm, m_fscrForm, presenter));

            //FancyPen customizing Command
            Register(new FancyPenCustomizeGuiCommand(person, m_MainForm, m_fscrForm, presenter));

            //Highlighter customizing Command
            Register(new HighlighterCustomizeGuiCommand(person, m_MainForm, m_fscrForm, presenter));

            //Line customizing Command
            Register(new LineCustomizeGuiCommand(person, m_MainForm, m_fscrForm, presenter));

            //Shape customizing Command
            Register(new ShapeCustomizeGuiCommand(person, m_MainForm, m_fscrForm, presenter));

            //Text customizing Command
            Register(new TextCustomizeGuiCommand(person, m_MainForm, m_fscrForm, presenter));

            //Command Parents for all Radios


            RadioCommandParent toolsRadios = new RadioCommandParent();
            // The tools radio group is filled after all customize commands have been registered.
            // It contains Selection, ZoomIn, ZoomOut, Cloner, the four coloured pens, FancyPen,
            // Highlighter, Line, Eraser, Text and DrawVariantShape, in the order of these
            // AddCommand calls.
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Selection));
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.ZoomIn));
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.ZoomOut));
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Cloner));
            // The four coloured pens are added here, but their icons are set later in ChangeIcons.
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.PenBlack));
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.PenRed));
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.PenBlue));
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.PenGreen));
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.FancyPen));
            // FancyPen is the one pen whose icons are set inside Initialize rather than in
            // ChangeIcons.
            GetCommand(GuiCommandType.FancyPen).InitIcons(Resources.pen_fancy_16, Resources.pen_fancy_24);
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Highlighter));
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Line));
            // Eraser is grouped here and gets its icons at the end, in ChangeIcons.
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Eraser));
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.Text));
            // toolsRadios, like the other radio parents, is a local that is not kept after
            // Initialize returns.
            toolsRadios.AddCommand((AbstractGuiRadioCommand)GetCommand(GuiCommandType.DrawVariantShape));

            //Show Helptopics command 
            Register(new ShowHelptopicsGuiCommand(person));

            //Download the latest version command 
            Register(new DownloadLatestVersionGuiCommand(person));

            //AboutBook command
            Register(new AboutBookGuiCommand(person, presenter));

            //MediaPlay command
            Register(new MediaPlayGuiCommand(person, presenter));

            //MediaPause command
            Register(new MediaPauseGuiCommand(person, presenter));

            //MediaStop command
            Register(new MediaStopGuiCommand(person, presenter));

            //MediaBW command
            Register(new MediaBWGuiCommand(person, presenter));

            //MediaFWD command
            Register(new MediaFWDGuiCommand(person, presenter));

            //MediaLoop command
            Register(new MediaLoopGuiCommand(person, presenter));

            //PageProperties command
            Register(new PagePropertiesGuiCommand(person, presenter, m_MainForm,m_fscrForm));            

            //Page OrderToBack command
            Register(new FormatOrderToBackGuiCommand(person, presenter));

            //Page OrderToFront command
            Register(new FormatOrderToFrontGuiCommand(person, presenter));

            //Page OrderStepToBack command
            Register(new FormatOrderStepToBackGuiCommand(person, presenter));

            //Page OrderStepToFront command
            Register(new FormatOrderStepToFrontGuiCommand(person, presenter));

            //Fullscreen FileToolbar command
            Register(new FullscreenFileToolbarGuiCommand(person, m_fscrForm));

            //Fullscreen Tools command
            Register(new FullscreenToolsToolbarGuiCommand(person, m_fscrForm));

            //Fullscreen View command
            Register(new FullscreenViewToolbarGuiCommand(person, m_fscrForm));

            //Camera command
            GetCommand(GuiCommandType.DocCamera).InitIcons(Resources.DocCamera_sm, Resources.DocCamera_big); 



            // Sets icons on a further batch of commands as the final step. It reads m_Manager,
            // which was assigned at the start of this method.
            ChangeIcons();
        } //end of 'Initialize' method

        /// <summary>
        /// Change icons
        /// </summary>
        private void ChangeIcons()
        {
            // Every line here fetches a command by type from the manager and gives it a small and
            // a large icon, in the same order as in Initialize.
            GetCommand(GuiCommandType.Eraser).InitIcons(Resources.eraser_sm, Resources.eraser_big); 
            // Selection pairs arrow_sm with selection_big, so its two icons come from differently
            // named resources.
            GetCommand(GuiCommandType.Selection).InitIcons(Resources.arrow_sm, Resources.selection_big); 
            GetCommand(GuiCommandType.PenBlue).InitIcons(Resources.penblue_sm, Resources.penblue_big);
            GetCommand(GuiCommandType.PenRed).InitIcons(Resources.penred_sm, Resources.penred_big);
            // PenBlack, PenBlue, PenRed and PenGreen all get their icons in this method;
            // PenGreen's are set further down.
            GetCommand(GuiCommandType.PenBlack).InitIcons(Resources.penbl_sm, Resources.penbl_big);

            // CaptureScreen, Magnifier, ScreenShade, Spotlight and ScreenKeyboard get their icons
            // here; none of them is registered or grouped in Initialize.
            GetCommand(GuiCommandType.CaptureScreen).InitIcons(Resources.capture_sm, Resources.capturescreen_big);
            // The large resource name here, magnigier_big, is spelled differently from the small
            // one and is used exactly as it stands.
            GetCommand(GuiCommandType.Magnifier).InitIcons(Resources.magnifier_sm, Resources.magnigier_big);
            GetCommand(GuiCommandType.ScreenShade).InitIcons(Resources.shade_sm, Resources.shade_big);
            GetCommand(GuiCommandType.Spotlight).InitIcons(Resources.spotlight_sm, Resources.spotlight_big);
            GetCommand(GuiCommandType.ScreenKeyboard).InitIcons(Resources.keyb_sm, Resources.keyb_big);

            // TP_Undo and TP_Redo get their icons here alongside the screen tools.
            GetCommand(GuiCommandType.TP_Undo).InitIcons(Resources.undo_sm, Resources.undo_big);
            GetCommand(GuiCommandType.TP_Redo).InitIcons(Resources.redo_sm, Resources.redo_big);
            // PenGreen's icons are set here, apart from the other pens.
            GetCommand(GuiCommandType.PenGreen).InitIcons(Resources.pengreen_sm, Resources.pengreen_big);

            // Highlighter's large icon uses the resource name highliter_big as it stands; this is
            // the last icon set during Initialize.
            GetCommand(GuiCommandType.Highlighter).InitIcons(Resources.highlighter_sm, Resources.highliter_big);
        }

        #endregion
    }
}
