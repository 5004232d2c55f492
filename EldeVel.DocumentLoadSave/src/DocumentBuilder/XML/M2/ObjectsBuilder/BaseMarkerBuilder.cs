using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using EldeVel.Model.Drawn;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Property;
using EldeVel.Utility;
using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.DocumentLoadSave.M3;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder
{
    #region class BaseMarkerBuilder

    /// <summary>
    /// Base Builder for markers of type BaseMarker.
    /// </summary>
    /// <typeparam name="T"> Object type. </typeparam>
    internal abstract class BaseMarkerBuilder<T> : ObjectWithPropertiesBuilderTmpl<T> where T : BaseMarker, new()
    {
        protected override T BuildObjectInternal(DocumentBuilderArgs pBuilderArgs, XmlNode node)
        {
            // build instance of pen object
            T markerObj = base.BuildObjectInternal(pBuilderArgs, node);

            //read points from the Objects node.
            List<AbstractLine> abstractLines = this.GetChildNodeValue<List<AbstractLine>>(pBuilderArgs, node, "Objects");

            // Lines are chained: the first line gives both ends, each later line only its end
            // point, so n lines give n+1 points.
            List<PointF> points = new List<PointF>(abstractLines.Count);

            foreach (AbstractLine line in abstractLines)
            {
                // IndexOf searches by equality, so a later line equal to the first also adds its
                // start point.
                if (abstractLines.IndexOf(line) == 0)
                {
                    points.Add(new PointF(line.Point1.X, line.Point1.Y));
                }
                points.Add(new PointF(line.Point2.X, line.Point2.Y));
            }

            markerObj.Points = points;

            return markerObj;
        }

        #region BaseDefaultConstructorBuilder implementation

        /// <summary>
        /// Creates a new instance of PenMarker.
        /// </summary>
        /// <returns> Newly created instance. </returns>
        protected override T CreateInstance()
        {
            return new T();
        }

        /// <summary>
        /// Gets a PenMarker with the Id and Type values only.
        /// </summary>
        /// <returns> Default PenMarker object. </returns>
        protected override T GetEmptyValue()
        {
            // The empty value is a new default marker, not null.
            return new T();
        }

        #endregion
    }

    #endregion class BaseMarkerBuilder
}
