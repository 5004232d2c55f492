/*
 * Writes a line-end property value in two halves of progress: the base fields with limit 49, then
 * mark 50, and the End value with limit 99, then mark 100.
 */
using System.Xml;

using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model.Property;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class LineEndPropertyValueXMLBuilder : AbstractPropertyValueXMLBuilder<LineEndPropertyValue>
    {
        #region Overrides of AbstractPropertyValueXMLBuilder<LineEndPropertyValue>

        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, LineEndPropertyValue pObject)
        {
            // Progress restarts at 0 on each call, before any element is written.
            pBuilderArgs.CurrSaveProgress = 0;
            var limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
            var node = base.CreateElement(limitedBuilderArgs, pParent, pElementName, pObject);
            pBuilderArgs.CurrSaveProgress = 50;

            limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
            BuildElement(limitedBuilderArgs, node, "End", pObject.End);
            pBuilderArgs.CurrSaveProgress = 100;

            return node;
        }
        #endregion
    }
}
