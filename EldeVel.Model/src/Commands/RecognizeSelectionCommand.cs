/*
 * Concrete recognition command with no extra prologue or epilogue work; all of its behaviour comes
 * from BaseRecognizeSelectionCommand. The constructor passes pArg on as the locale identifier, so
 * pArg must be a boxed int. Any other type throws InvalidCastException when unboxed, and null
 * throws NullReferenceException.
 */
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;
using EldeVel.Model.Interface;
using EldeVel.Model.Recognition;
using EldeVel.Model.Property;
using EldeVel.InteractionControls;
using System.Windows.Input;
using System.Windows.Interop;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.UndoRedo;
using EldeVel.Utility;
using Win32Interop;
using Cursor = System.Windows.Input.Cursor;
using Point = System.Drawing.Point;
using RichTextBox = System.Windows.Forms.RichTextBox;
using Utility = EldeVel.Model.Utility;
using EldeVel.Utility.LayoutManager;
using EldeVel.Configuration;

namespace EldeVel.Model.Commands
{
    sealed class RecognizeSelectionCommand
        : BaseRecognizeSelectionCommand
    {
        #region Constructor
        public RecognizeSelectionCommand(
            Selection pSelection, Page pParent, 
            object pArg, IPerson Person)
            : base(CommandName.RecognizeSelection, pParent, 
            pSelection, Person, (int)pArg)
        {
        }
        #endregion

        #region Internal Functions
        /// <summary>
        /// Nothing to do before or after recognition.
        /// </summary>
        protected override void ExecuteEpilogue()
        {
        }
        protected override void ExecutePrologue()
        {
        }
        #endregion
    }
}
