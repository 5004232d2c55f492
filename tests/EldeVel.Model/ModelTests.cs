using System;
using System.Drawing;
using System.Linq;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Commands;
using EldeVel.Model.Drawn;
using EldeVel.Model.Factory;
using EldeVel.Model.Interface;
using EldeVel.Model.Settings;
using EldeVel.Model.SingletonRepository;
using EldeVel.Model.UndoRedo;
using EldeVel.Model.UndoRedo.Interface;
using EldeVel.Utility;
using Xunit;
using Pen = EldeVel.Model.Drawn.Pen;

// The tests share the model's services and the settings file.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EldeVelModel.Tests
{
    /// <summary>
    /// The services the program hands the model: the page undo stacks and the settings.
    /// </summary>
    internal sealed class TestServices : IServicesFactory
    {
        public object CreateServiceOfType(Type pType)
        {
            if (pType == typeof(IUndoRedoStackService))
                return new UndoRedoStackService();
            return pType == typeof(IEBConfigManager) ? CommonConfiguration.EBConfigManager.Instance() : null;
        }
    }

    public class ModelTests
    {
        private readonly Page m_Page;

        public ModelTests()
        {
            ServiceManager.Initialize(new TestServices());
            m_Page = new Page();
            // The program opens the page's history when the document is made.
            Assert.False(m_Page.UndoRedoStack.CanUndo());
        }

        private Pen Draw(float x, float y)
        {
            new CreatePenCommand(m_Page, new SimpleObjectCreationFactory(typeof(Pen), null, null)).Execute(new PointF(x, y), new PointF(x, y));
            return (Pen)m_Page[m_Page.Count - 1];
        }

        private Selection Select(params ObjectWithProperties[] pObjects)
        {
            var selection = new Selection();
            foreach (var obj in pObjects)
                selection.Add(obj);
            return selection;
        }

        [Fact]
        public void PenStrokeIsDrawnAndUndoneAndRedone()
        {
            Pen pen = Draw(10, 20);
            Assert.Equal(2, pen.Points.Count);
            // A click keeps two points one unit apart; Position is their centre.
            Assert.Equal(new PointF(10.5f, 20), pen.Position);

            m_Page.UndoRedoStack.Undo();
            Assert.Equal(0, m_Page.Count);
            m_Page.UndoRedoStack.Redo();
            Assert.IsType<Pen>(Assert.Single(m_Page.ToList()));
        }

        [Fact]
        public void SelectionIsGroupedMovedAndDeleted()
        {
            Pen first = Draw(10, 10), second = Draw(50, 30);
            new GroupSelectionCommand(m_Page, Select(first, second)).Execute(PointF.Empty, PointF.Empty);
            var group = Assert.IsType<Group>(Assert.Single(m_Page.ToList()));
            Assert.Equal(2, group.Count);
            Assert.Equal(new PointF(30.5f, 20), group.Position);

            var move = new MoveSelectionCommand(m_Page, Select(group), null, null);
            move.Execute(new PointF(0, 0), new PointF(5, 7));
            Assert.Equal(new PointF(35.5f, 27), m_Page[0].Position);

            new DeleteSelectionCommand(m_Page, Select(m_Page[0])).Execute(PointF.Empty, PointF.Empty);
            Assert.Equal(0, m_Page.Count);
            m_Page.UndoRedoStack.Undo();
            Assert.Equal(1, m_Page.Count);
        }

        [Fact]
        public void LockedObjectsStayOutOfAGroup()
        {
            Pen locked = Draw(10, 10), free = Draw(50, 30), other = Draw(90, 30);
            new ChangeSelectionLockModeCommand(Select(locked), LockMode.Locked, m_Page).Execute(PointF.Empty, PointF.Empty);
            Assert.Equal(LockMode.Locked, locked.LockMode);

            new GroupSelectionCommand(m_Page, Select(locked, free, other)).Execute(PointF.Empty, PointF.Empty);
            Assert.Contains(locked, m_Page.ToList());
            Assert.Equal(2, m_Page.OfType<Group>().Single().Count);
        }

        [Fact]
        public void ShadeIsSetOnTheSelectionAndUndone()
        {
            Pen pen = Draw(10, 10);
            new ChangeShadeCommand(Select(pen), ShadeType.ShadeAtStart, m_Page).Execute(PointF.Empty, PointF.Empty);
            Assert.Equal(ShadeType.ShadeAtStart, ((ObjectWithProperties)m_Page[0]).Shade.ShadeType);
            // Objects shaded at start are left out of the visible objects.
            Assert.Empty(m_Page[0].GetAllObjects(false, false));

            m_Page.UndoRedoStack.Undo();
            Assert.NotEqual(ShadeType.ShadeAtStart, m_Page[0].Shade.ShadeType);
        }
    }
}
