/*
 * Writes a PointF as an element with X and Y children and splits its progress into thirds: the
 * base element up to 33, X up to 66 and Y up to 100.
 */
using System.Drawing;
using System.Xml;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class PointFXMLBuilder : BaseXMLBuilderTmpl<PointF>
    {
        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, PointF pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0;

            // Each step gets args limited from the current progress to the given maximum. Progress
            // must be advanced before the next GetLimitedBuilderArgs call, which requires a
            // maximum above the current progress.
            var args = pBuilderArgs.GetLimitedBuilderArgs(32M);
            var element = base.CreateElement(args, pParent, pElementName, pObject);
            pBuilderArgs.CurrSaveProgress = 33M;

            args = pBuilderArgs.GetLimitedBuilderArgs(65M); // last value - "66" assigned at the next lvl building
            BuildElement(args, element, "X", pObject.X);
            pBuilderArgs.CurrSaveProgress = 66M;

            args = pBuilderArgs.GetLimitedBuilderArgs(99M); // last value - "100" assigned at the end of this method
            BuildElement(args, element, "Y", pObject.Y);
            pBuilderArgs.CurrSaveProgress = 100M;
            return element;
        }
    }
}
