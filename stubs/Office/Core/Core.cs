// Plain stand-in for the Office core interop types (Microsoft.Office.Core); Office is a host
// program and is not here. It holds only what the ink note add-in and its utility call: the shape
// enumerations, and command bars that keep their controls and raise a button's Click when the
// button is pressed (Execute). Nothing is shown.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0 }
    public enum MsoBarPosition { msoBarLeft, msoBarTop, msoBarRight, msoBarBottom, msoBarFloating, msoBarPopup, msoBarMenuBar }
    public enum MsoControlType { msoControlButton = 1 }
    public enum MsoButtonStyle { msoButtonIcon }
    public enum MsoEditingType { msoEditingAuto, msoEditingCorner }
    public enum MsoSegmentType { msoSegmentLine, msoSegmentCurve }
    public enum MsoScaleFrom { msoScaleFromTopLeft }
    public enum MsoFlipCmd { msoFlipHorizontal, msoFlipVertical }
    public enum MsoTextOrientation { msoTextOrientationHorizontal = 1 }
    public enum MsoArrowheadStyle { msoArrowheadNone, msoArrowheadTriangle, msoArrowheadStealth, msoArrowheadDiamond, msoArrowheadOval }
    public enum MsoArrowheadWidth { msoArrowheadNarrow, msoArrowheadWidthMedium, msoArrowheadWide }
    public enum MsoArrowheadLength { msoArrowheadShort, msoArrowheadLengthMedium, msoArrowheadLong }
    public enum MsoLineDashStyle { msoLineSolid, msoLineSquareDot, msoLineDash, msoLineDashDot, msoLineDashDotDot }
    public enum MsoAutoShapeType
    {
        msoShapeMixed = -2, msoShapeRectangle = 1, msoShapeParallelogram, msoShapeTrapezoid, msoShapeDiamond,
        msoShapeRoundedRectangle, msoShapeOctagon, msoShapeIsoscelesTriangle, msoShapeRightTriangle, msoShapeOval,
        msoShapeHexagon, msoShapeCan, msoShapeCube, msoShapeDoubleBracket, msoShapeDoubleBrace, msoShapeArc,
        msoShapeUpArrow, msoShapeUpDownArrow, msoShape5pointStar, msoShape16pointStar,
        msoShapeRoundedRectangularCallout, msoShapeOvalCallout
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>The add-in's entry in the host's add-in list.</summary>
    public class COMAddIn
    {
    }

    public class CommandBars
    {
        public List<CommandBar> Items { get; } = new List<CommandBar>();

        public CommandBar this[object Index]
        {
            get { return Items.Find(b => b.Name == (string)Index); }
        }

        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            CommandBar bar = new CommandBar(this) { Name = (string)Name, Position = (MsoBarPosition)Position };
            Items.Add(bar);
            return bar;
        }
    }

    public class CommandBar
    {
        private readonly CommandBars m_Owner;
        internal CommandBar(CommandBars owner) { m_Owner = owner; }

        public string Name { get; set; }
        public CommandBarControls Controls { get; } = new CommandBarControls();
        public MsoBarPosition Position { get; set; }
        public bool Visible { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int RowIndex { get; set; }
        public int Width { get; set; } = 100;
        public int Height { get; set; } = 25;

        public void Delete() { m_Owner.Items.Remove(this); }

        public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
        {
            return Controls.Items.Find(c => c.Id == (int)Id);
        }
    }

    public class CommandBarControls
    {
        internal List<CommandBarControl> Items { get; } = new List<CommandBarControl>();
        public int Count { get { return Items.Count; } }
        public CommandBarControl this[object Index] { get { return Items[(int)Index - 1]; } }

        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarButton button = new CommandBarButton { Id = Id is int ? (int)Id : 1 };
            Items.Add(button);
            button.Index = Items.Count;
            return button;
        }
    }

    public class CommandBarControl
    {
        public int Id { get; set; }
        public int Index { get; internal set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; }
        public string Caption { get; set; }
        public string Tag { get; set; }
        public string TooltipText { get; set; }
    }

    public class CommandBarButton : CommandBarControl
    {
        public int FaceId { get; set; }
        public MsoButtonStyle Style { get; set; }
        public object Picture { get; set; }
        public object Mask { get; set; }
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>Presses the button as the user's click does.</summary>
        public void Execute()
        {
            bool cancel = false;
            Click?.Invoke(this, ref cancel);
        }
    }
}
