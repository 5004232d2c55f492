/*
 * Writes a Size as an element with Width and Height children, splitting progress in thirds: base
 * fields limited to 32 then mark 33, Width to 65 then 66, Height to 99 then 100.
 */
using System.Drawing;
using System.Xml;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class SizeXMLBuilder : BaseXMLBuilderTmpl<Size>
    {
        #region Overrides of BaseXMLBuilderTmpl<Size>

        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, Size pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0;
            var limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(32);
            var node = base.CreateElement(limitedBuilderArgs, pParent, pElementName, pObject);
            pBuilderArgs.CurrSaveProgress = 33;

            limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(65);
            // Width is written before Height, so a reader meets them in that order.
            BuildElement(limitedBuilderArgs, node, "Width", pObject.Width);
            pBuilderArgs.CurrSaveProgress = 66;

            limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
            BuildElement(limitedBuilderArgs, node, "Height", pObject.Height);
            pBuilderArgs.CurrSaveProgress = 100;

            return node;
        }
        #endregion
    }
}
