/*
 * Writes a font-italic property value in two halves of progress: the base fields with limit 49,
 * then mark 50, and the Italic flag with limit 99, then mark 100.
 */
using System.Xml;

using EldeVel.DocumentLoadSave.Exceptions;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class FontItalicPropertyValueXMLBuilder : AbstractPropertyValueXMLBuilder<FontItalicPropertyValue>
    {
        #region Overrides of AbstractPropertyValueXMLBuilder<FontItalicPropertyValue>

        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, FontItalicPropertyValue pObject)
        {
            // Progress restarts at 0 on each call, before any element is written.
            pBuilderArgs.CurrSaveProgress = 0;
            var limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
            var node = base.CreateElement(limitedBuilderArgs, pParent, pElementName, pObject);
            pBuilderArgs.CurrSaveProgress = 50;

            // Each limit is one below the mark set after that step.
            limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
            BuildElement(limitedBuilderArgs, node, "Italic", pObject.Italic);
            pBuilderArgs.CurrSaveProgress = 100;

            return node;
        }
        #endregion
    }
}
