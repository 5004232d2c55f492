/*
 * Writes a line-weight property value: the base fields fill progress up to 50 and the Weight child
 * the rest up to 100, each nested step limited to one below its mark.
 */
using System.Xml;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class LineWeightPropertyValueXMLBuilder : AbstractPropertyValueXMLBuilder<LineWeightPropertyValue>
    {
        #region Overrides of AbstractPropertyValueXMLBuilder<LineWeightPropertyValue>

        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, LineWeightPropertyValue pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0;
            var limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
            var node = base.CreateElement(limitedBuilderArgs, pParent, pElementName, pObject);
            pBuilderArgs.CurrSaveProgress = 50;

            limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
            // Weight is the only child added beyond the base output.
            BuildElement(limitedBuilderArgs, node, "Weight", pObject.Weight);
            pBuilderArgs.CurrSaveProgress = 100;

            return node;
        }
        #endregion
    }
}
