/*
 * Turns the touch points of one manipulation into translation, scale and rotation. Each move
 * compares the points before and after it: the centroid gives the translation, the mean distance
 * to the centroid the scale and expansion, the mean turn around it the rotation (radians). A step
 * raises ManipulationDelta; lifting the last point raises ManipulationCompleted with the totals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GesturesAnalyser.Multitouch.Manipulation
{
    public class ManipulationProcessor
    {
        private readonly ProcessorManipulations m_manipulations;
        private readonly Dictionary<uint, PointF> m_points = new Dictionary<uint, PointF>();
        private float m_translationX, m_translationY, m_scale, m_expansion, m_rotation;

        public event EventHandler<ManipulationDeltaEventArgs> ManipulationDelta;
        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;

        public ManipulationProcessor(ProcessorManipulations supportedManipulations)
        {
            m_manipulations = supportedManipulations;
        }

        public void ProcessDown(uint manipulatorId, PointF location)
        {
            if (m_points.Count == 0)
            {
                m_translationX = m_translationY = m_expansion = m_rotation = 0;
                m_scale = 1;
            }
            m_points[manipulatorId] = location;
        }

        public void ProcessMove(uint manipulatorId, PointF location)
        {
            if (!m_points.ContainsKey(manipulatorId))
                return;

            List<PointF> before = m_points.Values.ToList();
            m_points[manipulatorId] = location;
            List<PointF> after = m_points.Values.ToList();

            PointF c0 = Centroid(before), c1 = Centroid(after);
            float r0 = before.Average(p => Distance(p, c0)), r1 = after.Average(p => Distance(p, c1));
            double turn = 0;
            for (int i = 0; i < before.Count; i++)
            {
                double a = Math.Atan2(after[i].Y - c1.Y, after[i].X - c1.X) - Math.Atan2(before[i].Y - c0.Y, before[i].X - c0.X);
                turn += Math.Atan2(Math.Sin(a), Math.Cos(a));
            }

            float dx = Has(ProcessorManipulations.TRANSLATE_X) ? c1.X - c0.X : 0;
            float dy = Has(ProcessorManipulations.TRANSLATE_Y) ? c1.Y - c0.Y : 0;
            bool scales = Has(ProcessorManipulations.SCALE) && r0 > 0;
            float scale = scales ? r1 / r0 : 1;
            float expansion = scales ? r1 - r0 : 0;
            float rotation = Has(ProcessorManipulations.ROTATE) && before.Count > 1 ? (float)(turn / before.Count) : 0;

            m_translationX += dx;
            m_translationY += dy;
            m_scale *= scale;
            m_expansion += expansion;
            m_rotation += rotation;

            if (ManipulationDelta != null)
                ManipulationDelta(this, new ManipulationDeltaEventArgs(c1.X, c1.Y, dx, dy, scale, expansion, rotation,
                    m_translationX, m_translationY, m_scale, m_expansion, m_rotation));
        }

        public void ProcessUp(uint manipulatorId, PointF location)
        {
            if (!m_points.ContainsKey(manipulatorId))
                return;

            ProcessMove(manipulatorId, location);
            m_points.Remove(manipulatorId);

            if (m_points.Count == 0 && ManipulationCompleted != null)
                ManipulationCompleted(this, new ManipulationCompletedEventArgs(location.X, location.Y,
                    m_translationX, m_translationY, m_scale, m_expansion, m_rotation));
        }

        private bool Has(ProcessorManipulations manipulation)
        {
            return (m_manipulations & manipulation) != 0;
        }

        private static PointF Centroid(List<PointF> points)
        {
            return new PointF(points.Average(p => p.X), points.Average(p => p.Y));
        }

        private static float Distance(PointF p, PointF c)
        {
            return (float)Math.Sqrt((p.X - c.X) * (p.X - c.X) + (p.Y - c.Y) * (p.Y - c.Y));
        }
    }
}
