/*
 * Writes a Bezier spline as an XML element, with the two end points and two control points as
 * child elements under the base element.
 */
namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    using EldeVel.Model.Abstractions;
    using System.Xml;

    internal sealed class BezierSpline2DXMLBuilder : AbstractObjectXMLBuilderTmpl<BezierSpline2D>
    {
        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, BezierSpline2D pObject)
        {
            XMLBuilderArgs aLimitedBuilderArgs;

            // Progress runs from 0 to 100 in five stages of 20. Before each nested call, the
            // stage's start goes into CurrSaveProgress and its top (19, 39, 59, 79, 99) is passed
            // to GetLimitedBuilderArgs. The nested builder works with the limited args it returns.
            pBuilderArgs.CurrSaveProgress = 0;
            aLimitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(19);
            var aResult = base.CreateElement(aLimitedBuilderArgs, pParent, pElementName, pObject);

            pBuilderArgs.CurrSaveProgress = 20;
            aLimitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(39);
            // Children are appended to aResult, so the base element must be built first.
            BuildElement(aLimitedBuilderArgs, aResult, "Point1", pObject.Point1);
            
            pBuilderArgs.CurrSaveProgress = 40;
            aLimitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(59);
            BuildElement(aLimitedBuilderArgs, aResult, "Point2", pObject.Point2);

            pBuilderArgs.CurrSaveProgress = 60;
            aLimitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(79);
            BuildElement(aLimitedBuilderArgs, aResult, "Control1", pObject.Control1);
            
            pBuilderArgs.CurrSaveProgress = 80;
            aLimitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
            BuildElement(aLimitedBuilderArgs, aResult, "Control2", pObject.Control2);

            // Progress is set to 100 only after all four points are written.
            pBuilderArgs.CurrSaveProgress = 100;
            return aResult;
        }
    }
}
