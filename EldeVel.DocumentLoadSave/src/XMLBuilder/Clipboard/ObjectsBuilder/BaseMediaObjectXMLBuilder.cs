/*
 * Writes a media object as an XML element: first the base builder's element, then an m_bLoop child
 * from Loop and an m_pFileName child from FileName.
 */
using System.Xml;
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.XMLBuilder.Clipboard.ObjectsBuilder
{
    /// <summary>
    /// Provides methods for creating and disposing main page object and their children.
    /// </summary>
    internal abstract class BaseMediaObjectXMLBuilder<T>
        : AbstractBLOBObjectXMLBuilderTmpl<T>
        where T : BaseMediaObject
    {
        public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, T pObject)
        {
            pBuilderArgs.CurrSaveProgress = 0;
            // Each step gets builder args limited to 32, 65 and 99, and the parent's progress
            // moves to 33, 66 and then 100 after the step, so it only climbs.
            XMLBuilderArgs lSubBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(32);
            XmlElement lElement = base.CreateElement(lSubBuilderArgs, pParent, pElementName, pObject);
            pBuilderArgs.CurrSaveProgress = 33;

            lSubBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(65);
            BuildElement(lSubBuilderArgs, lElement, "m_bLoop", pObject.Loop);
            pBuilderArgs.CurrSaveProgress = 66;

            lSubBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
            BuildElement(lSubBuilderArgs, lElement, "m_pFileName", pObject.FileName);
            pBuilderArgs.CurrSaveProgress = 100;

            return lElement;
        }
    }
}
