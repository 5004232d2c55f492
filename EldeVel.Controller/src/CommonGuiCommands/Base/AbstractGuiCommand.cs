/*
 * Holds the state that every toolbar command shares: the caption, the enabled and visible flags,
 * the shortcut, the owning person, and four icon images whose greyed copies are made on demand. A
 * subclass passes its command type and caption to the constructor, calls one of the InitIcons or
 * InitBitmaps overloads to set its images, and overrides Execute to do the work. Only changes to
 * Enabled and Visible raise Changed, through OnChanged, so toolbar controls that listen can
 * redraw. Caption, shortcut and icon changes raise nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EldeVel.Model.Commands;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Controller.CommonGuiCommands.Base
{
    /// <summary>
    /// It is the base abstract class for the Gui commands.
    /// </summary>
    /// <remarks>It implements <see cref="IGuiCommand"/> interface.</remarks>
    public abstract partial class AbstractGuiCommand : IGuiCommand
    {
        #region Fields

        #region Private:
        /// <summary>
        /// Backing value for ToolTipText. The caption given to the constructor also serves as the
        /// tool tip.
        /// </summary>
        private string m_Caption;
        private bool m_Enabled;
        /// <summary>
        /// The kid images are a separate pair, set only by the four-argument InitIcons. Each grey
        /// field starts null and is filled the first time its grey property is read.
        /// </summary>
        private Image m_IconKidBig;
        private Image m_IconKidBigGrey;
        private Image m_IconKidSmall;
        private Image m_IconKidSmallGrey;
        private Image m_IconBig;
        private Image m_IconBigGrey;
        private Image m_IconSmall;
        private Image m_IconSmallGrey;
        /// <summary>
        /// Type and person are set once in the constructor and cannot change afterwards.
        /// </summary>
        private readonly GuiCommandType m_Type;
        private Shortcut m_Shortcut;
        private bool m_Visible;
        private readonly IPerson m_Person;

        #endregion /Private/

        #region Events:

        /// <summary>
        /// Occurs when command's properties change.
        /// </summary>
        public event EventHandler Changed;

        #endregion /Events/

        #endregion /Fields/

        #region CTOR:

        /// <summary>
        /// Initializes the <see cref="AbstractGuiCommand"/> object instance.
        /// </summary>
        /// <param name="pPerson">The <see cref="IPerson"/> object instance.</param>
        /// <param name="pType">The <see cref="GuiCommandType"/> enumeration value specifies the command type.</param>
        /// <param name="pCaption">The command caption.</param>
        protected AbstractGuiCommand(IPerson pPerson, GuiCommandType pType, string pCaption)
        {
            // A new command starts visible, enabled and with no shortcut. Subclasses change these
            // after construction.
            m_Visible = true;
            m_Enabled = true;
            m_Shortcut = Shortcut.None;            
            m_Type = pType;
            m_Person = pPerson;
            m_Caption = pCaption;
        }
        #endregion /CTOR/

        #region Properties:

        #region IGuiCommand Interface Members:

        /// <summary>
        /// Gets the command type.
        /// </summary>
        /// <value>The GuiCommandType value specifies the command type.</value>
        public virtual GuiCommandType Type
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Gets/sets the command tool tip text.
        /// </summary>
        /// <value>A string that represents the command tool tip text.</value>
        public string ToolTipText
        {
            // The setter replaces the caption but raises no Changed event, so a control that shows
            // the text must be refreshed some other way.
            set { m_Caption = value; }
            get { return m_Caption; }
        }

        /// <summary>
        /// Gets the command small icon.
        /// </summary>
        /// <value>The command small icon.</value>
        public Image IconSmall
        {
            get { return m_IconSmall; }
        }

        /// <summary>
        /// Gets the command small grey icon.
        /// </summary>
        /// <value>The command small icon.</value>
        public Image IconSmallGrey
        {
            get
            {
                // The grey copy is built from the small colour image on the first read and then
                // cached. A later InitIcons call that replaces the colour image leaves this cached
                // copy as it is.
                if (m_IconSmallGrey == null)
                    m_IconSmallGrey = ImagesHelper.MakeDisabledImage(m_IconSmall);
                return m_IconSmallGrey;
            }

        }

        /// <summary>
        /// Gets the command big icon.
        /// </summary>
        /// <value>The command big icon.</value>
        public Image IconBig
        {
            get { return m_IconBig; }
        }


        /// <summary>
        /// Gets the command big grey icon.
        /// </summary>
        /// <value>The command big grey icon.</value>
        public Image IconBigGrey
        {
            get
            {
                // Same lazy caching as IconSmallGrey, built from the big colour image.
                if (m_IconBigGrey == null)
                    m_IconBigGrey = ImagesHelper.MakeDisabledImage(m_IconBig);
                return m_IconBigGrey;
            }

        }

        /// <summary>
        /// Gets the kid command the big big icon.
        /// </summary>
        /// <value>The command big big icon.</value>
        public Image IconKidBig
        {
            get { return m_IconKidBig; }
        }


        /// <summary>
        /// Gets the kid command the big grey icon.
        /// </summary>
        /// <value>The command big grey icon.</value>
        public Image IconKidBigGrey
        {
            get
            {
                // Built from the big kid image, which stays null unless the four-argument
                // InitIcons was called.
                if (m_IconKidBigGrey == null)
                    m_IconKidBigGrey = ImagesHelper.MakeDisabledImage(m_IconKidBig);
                return m_IconKidBigGrey;
            }

        }


        /// <summary>
        /// Gets the kid command the big small icon.
        /// </summary>
        /// <value>The command big small icon.</value>
        public Image IconKidSmall
        {
            get { return m_IconKidSmall; }
        }


        /// <summary>
        /// Gets the kid command the  small grey icon.
        /// </summary>
        /// <value>The command small grey icon.</value>
        public Image IconKidSmallGrey
        {
            get
            {
                // Same lazy caching, built from the small kid image.
                if (m_IconKidSmallGrey == null)
                    m_IconKidSmallGrey = ImagesHelper.MakeDisabledImage(m_IconKidSmall);
                return m_IconKidSmallGrey;
            }


        }

        /// <summary>
        /// Gets/sets whether or not the command is enabled.
        /// </summary>
        /// <value>The boolean value indicates whether the command is enabled or not.</value>
        public virtual bool Enabled
        {
            set
            {
                // Changed fires only on a real change, so setting Enabled to its current value on
                // every refresh makes no listener redraw.
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    OnChanged(EventArgs.Empty);
                }
            }
            get { return m_Enabled; }
        }

        /// <summary>
        /// Gets/sets whether or not the command is visible.
        /// </summary>
        /// <value>The boolean value indicates whether or not the command is visible.</value>
        public bool Visible
        {
            set
            {
                // Unlike Enabled, every set raises Changed, even when the new value equals the old
                // one.
                m_Visible = value;
                OnChanged(EventArgs.Empty);
            }
            get { return m_Visible; }
        }

        /// <summary>
        /// Gets/sets the shortcut cominbation.
        /// </summary>
        /// <value>The shortcut cominbation value</value>
        public Shortcut Shortcut
        {
            // No Changed event, so listeners are not told about a new shortcut.
            set { m_Shortcut = value; }
            get { return m_Shortcut; }
        }

        /// <summary>
        /// Gets <see cref="IPerson"/> object instance.
        /// </summary>
        /// <value>The IPerson object instance.</value>
        protected IPerson Person
        {
            get { return m_Person; }
        }
        #endregion /IGuiCommand Interface Members/

        #endregion /Properties/

        #region Public Methods:
        /// <summary>
        /// Initializes the command icon images.
        /// </summary>
        /// <param name="pIconSmall">The new small icon object instance.</param>
        /// <param name="pIconBig">The new big icon object instance.</param>
        /// <remarks>Both element must be specified.</remarks>
        public void InitIcons(Icon pIconSmall, Icon pIconBig)
        {
            // Both icons must be non-null because ToBitmap is called on each. The resulting
            // bitmaps go to the Image overload.
            InitIcons(pIconSmall.ToBitmap(), pIconBig.ToBitmap());
        }

        /// <summary>
        /// Initializes the command icon images.
        /// </summary>
        /// <param name="pIconSmall">The new small icon object instance.</param>
        /// <param name="pIconBig">The new big icon object instance.</param>
        /// <remarks>Both element must be specified.</remarks>
        public void InitIcons(Image pIconSmall, Image pIconBig)
        {
            // Only the normal pair is replaced. The kid images and any grey copies already cached
            // are kept.
            this.m_IconSmall = pIconSmall;
            this.m_IconBig = pIconBig;
        }
        /// <summary>
        /// Initializes the command icon images.
        /// </summary>
        /// <param name="pIconSmall">The new small icon object instance.</param>
        /// <param name="pIconBig">The new big icon object instance.</param>
        /// <param name="pIconKidSmall">The new kid small icon object instance.</param>
        /// <param name="pIconKidBig">The new kid big icon object instance.</param>
        /// <remarks>Both element must be specified.</remarks>
        public void InitIcons(Image pIconSmall, Image pIconBig, Image pIconKidSmall, Image pIconKidBig)
        {
            // Sets the normal pair through the two-argument overload first, then stores the kid
            // pair.
            InitIcons(pIconSmall, pIconBig);
            m_IconKidSmall = pIconKidSmall;
            m_IconKidBig = pIconKidBig;
        }

        /// <summary>
        /// Initializes the command icon images.
        /// </summary>
        /// <param name="pIconSmall">The new small bitmap object instance.</param>
        /// <param name="pIconBig">The new big bitmap object instance.</param>
        /// <remarks>Both element must be specified.</remarks>
        public void InitBitmaps(Bitmap pIconSmall, Bitmap pIconBig)
        {
            // Bitmap derives from Image, so this forwards to the two-argument Image overload.
            InitIcons(pIconSmall, pIconBig);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        public abstract void Execute();

        /// <summary>
        /// Executes the command with an argument; by default the argument is ignored.
        /// </summary>
        /// <param name="pArgument">The command argument.</param>
        public virtual void Execute(object pArgument)
        {
            Execute();
        }
        #endregion /Public Methods/

        #region Protected Methods:

        /// <summary>
        /// Raises the <see cref="Changed"/> event.
        /// </summary>
        /// <param name="pEventArgs">An <see cref="EventArgs"/>
        /// object instance that contains the event data.</param>
        protected virtual void OnChanged(EventArgs pEventArgs)
        {
            // The handler is copied to a local first, so a subscriber leaving between the null
            // check and the call cannot leave a null delegate to invoke.
            EventHandler changedHandler = Changed;
            if (changedHandler != null)
                changedHandler(this, pEventArgs);
        }

        #endregion /Protected Methods/
    }
}
