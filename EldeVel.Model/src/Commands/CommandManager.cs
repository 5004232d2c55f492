using System;
using System.Collections.Generic;
using System.Drawing;
using EldeVel.Model.Abstractions;
using EldeVel.Model.commands;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Utility;

namespace EldeVel.Model.Commands
{
    /// <summary>
    /// Creates the model's commands from GetCommandParams and runs them for a controller. The
    /// commands record their own undo points; this class repaints and reports the change.
    /// </summary>
    public sealed class CommandManager
    {
        private static readonly CommandManager m_Instance = new CommandManager();

        private CommandManager() { }

        public static CommandManager Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Returns null when the type has no command or the arguments don't fit it.
        /// </summary>
        public ICommand GetCommand(GetCommandParams p)
        {
            Page page = p.View.Page;
            Selection selection = p.Object as Selection;
            ObjectWithProperties first = selection != null && selection.Count > 0 ? selection[0] : null;
            switch (p.Type)
            {
                case CommandType.CreateChild:
                case CommandType.CommandTypeCreating:
                case CommandType.CreateChildImmediately:
                    return CreateCommand(p, page, p.Object as CreationFactory);
                case CommandType.DeleteSelection:
                    return selection != null ? new DeleteSelectionCommand(page, selection) : null;
                case CommandType.DeleteAllChildren:
                    return new DeleteAllChildrenCommand(p.Controller, page);
                case CommandType.DisplayAllShade:
                case CommandType.ShadeOnShadedSelectAll:
                    return new DisplayAllShade(page, page);
                case CommandType.UnlockAll:
                    return new UnlockAll(page);
                case CommandType.GroupSelection:
                    // The ungroup command asks for the group's result as its enumeration: its items.
                    if (p.Style == CommandStyle.ResultIsEnum)
                        goto case CommandType.UngroupSelection;
                    return selection != null ? new GroupSelectionCommand(page, selection) : null;
                case CommandType.UngroupSelection:
                    return selection != null ? new UngroupSelectionCommand(page, selection) : null;
                case CommandType.MoveSelection:
                    // A drag of an object outside the selection moves that object alone: the argument is its ID.
                    if (selection != null && p.Arg is Guid && (Guid)p.Arg != selection.ID && page.GetObjectById((Guid)p.Arg) != null)
                    {
                        selection = new Selection();
                        selection.AddSilent(page.GetObjectById((Guid)p.Arg));
                    }
                    return selection != null ? new MoveSelectionCommand(page, selection, p.View, p.Engine) : null;
                case CommandType.ManipulateSelection:
                    return selection != null && p.Arg is Guid ? new ManipulationCommand(page, selection, p.View, p.Engine, (Guid)p.Arg) : null;
                case CommandType.RotateAll:
                    return selection != null ? new RotateAllCommand(page, selection) : null;
                case CommandType.ScaleAllWidthHeight:
                    return selection != null ? new SizeAllWidthHeightCommand(page, selection, p.Style) : null;
                case CommandType.ScaleAllWidth:
                    return selection != null ? new SizeAllWidthCommand(page, selection) : null;
                case CommandType.ScaleAllHeight:
                    return selection != null ? new SizeAllHeightCommand(page, selection) : null;
                case CommandType.ScaleWidthHeight:
                    return first != null ? new SizeWidthHeightCommand(page, first, p.Style) : null;
                case CommandType.ScaleWidth:
                    return first != null ? new SizeWidthCommand(page, first) : null;
                case CommandType.Rotate:
                    return first != null ? new RotateCommand(page, first) : null;
                case CommandType.MoveLineStart:
                    return first is Line ? new MoveLineStartCommand(page, (Line)first, p.Style) : null;
                case CommandType.MoveLineEnd:
                    return first is Line ? new MoveLineEndCommand(page, (Line)first, p.Style) : null;
                case CommandType.RecognizeSelection:
                    return selection != null ? new RecognizeSelectionCommand(selection, page, p.Arg, p.Person) : null;
                case CommandType.DTRecognizeSelection:
                    return selection != null ? new DTRecognizeSelectionCommand(selection, page, (int)p.Arg, p.Person) : null;
                case CommandType.ModChangeProperties:
                case CommandType.ChangeLocationAndDimension:
                case CommandType.ShadeChanged:
                    return p.Object is IList<ObjectWithProperties> && p.Arg is List<ObjectWithProperties>
                        ? new ChangePropertiesCommand((IList<ObjectWithProperties>)p.Object, (List<ObjectWithProperties>)p.Arg, page) : null;
                case CommandType.ModifyLink:
                    return selection != null ? new ModifyLinkCommand(selection, p.Controller) : null;
                case CommandType.ModifyPage:
                case CommandType.SetBackGroundImage:
                    return new ModifyPageCommand(page);
                case CommandType.SelectionBringToFront:
                case CommandType.SelectionSendToBack:
                case CommandType.SelectionBringForward:
                case CommandType.SelectionSendBackward:
                case CommandType.BringBackOrBackBringFront:
                case CommandType.BringForwardOrSentForeImmediately:
                case CommandType.SendBackwardOrSentToBackground:
                case CommandType.SendForwardOrSendToBackImmediately:
                    return selection != null ? new ChangeSelectionOrderCommand(page, selection, p.Arg is CommandType ? (CommandType)p.Arg : p.Type) : null;
                case CommandType.SelectionFlipHorizontal:
                    return selection != null ? new FlipHorizontalCommand(page, selection) : null;
                case CommandType.SelectionFlipVertical:
                    return selection != null ? new FlipVerticalCommand(page, selection) : null;
                case CommandType.SelectionChangeLockMode:
                case CommandType.LockTo:
                case CommandType.LockStatus:
                case CommandType.ToggleFixedObject:
                    return selection != null && p.Arg is LockMode ? new ChangeSelectionLockModeCommand(selection, (LockMode)p.Arg, page) : null;
                case CommandType.SelectionChangeShadeType:
                case CommandType.SetShadeParameter:
                    return selection != null && p.Arg is ShadeType ? new ChangeShadeCommand(selection, (ShadeType)p.Arg, page) : null;
                case CommandType.AutoShapeText:
                    return selection != null ? new CreateAutoShapeTextCommand(page, selection, p.View, p.Engine, p.Controller) : null;
                // The cloner and a drag of an object with the clone key: the argument is the ID of
                // the selection or of the one object cloned.
                case CommandType.CloneSelection:
                    return selection != null && p.Arg is Guid ? new CloneCommand(page, selection, p.View, p.Engine, (Guid)p.Arg) : null;
                // A shape without text gets its text; one with text has it edited.
                case CommandType.ImportText:
                    return first is FilledObject ? new CreateAutoShapeTextCommand(page, selection, p.View, p.Engine, p.Controller) : null;
                case CommandType.EditText:
                case CommandType.EditAutoShapeText:
                    return first != null ? new EditAutoShapeText(page, selection, first.Properties, p.View, p.Engine, p.Controller) : null;
            }
            return null;
        }

        private static ICommand CreateCommand(GetCommandParams p, Page page, CreationFactory factory)
        {
            if (factory == null)
                return null;
            Type type = factory.GetInstanceType();
            bool immediately = p.Type == CommandType.CreateChildImmediately;
            if (type == typeof(Eraser))
                return new CreateEraserCommand(page, factory);
            if (type == typeof(Text))
                return immediately ? (ICommand)new CreateTextImmediatelyCommand(page, factory) : new CreateTextCommand(page, factory, p.View, p.Engine, p.Controller);
            if (type == typeof(Line))
                return new CreateLineCommand(page, factory, p.Style);
            if (type == typeof(EldeVel.Model.Drawn.Pen))
                return new CreatePenCommand(page, factory) { ShapeRecognition = p.ShapeRecognition };
            if (type == typeof(Highliter))
                return new CreateHighliterCommand(page, factory);
            if (type == typeof(FaderPen))
                return new CreateFaderPenCommand(p.Controller, page, factory);
            // Pens and fancy pens draw strokes from the pointer's points.
            if (typeof(BaseMarker).IsAssignableFrom(type))
                return new CreatePenCommand(page, factory);
            if (type == typeof(Video))
                return new CreateVideoCommand(page, factory, p.Style);
            if (type == typeof(Flash))
                return new CreateFlashCommand(page, factory, p.Style);
            if (type == typeof(List<ObjectWithProperties>))
                return new CreateChildsCommand(page, factory);
            return new CreateChildCommand(page, factory, p.Style);
        }

        /// <summary>
        /// Draws the outline of the object a command would make; false when the command refuses
        /// the points.
        /// </summary>
        public bool OutlineCommand(ICommand command, IView view, PointF point1, PointF point2)
        {
            if (command == null || !command.CanExecute(point1, point2))
                return false;
            command.OutlineNewObject(view, view.Engine, point1, point2);
            return true;
        }

        public bool ExecuteCommand(ICommand command, IController controller, PointF point1, PointF point2)
        {
            return Execute(command, controller, point1, point2, true);
        }

        public bool ExecuteCommand(ICommand command, object argument, IController controller)
        {
            if (command == null || !command.CanExecute(argument))
                return false;
            command.Execute(argument);
            return Finish(command, controller, true);
        }

        /// <summary>
        /// Creates the command for the selection named in the params and runs it.
        /// </summary>
        public bool ExecuteCommand(GetCommandParams p, Selection selection, IController controller, PointF point1, PointF point2)
        {
            return Execute(GetCommand(p), controller, point1, point2, true);
        }

        public bool ExecuteCommandNoUpdateView(GetCommandParams p, Selection selection, IController controller, PointF point1, PointF point2)
        {
            return Execute(GetCommand(p), controller, point1, point2, false);
        }

        public bool ExecuteImmediately(CommandType type, object argument, PointF point1, PointF point2, IController controller)
        {
            GetCommandParams p = new GetCommandParams(type, CommandStyle.Immediate, controller.ActiveView.GetSelection(), argument, controller);
            return ExecuteCommand(GetCommand(p), controller, point1, point2);
        }

        /// <summary>
        /// Creates the factory's object between the two points; the selection is cleared after.
        /// </summary>
        public void CreateImmediately(PointF point1, PointF point2, CreationFactory factory, IController controller)
        {
            GetCommandParams p = new GetCommandParams(CommandType.CreateChildImmediately, CommandStyle.Immediate, factory, controller, controller);
            if (ExecuteCommand(GetCommand(p), controller, point1, point2))
                controller.ActiveView.GetSelection().Clear();
        }

        public void DeleteSelection(IController controller)
        {
            Selection selection = controller.ActiveView.GetSelection();
            if (ExecuteCommand(new DeleteSelectionCommand(controller.ActiveView.Page, selection), controller, PointF.Empty, PointF.Empty))
                selection.Clear();
        }

        public void ModifySelection(GetCommandParams p, PointF point1, PointF point2, bool clearSelection, IController controller)
        {
            ModifySelection(GetCommand(p), point1, point2, clearSelection, controller);
        }

        /// <summary>
        /// Runs a command on the active selection; the selection is cleared only when asked and
        /// the command can be undone.
        /// </summary>
        public void ModifySelection(ICommand command, PointF point1, PointF point2, bool clearSelection, IController controller)
        {
            if (Execute(command, controller, point1, point2, true) && clearSelection && command.CanUndo())
                controller.ActiveView.GetSelection().Clear();
        }

        private static bool Execute(ICommand command, IController controller, PointF point1, PointF point2, bool updateView)
        {
            if (command == null || !command.CanExecute(point1, point2))
                return false;
            command.Execute(point1, point2);
            return Finish(command, controller, updateView);
        }

        private static bool Finish(ICommand command, IController controller, bool updateView)
        {
            if (command.IsCanceled)
            {
                controller.ActiveView.UpdateView();
                return false;
            }
            if (updateView)
                controller.UpdateViewForCommand(command);
            if (command.AffectsModel)
                controller.FireModelChanged(command);
            return true;
        }
    }
}
