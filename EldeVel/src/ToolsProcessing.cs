/*
 * Switches a controller into one drawing tool at a time. Each creation tool builds a
 * SimpleObjectCreationFactory for one object type (Line, an autoshape chosen by index, Pen,
 * Highliter or Text) and a property set, then hands it to the controller with SetFactory and sets
 * Mode and CreationMouseCursor. The property set comes from the tool's profile singleton: if any
 * of its Current values differs from its "not set" marker, a Replace method returns a clone of
 * MenuController's current profile with those values written in. Otherwise MenuController's
 * profile object itself is passed. Select, EditText and Cloner only change the mode or forward a
 * command, and set no factory.
 */
using System;
using EldeVel.Model.Interface;
using EldeVel.Model.Property;
using EldeVel.Utility;
using EldeVel.Model.Factory;
using EldeVel.Model;
using EldeVel.Model.Drawn;
using EldeVel.Model.Autoshapes;
using EldeVel.Model.Profiler;
namespace EldeVel
{
    /// <summary>
    /// Holds no per-tool state of its own: every value it reads lives in MenuController and the
    /// *Profile singletons, so results depend on what those hold at the moment a Process method is
    /// called.
    /// </summary>
    public class ToolsProcessing
    {
        /// <summary>
        /// The single shared instance, created lazily by GetInstance and kept for the life of the
        /// process.
        /// </summary>
        private static ToolsProcessing toolsProcessing;

        /// <summary>
        /// Private so that callers must go through GetInstance, which keeps one instance.
        /// </summary>
        private ToolsProcessing()
        {

        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static ToolsProcessing GetInstance()
        {
            if (toolsProcessing == null)
            {
                toolsProcessing = new ToolsProcessing();
            }
            return (toolsProcessing);
        }

        /// <summary>
        /// Prepares the controller to draw Line objects, choosing between the override-merged
        /// properties and the menu's line profile.
        /// </summary>
        public void ProcessLine(IController presenter)
        {
            SimpleObjectCreationFactory shapeFactory;
            // The markers are Color.Empty for the color, -1 for transparency and line weight, and
            // Undefined for the style. If any one of the four is set, the merged path is taken;
            // for example, a weight of 3 with everything else unset is enough.
            if ((LineProfile.Instance.CurrentColor != System.Drawing.Color.Empty) ||
                (LineProfile.Instance.CurrentTransparency != -1) ||
                (LineProfile.Instance.CurrentLineWeight != -1) ||
                (LineProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined))
            {

                // Works on a clone from ReplaceLineByCurrentPrperties, so the overrides never
                // alter MenuController's CurrentLineProfile.
                AbstractPropertySet currentPropertySet = this.ReplaceLineByCurrentPrperties();
                shapeFactory = new SimpleObjectCreationFactory(typeof(Line), null, currentPropertySet);
            }
            else
            {
                // No override is set, so the menu's profile object is passed as is, with no Clone
                // call here.
                shapeFactory = new SimpleObjectCreationFactory(typeof(Line), null, MenuController.GetInstance().CurrentLineProfile);
            }
            // The factory is installed before Mode is switched to Create, so the controller
            // already has what it needs to build objects when it enters creation mode.
            presenter.SetFactory(shapeFactory);
            presenter.Mode = PresenterMode.Create;
            presenter.CreationMouseCursor = MouseCursor.CreationLine;
        }

        /// <summary>
        /// Clones the menu's line profile and writes into the clone each LineProfile override that
        /// is set, leaving the other properties as the profile had them. For example, with
        /// CurrentColor set and the three other values at their markers, only the outlining color
        /// is replaced. Can also be called on its own; with no override set it returns an unchanged
        /// clone.
        /// </summary>
        public AbstractPropertySet ReplaceLineByCurrentPrperties()
        {
            AbstractPropertySet currentPropertySet = MenuController.GetInstance().CurrentLineProfile.Clone();

            // Each check is independent, so any combination of overrides applies; their order does
            // not matter because each writes a different property.
            if (LineProfile.Instance.CurrentColor != System.Drawing.Color.Empty)
            {
                LineProfile.Instance.ReplaceOutliningColorProperty(currentPropertySet,
                    LineProfile.Instance.CurrentColor);
            }

            if (LineProfile.Instance.CurrentTransparency != -1)
            {
                LineProfile.Instance.ReplaceTransparencyProperty(currentPropertySet,
                    LineProfile.Instance.CurrentTransparency);
            }
            if (LineProfile.Instance.CurrentLineWeight != -1)
            {
                LineProfile.Instance.ReplaceLineWeightProperty(currentPropertySet,
                    LineProfile.Instance.CurrentLineWeight);
            }
            if (LineProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined)
            {
                LineProfile.Instance.ReplaceLineStyleProperty(currentPropertySet,
                    LineProfile.Instance.CurrentLineStyle);
            }

            return (currentPropertySet);
        }

        /// <summary>
        /// Switches to selection mode without touching the factory, so the last creation factory
        /// stays installed on the controller. The cursor is still set to CreationLine, the same
        /// value the creation tools use.
        /// </summary>
        public void ProcessSelect(IController presenter)
        {
            presenter.Mode = PresenterMode.Select;
            presenter.CreationMouseCursor = MouseCursor.CreationLine;
        }

        /// <summary>
        /// Prepares the controller to draw the autoshape that the menu's current shape profile
        /// designates.
        /// </summary>
        public void ProcessShapes(IController presenter)
        {
            SimpleObjectCreationFactory shapeFactory;
            // The shape is chosen by the profile's position in ShapeProfile's list, not by its
            // type. That list's order must match the case numbers in GetShapeFactory. If IndexOf
            // reports -1 (for a standard list, meaning not found), GetShapeFactory returns null,
            // and that null is passed to SetFactory.
            int currentIndex = ShapeProfile.Instance.GetProfiles().IndexOf(
                MenuController.GetInstance().CurrentShapeProfile);
            // Unlike the line and pen tools, five overrides are checked here; a back (fill) color
            // alone is enough to take the merged path.
            if ((ShapeProfile.Instance.CurrentOutlineColor != System.Drawing.Color.Empty) ||
                (ShapeProfile.Instance.CurrentBackColor != System.Drawing.Color.Empty) ||
                (ShapeProfile.Instance.CurrentTransparency != -1) ||
                (ShapeProfile.Instance.CurrentLineWeight != -1) ||
                (ShapeProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined))
            {

                AbstractPropertySet currentPropertySet = this.ReplaceShapeByCurrentProperties();
                // The same index selects the type in both branches; only the property set differs.
                shapeFactory = this.GetShapeFactory(currentIndex, currentPropertySet);
            }
            else
            {
                // With no overrides, the menu's shape profile object itself becomes the property
                // set for new shapes.
                shapeFactory = this.GetShapeFactory(currentIndex, MenuController.GetInstance().CurrentShapeProfile);
            }
            presenter.SetFactory(shapeFactory);
            presenter.Mode = PresenterMode.Create;
            presenter.CreationMouseCursor = MouseCursor.CreationLine;
        }

        /// <summary>
        /// Same merge as for lines, with an added back-color step. The clone is taken from
        /// MenuController.CurrentShapeProfile, the same object whose list position picked the shape
        /// type.
        /// </summary>
        public AbstractPropertySet ReplaceShapeByCurrentProperties()
        {
            AbstractPropertySet currentPropertySet = MenuController.GetInstance().CurrentShapeProfile.Clone();

            if (ShapeProfile.Instance.CurrentOutlineColor != System.Drawing.Color.Empty)
            {
                ShapeProfile.Instance.ReplaceOutliningColorProperty(currentPropertySet,
                    ShapeProfile.Instance.CurrentOutlineColor);
            }

            // The fill color is kept separate from the outline color, so either can be overridden
            // without the other.
            if (ShapeProfile.Instance.CurrentBackColor != System.Drawing.Color.Empty)
            {
                ShapeProfile.Instance.ReplaceBackColorProperty(currentPropertySet,
                    ShapeProfile.Instance.CurrentBackColor);
            }

            if (ShapeProfile.Instance.CurrentTransparency != -1)
            {
                ShapeProfile.Instance.ReplaceTransparencyProperty(currentPropertySet,
                    ShapeProfile.Instance.CurrentTransparency);
            }
            if (ShapeProfile.Instance.CurrentLineWeight != -1)
            {
                ShapeProfile.Instance.ReplaceLineWeightProperty(currentPropertySet,
                    ShapeProfile.Instance.CurrentLineWeight);
            }

            if (ShapeProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined)
            {
                ShapeProfile.Instance.ReplaceLineStyleProperty(currentPropertySet,
                    ShapeProfile.Instance.CurrentLineStyle);
            }

            return (currentPropertySet);
        }

        /// <summary>
        /// Maps a position 0–20 to one of 21 autoshape types, always with a null second argument
        /// and the given properties. For example, index 2 gives a Circle factory and index 20 gives
        /// a Trapezium factory. Any other value, including negative ones, returns null instead of
        /// throwing.
        /// </summary>
        public SimpleObjectCreationFactory GetShapeFactory(int shapeIndex, AbstractPropertySet properties)
        {
            int shapeID = shapeIndex;
            // Adding a shape means adding a case here and keeping its number in step with the
            // profile's place in ShapeProfile.GetProfiles().
            switch (shapeID)
            {
                case 0: return new SimpleObjectCreationFactory(typeof(Braces), null, properties);
                case 1: return new SimpleObjectCreationFactory(typeof(BracketsWithRoundedCorners), null, properties);
                case 2: return new SimpleObjectCreationFactory(typeof(Circle), null, properties);
                case 3: return new SimpleObjectCreationFactory(typeof(Cube), null, properties);
                case 4: return new SimpleObjectCreationFactory(typeof(CuttedSquare), null, properties);
                case 5: return new SimpleObjectCreationFactory(typeof(Cylinder), null, properties);
                case 6: return new SimpleObjectCreationFactory(typeof(DoubleArrow), null, properties);
                case 7: return new SimpleObjectCreationFactory(typeof(Hexagon), null, properties);
                case 8: return new SimpleObjectCreationFactory(typeof(IsoscelesTriangle), null, properties);
                case 9: return new SimpleObjectCreationFactory(typeof(Parallelogram), null, properties);
                case 10: return new SimpleObjectCreationFactory(typeof(RectNote), null, properties);
                case 11: return new SimpleObjectCreationFactory(typeof(Rhomb), null, properties);
                case 12: return new SimpleObjectCreationFactory(typeof(RightTriangle), null, properties);
                case 13: return new SimpleObjectCreationFactory(typeof(RoundBrackets), null, properties);
                case 14: return new SimpleObjectCreationFactory(typeof(RoundedSquare), null, properties);
                case 15: return new SimpleObjectCreationFactory(typeof(RoundNote), null, properties);
                case 16: return new SimpleObjectCreationFactory(typeof(SingleArrow), null, properties);
                case 17: return new SimpleObjectCreationFactory(typeof(Square), null, properties);
                case 18: return new SimpleObjectCreationFactory(typeof(Star), null, properties);
                case 19: return new SimpleObjectCreationFactory(typeof(Sun), null, properties);
                case 20: return new SimpleObjectCreationFactory(typeof(Trapezium), null, properties);
                // The caller receives null here, and ProcessShapes passes it straight to
                // SetFactory.
                default: return null;
            }
        }

        /// <summary>
        /// Prepares a Pen tool from the black-pen settings. All four pen tools create the same Pen
        /// type and differ only in which profile singleton and menu profile supply the properties.
        /// </summary>
        public void ProcessBlackPen(IController presenter)
        {
            SimpleObjectCreationFactory shapeFactory;
            // Same four markers as the line tool, read from BlackPenProfile.
            if ((BlackPenProfile.Instance.CurrentColor != System.Drawing.Color.Empty) ||
                (BlackPenProfile.Instance.CurrentTransparency != -1) ||
                (BlackPenProfile.Instance.CurrentLineWeight != -1) ||
                (BlackPenProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined))
            {

                AbstractPropertySet currentPropertySet =
                    this.ReplaceBlackPenByCurrentProperties();
                shapeFactory = new SimpleObjectCreationFactory(typeof(Pen), null, currentPropertySet);
            }
            else
            {
                // Without overrides, the menu's black-pen profile object is given to the factory
                // directly.
                shapeFactory = new SimpleObjectCreationFactory(typeof(Pen), null,
                    MenuController.GetInstance().CurrentBlackPenProfile);
            }
            presenter.SetFactory(shapeFactory);
            presenter.Mode = PresenterMode.Create;
            presenter.CreationMouseCursor = MouseCursor.CreationLine;
        }

        /// <summary>
        /// Same flow as ProcessBlackPen, with BluePenProfile for the overrides and
        /// CurrentBluePenProfile as the base.
        /// </summary>
        public void ProcessBluePen(IController presenter)
        {
            SimpleObjectCreationFactory shapeFactory;
            if ((BluePenProfile.Instance.CurrentColor != System.Drawing.Color.Empty) ||
                (BluePenProfile.Instance.CurrentTransparency != -1) ||
                (BluePenProfile.Instance.CurrentLineWeight != -1) ||
                (BluePenProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined))
            {

                AbstractPropertySet currentPropertySet =
                    this.ReplaceBluePenByCurrentProperties();
                shapeFactory = new SimpleObjectCreationFactory(typeof(Pen), null, currentPropertySet);
            }
            else
            {
                shapeFactory = new SimpleObjectCreationFactory(typeof(Pen), null,
                    MenuController.GetInstance().CurrentBluePenProfile);
            }
            presenter.SetFactory(shapeFactory);
            presenter.Mode = PresenterMode.Create;
            presenter.CreationMouseCursor = MouseCursor.CreationLine;
        }

        /// <summary>
        /// Same flow as ProcessBlackPen, with RedPenProfile for the overrides and
        /// CurrentRedPenProfile as the base.
        /// </summary>
        public void ProcessRedPen(IController presenter)
        {
            SimpleObjectCreationFactory shapeFactory;
            if ((RedPenProfile.Instance.CurrentColor != System.Drawing.Color.Empty) ||
                (RedPenProfile.Instance.CurrentTransparency != -1) ||
                (RedPenProfile.Instance.CurrentLineWeight != -1) ||
                (RedPenProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined))
            {

                AbstractPropertySet currentPropertySet = this.ReplaceRedPenByCurrentProperties();
                shapeFactory = new SimpleObjectCreationFactory(typeof(Pen), null, currentPropertySet);
            }
            else
            {
                shapeFactory = new SimpleObjectCreationFactory(typeof(Pen), null,
                    MenuController.GetInstance().CurrentRedPenProfile);
            }
            presenter.SetFactory(shapeFactory);
            presenter.Mode = PresenterMode.Create;
            presenter.CreationMouseCursor = MouseCursor.CreationLine;
        }

        /// <summary>
        /// Same flow as ProcessBlackPen, with GreenPenProfile for the overrides and
        /// CurrentGreenPenProfile as the base.
        /// </summary>
        public void ProcessGreenPen(IController presenter)
        {
            SimpleObjectCreationFactory shapeFactory;
            if ((GreenPenProfile.Instance.CurrentColor != System.Drawing.Color.Empty) ||
                (GreenPenProfile.Instance.CurrentTransparency != -1) ||
                (GreenPenProfile.Instance.CurrentLineWeight != -1) ||
                (GreenPenProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined))
            {

                AbstractPropertySet currentPropertySet = this.ReplaceGreenPenByCurrentProperties();
                shapeFactory = new SimpleObjectCreationFactory(typeof(Pen), null, currentPropertySet);
            }
            else
            {
                shapeFactory = new SimpleObjectCreationFactory(typeof(Pen), null,
                    MenuController.GetInstance().CurrentGreenPenProfile);
            }
            presenter.SetFactory(shapeFactory);
            presenter.Mode = PresenterMode.Create;
            presenter.CreationMouseCursor = MouseCursor.CreationLine;
        }

        /// <summary>
        /// Clones the menu's black-pen profile and writes into the clone each BlackPenProfile
        /// override that is set. A later change to the menu profile does not affect a set already
        /// returned.
        /// </summary>
        public AbstractPropertySet ReplaceBlackPenByCurrentProperties()
        {
            AbstractPropertySet currentPropertySet = MenuController.GetInstance().
                CurrentBlackPenProfile.Clone();

            if (BlackPenProfile.Instance.CurrentColor != System.Drawing.Color.Empty)
            {
                BlackPenProfile.Instance.ReplaceOutliningColorProperty(currentPropertySet,
                    BlackPenProfile.Instance.CurrentColor);
            }

            if (BlackPenProfile.Instance.CurrentTransparency != -1)
            {
                BlackPenProfile.Instance.ReplaceTransparencyProperty(currentPropertySet,
                    BlackPenProfile.Instance.CurrentTransparency);
            }
            if (BlackPenProfile.Instance.CurrentLineWeight != -1)
            {
                BlackPenProfile.Instance.ReplaceLineWeightProperty(currentPropertySet,
                    BlackPenProfile.Instance.CurrentLineWeight);
            }
            if (BlackPenProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined)
            {
                BlackPenProfile.Instance.ReplaceLineStyleProperty(currentPropertySet,
                    BlackPenProfile.Instance.CurrentLineStyle);
            }

            return (currentPropertySet);
        }

        /// <summary>
        /// Blue-pen version of the clone-and-override merge; its color, transparency, weight and
        /// style come from BluePenProfile.
        /// </summary>
        public AbstractPropertySet ReplaceBluePenByCurrentProperties()
        {
            AbstractPropertySet currentPropertySet = MenuController.GetInstance().CurrentBluePenProfile.Clone();

            if (BluePenProfile.Instance.CurrentColor != System.Drawing.Color.Empty)
            {
                BluePenProfile.Instance.ReplaceOutliningColorProperty(currentPropertySet,
                    BluePenProfile.Instance.CurrentColor);
            }

            if (BluePenProfile.Instance.CurrentTransparency != -1)
            {
                BluePenProfile.Instance.ReplaceTransparencyProperty(currentPropertySet,
                    BluePenProfile.Instance.CurrentTransparency);
            }
            if (BluePenProfile.Instance.CurrentLineWeight != -1)
            {
                BluePenProfile.Instance.ReplaceLineWeightProperty(currentPropertySet,
                    BluePenProfile.Instance.CurrentLineWeight);
            }
            if (BluePenProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined)
            {
                BluePenProfile.Instance.ReplaceLineStyleProperty(currentPropertySet,
                    BluePenProfile.Instance.CurrentLineStyle);
            }

            return (currentPropertySet);
        }

        /// <summary>
        /// Red-pen version of the clone-and-override merge; its overrides come from RedPenProfile.
        /// </summary>
        public AbstractPropertySet ReplaceRedPenByCurrentProperties()
        {
            AbstractPropertySet currentPropertySet = MenuController.GetInstance().CurrentRedPenProfile.Clone();

            if (RedPenProfile.Instance.CurrentColor != System.Drawing.Color.Empty)
            {
                RedPenProfile.Instance.ReplaceOutliningColorProperty(currentPropertySet,
                    RedPenProfile.Instance.CurrentColor);
            }

            if (RedPenProfile.Instance.CurrentTransparency != -1)
            {
                RedPenProfile.Instance.ReplaceTransparencyProperty(currentPropertySet,
                    RedPenProfile.Instance.CurrentTransparency);
            }
            if (RedPenProfile.Instance.CurrentLineWeight != -1)
            {
                RedPenProfile.Instance.ReplaceLineWeightProperty(currentPropertySet,
                    RedPenProfile.Instance.CurrentLineWeight);
            }
            if (RedPenProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined)
            {
                RedPenProfile.Instance.ReplaceLineStyleProperty(currentPropertySet,
                    RedPenProfile.Instance.CurrentLineStyle);
            }

            return (currentPropertySet);
        }

        /// <summary>
        /// Green-pen version of the clone-and-override merge; its overrides come from
        /// GreenPenProfile.
        /// </summary>
        public AbstractPropertySet ReplaceGreenPenByCurrentProperties()
        {
            AbstractPropertySet currentPropertySet = MenuController.GetInstance().CurrentGreenPenProfile.Clone();

            if (GreenPenProfile.Instance.CurrentColor != System.Drawing.Color.Empty)
            {
                GreenPenProfile.Instance.ReplaceOutliningColorProperty(currentPropertySet,
                    GreenPenProfile.Instance.CurrentColor);
            }

            if (GreenPenProfile.Instance.CurrentTransparency != -1)
            {
                GreenPenProfile.Instance.ReplaceTransparencyProperty(currentPropertySet,
                    GreenPenProfile.Instance.CurrentTransparency);
            }
            if (GreenPenProfile.Instance.CurrentLineWeight != -1)
            {
                GreenPenProfile.Instance.ReplaceLineWeightProperty(currentPropertySet,
                    GreenPenProfile.Instance.CurrentLineWeight);
            }
            if (GreenPenProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined)
            {
                GreenPenProfile.Instance.ReplaceLineStyleProperty(currentPropertySet,
                    GreenPenProfile.Instance.CurrentLineStyle);
            }

            return (currentPropertySet);
        }

        /// <summary>
        /// Prepares the controller to create Highliter objects, with the same four-override test as
        /// the pens but read from HighlighterProfile.
        /// </summary>
        public void ProcessHighlighter(IController presenter)
        {
            SimpleObjectCreationFactory shapeFactory;
            if ((HighlighterProfile.Instance.CurrentColor != System.Drawing.Color.Empty) ||
                (HighlighterProfile.Instance.CurrentTransparency != -1) ||
                (HighlighterProfile.Instance.CurrentLineWeight != -1) ||
                (HighlighterProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined))
            {

                AbstractPropertySet currentPropertySet = this.ReplaceHighlighterByCurrentProperties();
                shapeFactory = new SimpleObjectCreationFactory(typeof(Highliter), null, currentPropertySet);
            }
            else
            {
                // The unmerged branch uses the menu's highlighter profile object directly.
                shapeFactory = new SimpleObjectCreationFactory(typeof(Highliter), null,
                    MenuController.GetInstance().CurrentHighlighterProfile);
            }
            presenter.SetFactory(shapeFactory);
            presenter.Mode = PresenterMode.Create;
            presenter.CreationMouseCursor = MouseCursor.CreationLine;
        }

        /// <summary>
        /// Clones the menu's highlighter profile and applies each set HighlighterProfile override,
        /// using the same Replace calls as the pen merges.
        /// </summary>
        public AbstractPropertySet ReplaceHighlighterByCurrentProperties()
        {
            AbstractPropertySet currentPropertySet =
                MenuController.GetInstance().CurrentHighlighterProfile.Clone();

            if (HighlighterProfile.Instance.CurrentColor != System.Drawing.Color.Empty)
            {
                HighlighterProfile.Instance.ReplaceOutliningColorProperty(currentPropertySet,
                    HighlighterProfile.Instance.CurrentColor);
            }

            if (HighlighterProfile.Instance.CurrentTransparency != -1)
            {
                HighlighterProfile.Instance.ReplaceTransparencyProperty(currentPropertySet,
                    HighlighterProfile.Instance.CurrentTransparency);
            }
            if (HighlighterProfile.Instance.CurrentLineWeight != -1)
            {
                HighlighterProfile.Instance.ReplaceLineWeightProperty(currentPropertySet,
                    HighlighterProfile.Instance.CurrentLineWeight);
            }
            if (HighlighterProfile.Instance.CurrentLineStyle != LineStylePropertyValues.Undefined)
            {
                HighlighterProfile.Instance.ReplaceLineStyleProperty(currentPropertySet,
                    HighlighterProfile.Instance.CurrentLineStyle);
            }

            return (currentPropertySet);
        }

        /// <summary>
        /// Prepares text creation. Only color and transparency count as overrides for text; no line
        /// weight or style is consulted.
        /// </summary>
        public void ProcessText(IController presenter)
        {
            SimpleObjectCreationFactory shapeFactory;
            // If either value is set, for example a transparency of 50 with the color at Empty,
            // the merged path is taken.
            if (TextProfile.Instance.CurrentColor != System.Drawing.Color.Empty || TextProfile.Instance.CurrentTransparency != -1)
            {

                AbstractPropertySet currentPropertySet = this.ReplaceTextByCurrentProperties();
                shapeFactory = new SimpleObjectCreationFactory(typeof(Text), null, currentPropertySet);
            }
            else
            {
                shapeFactory = new SimpleObjectCreationFactory(typeof(Text), null,
                    MenuController.GetInstance().CurrentTextProfile);
            }
            presenter.SetFactory(shapeFactory);
            // Text uses CreateText instead of Create, which gives the controller a separate mode
            // for text objects while the factory is still set first.
            presenter.Mode = PresenterMode.CreateText;
            presenter.CreationMouseCursor = MouseCursor.CreationLine;
        }

        /// <summary>
        /// Edits existing text instead of creating it. It forwards an EditText command through the
        /// controller's selection handling and passes the controller itself as an argument, along
        /// with fixed values for the rest.
        /// </summary>
        public void EditText(IController presenter)
        {
            presenter.ModifySelection(CommandType.EditText, presenter, 0, 0, 0, 0, false);
        }

        /// <summary>
        /// Clones the menu's text profile and applies only the two text overrides; every other
        /// property comes unchanged from the clone.
        /// </summary>
        public AbstractPropertySet ReplaceTextByCurrentProperties()
        {
            AbstractPropertySet currentPropertySet = MenuController.GetInstance().CurrentTextProfile.Clone();

            // The override color is written with the outlining-color replacement, the same call
            // the line and pen tools use for their stroke color.
            if (TextProfile.Instance.CurrentColor != System.Drawing.Color.Empty)
            {
                TextProfile.Instance.ReplaceOutliningColorProperty(currentPropertySet,
                    TextProfile.Instance.CurrentColor);
            }

            // Like the other overrides, transparency is written only when it differs from its
            // "not set" marker, so the profile's transparency stays in the clone otherwise.
            if (TextProfile.Instance.CurrentTransparency != -1)
            {
                TextProfile.Instance.ReplaceTransparencyProperty(currentPropertySet,
                    TextProfile.Instance.CurrentTransparency);
            }

            return (currentPropertySet);
        }

        /// <summary>
        /// Puts the controller into ClonePicker mode with the eye-dropper cursor. No factory is set
        /// here, so whatever factory was installed last remains on the controller.
        /// </summary>
        public void ProcessCloner(IController pController)
        {
            pController.Mode = PresenterMode.ClonePicker;
            pController.CreationMouseCursor = MouseCursor.EyeDropper;
        }
    }
}
