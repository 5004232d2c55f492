/*
 * Writes an AbstractShade to XML: first the base object element, then a ShadeType child.
 * CurrSaveProgress is set to 0, 50 and 100 around the two steps.
 */
using System.Xml;

using EldeVel.Model.Abstractions;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class AbstractShadeXMLBuilder : AbstractObjectXMLBuilderTmpl<AbstractShade>
    {
        public override XmlElement CreateElement( XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, AbstractShade pObject )
        {
            pBuilderArgs.CurrSaveProgress = 0;

            // Each step gets its own args object from GetLimitedBuilderArgs, 49 for the base
            // element and 99 for ShadeType, while the caller's args keep the overall progress.
            XMLBuilderArgs limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs( 49 );
            XmlElement createdNode = base.CreateElement( limitedBuilderArgs, pParent, pElementName, pObject );

            pBuilderArgs.CurrSaveProgress = 50;

            limitedBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs( 99 );
            BuildElement( limitedBuilderArgs, createdNode, AbstractShadeConsts.ShadeType, pObject.ShadeType );

            pBuilderArgs.CurrSaveProgress = 100;

            return createdNode;
        }
    }
}
