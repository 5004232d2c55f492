/*
 * Holds the shared state of one GUI command: a fixed name, a caption exposed as ToolTipText, four
 * icons, display flags and a shortcut. The SelectedIndex, Enabled and Visible setters raise
 * Changed through OnChange, while ToolTipText, Shortcut and InitIcons change state without
 * notifying anyone. Subclasses implement the parameterless Execute. Callers with input use
 * Execute(object), which stores the value in argument before running it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonGuiCommands.GuiCommandManager;
using System.Runtime.CompilerServices;

namespace CommonGuiCommands.@base
{
    public abstract class AbstractGuiCommand
    {
        /// <summary>
        /// No range check is made here. Pen and eraser commands use this value directly as a
        /// profile index when they execute, so it must fit their profile sizes.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                OnChange();
            }
        }

        /// <summary>
        /// Set only by the constructor; GuiCommandManager uses it as the registry key.
        /// </summary>
        public CommandNames Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The constructor caption doubles as the tooltip. Changing it does not raise Changed.
        /// </summary>
        public string ToolTipText
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public string FullScreenCaption
        {
            get { return _fullScreenCaption; }
        }

        /// <summary>
        /// Null until InitIcons is called, and RegisterAll never calls it for some commands.
        /// </summary>
        public Image IconSmall
        {
            get { return _iconSmall; }
        }

        public Image IconSmallGrey
        {
            get { return _iconSmallGrey; }
        }

        public Image IconBig
        {
            get { return _iconBig; }
        }

        public Image IconBigGrey
        {
            get { return _iconBigGrey; }
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }

            set
            {
                _enabled = value;
                OnChange();
            }
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }

            set
            {
                _visible = value;
                OnChange();
            }
        }

        public Shortcut Shortcut
        {
            get { return _shortcut; }
            set { _shortcut = value; }
        }

        /// <summary>
        /// MethodImplOptions.Synchronized locks on the instance during add and remove, so
        /// concurrent subscribe and unsubscribe calls can't lose each other's handlers.
        /// </summary>
        public event EventHandler Changed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                ChangedEvent += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                ChangedEvent -= value;
            }
        }



        /// <summary>
        /// Converts each Icon to a new Bitmap, and every argument must be non-null. Passing the
        /// same Icon for a normal and a grey slot yields two separate bitmaps.
        /// </summary>
        public void InitIcons(Icon iconSmall, Icon iconSmallGrey, Icon iconBig, Icon iconBigGrey)
        {
            _iconSmall = iconSmall.ToBitmap();
            _iconSmallGrey = iconSmallGrey.ToBitmap();
            _iconBig = iconBig.ToBitmap();
            _iconBigGrey = iconBigGrey.ToBitmap();
        }

        // вызывает событие Changed при изменении состояния команды (можно переопределить в наследнике)
        protected virtual void OnChange()
        {
            // The delegate is copied to a local first, so a handler removed on another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            EventHandler handler = ChangedEvent;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Выполнить команду с параметром pArgument
        /// Если метод Execute() большинства наследников команд сэмантика выполнения команды ввода данных (т.е. в метод обязательно будет передан аргумент),
        /// то не вижу смысла в том, чтобы явно вызывать метод Execute() и отдельно устанавливать свойство команды argument.
        /// </summary>
        public virtual void Execute(object pArgument)
        {
            // argument keeps this value after Execute returns, until the next call replaces it.
            argument = pArgument;
            Execute();
        }

        public abstract void Execute();



        #region Fields

        /// <summary>
        /// Assigned by Execute(object) just before it calls the parameterless Execute.
        /// </summary>
        protected object argument;

        private string _caption;

        /// <summary>
        /// New commands start enabled and, below, visible, with no shortcut.
        /// </summary>
        protected bool _enabled = true;

        protected string _fullScreenCaption;

        protected Image _iconBig;

        protected Image _iconBigGrey;

        protected Image _iconSmall;

        protected Image _iconSmallGrey;

        private readonly CommandNames _name;

        protected int _selectedIndex;

        protected Shortcut _shortcut = Shortcut.None;

        protected bool _visible = true;

        #endregion






        /// <summary>
        /// Backing delegate for Changed, changed only inside the synchronized accessors and read
        /// once per notification in OnChange.
        /// </summary>
        private EventHandler ChangedEvent;

        /// <summary>
        /// Protected, so only subclasses can construct a command; the name cannot change
        /// afterwards.
        /// </summary>
        protected AbstractGuiCommand(CommandNames pName, string pCaption)
        {
            _name = pName;
            _caption = pCaption;
        }
    }

}
