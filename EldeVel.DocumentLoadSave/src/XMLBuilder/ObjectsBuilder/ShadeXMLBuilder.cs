/*
 * Writes a shade as XML: base content, a ShadeType child, and a ShadeColor element holding R, G
 * and B children. Save progress is advanced through uneven bands between steps.
 */
namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    using EldeVel.Model.Abstractions;
    using System.Xml;

    internal sealed class ShadeXMLBuilder : AbstractObjectXMLBuilderTmpl<Shade>
    {
        public override XmlElement CreateElement(XMLBuilderArgs builderArgs, XmlNode parent, string elementName, Shade obj)
        {
            XMLBuilderArgs aLimitedBuilderArgs;

            builderArgs.CurrSaveProgress = 0;
            // Bands are 0–32 base, 33–65 type, 66–69 the empty color element, then 70–79, 80–89
            // and 90–99 for R, G and B.
            aLimitedBuilderArgs = builderArgs.GetLimitedBuilderArgs(32);
            var aResult = base.CreateElement(aLimitedBuilderArgs, parent, elementName, obj);

            builderArgs.CurrSaveProgress = 33;
            aLimitedBuilderArgs = builderArgs.GetLimitedBuilderArgs(65);
            BuildElement(aLimitedBuilderArgs, aResult, "ShadeType", obj.ShadeType);

            builderArgs.CurrSaveProgress = 66;
            aLimitedBuilderArgs = builderArgs.GetLimitedBuilderArgs(69);
            // This overload takes no value and returns the new ShadeColor element, which becomes
            // the parent for the three channel elements below.
            var aColorElement = BuildElement(aLimitedBuilderArgs, aResult, "ShadeColor");

            builderArgs.CurrSaveProgress = 70;
            aLimitedBuilderArgs = builderArgs.GetLimitedBuilderArgs(79);
            // Only the R, G and B channels of ShadeColor are written, each as its own child
            // element.
            BuildElement(aLimitedBuilderArgs, aColorElement, "R", obj.ShadeColor.R);

            builderArgs.CurrSaveProgress = 80;
            aLimitedBuilderArgs = builderArgs.GetLimitedBuilderArgs(89);
            BuildElement(aLimitedBuilderArgs, aColorElement, "G", obj.ShadeColor.G);

            builderArgs.CurrSaveProgress = 90;
            aLimitedBuilderArgs = builderArgs.GetLimitedBuilderArgs(99);
            BuildElement(aLimitedBuilderArgs, aColorElement, "B", obj.ShadeColor.B);

            // Progress reaches 100 after the last channel element is written.
            builderArgs.CurrSaveProgress = 100;
            return aResult;
        }
    }
}
