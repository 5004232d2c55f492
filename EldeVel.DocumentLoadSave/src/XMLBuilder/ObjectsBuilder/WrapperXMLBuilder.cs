using System;
using System.Xml;
using EldeVel.Model;
using EldeVel.Model.Abstractions;
using EldeVel.DocumentLoadSave.XMLBuilder;
using EldeVel.DocumentLoadSave.M3;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    /// <summary>
    /// Writes a Wrapper as an array of typed elements, each with an xsi type attribute so it can be
    /// read back.
    /// </summary>
    internal sealed class WrapperXMLBuilder : BaseXMLBuilderTmpl<Wrapper>
    {
        /// <summary>
        /// Creates an XmlElement from specified object using
        /// specified args.
        /// </summary>
        /// <param name="pBuilderArgs"> XML Builder arguments. </param>
        /// <param name="pParent"> Parent xml node. </param>
        /// <param name="pElementName"> Element name. </param>
        /// <param name="pObject"> Object to serialize. </param>
        /// <returns> Created XmlElement. </returns>
        public override XmlElement CreateElement(
            XMLBuilderArgs pBuilderArgs,
            XmlNode pParent,
            string pElementName,
            Wrapper pObject)
        {
            // parse the base class
            pBuilderArgs.CurrSaveProgress = 0;
            // The namespace attributes below use this same 0 to 1 limited args.
            XMLBuilderArgs builderArgs = pBuilderArgs.GetLimitedBuilderArgs(1);
            XmlElement wrapperNode = base.CreateElement(builderArgs, pParent, pElementName, pObject);

            //write namespace and type attributes
            this.BuildAttribute(builderArgs, wrapperNode, m_XSD_NAMESPACE_DECL, m_XMLNS_NS, m_XSD_NS);
            this.BuildAttribute(builderArgs, wrapperNode, m_XSI_NAMESPACE_DECL, m_XMLNS_NS, m_XSI_NS);

            // parse the "Object"
            pBuilderArgs.CurrSaveProgress = 2;
            // An empty list writes only the wrapper element and its namespace attributes.
            if (pObject.Object.Count > 0)
            {
                // scale save progress
                decimal stepSaveProgress = 98m / pObject.Object.Count;

                // Each object gets an equal share of the 98 points after the first 2, e.g. 4
                // objects get 24.5 each, ending at 100.
                decimal currSaveProgress;
                XMLBuilderArgs objectBuilderArgs;

                // save each object in list.
                foreach (ObjectWithProperties obj in pObject.Object)
                {
                    // pass limited args to this object builder
                    currSaveProgress = pBuilderArgs.CurrSaveProgress + stepSaveProgress;
                    objectBuilderArgs = pBuilderArgs.GetLimitedBuilderArgs(currSaveProgress);

                    // Here we take care of other objects that are not inside the Page container (Graphic node).
                    XmlElement objectNode = BuildElement(objectBuilderArgs, wrapperNode, m_ANYTYPE_NODE, obj);

                    // write appropriate type attribute
                    this.BuildTypeAttribute(objectBuilderArgs, objectNode, DocumentLoadSave.M3.ModelTypes.Instance.GetXMLElementName(obj.GetType()));

                    // update save progress
                    pBuilderArgs.CurrSaveProgress = currSaveProgress;
                }
            }

            // done
            pBuilderArgs.CurrSaveProgress = 100;
            return wrapperNode;
        }
    }
}
