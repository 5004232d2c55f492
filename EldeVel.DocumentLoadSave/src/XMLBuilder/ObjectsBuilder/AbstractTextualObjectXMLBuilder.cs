using System;
using System.Xml;
using EldeVel.Model;
using EldeVel.Model.Property;
using EldeVel.Model.Abstractions;
using EldeVel.Utility;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    #region class AbstractTextualObjectXMLBuilder

    /// <summary>
    /// XML Builder for <see cref="AbstractTextualObject"/> object.
    /// </summary>
    internal sealed class AbstractTextualObjectXMLBuilder : AbstractRectangleXMLBuilderTmpl<AbstractTextualObject>
    {
        #region AbstractXMLBuilder implementation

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
            AbstractTextualObject pObject)
        {
            // parse the base class
            pBuilderArgs.CurrSaveProgress = 0;
            // Progress is split into quarters: base 0 to 24, the two flip flags, then the text
            // from 75 to 99.
            XMLBuilderArgs builderArgs = pBuilderArgs.GetLimitedBuilderArgs(24);
            XmlElement textualObjNode = base.CreateElement(builderArgs, pParent, pElementName, pObject);

            // parse the "HorizontalFlipContent"
            pBuilderArgs.CurrSaveProgress = 25;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(49);
            // Element names here are the stored names "m_bHFlipped", "m_bVFlipped" and "Text"; the
            // region comments use other names.
            this.BuildElement(builderArgs, textualObjNode, "m_bHFlipped", pObject.HFlipped);

            // parse the "VerticalFlipContent"
            pBuilderArgs.CurrSaveProgress = 50;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(74);
            this.BuildElement(builderArgs, textualObjNode, "m_bVFlipped", pObject.VFlipped);

            // parse the "RTFText"
            pBuilderArgs.CurrSaveProgress = 75;
            builderArgs = pBuilderArgs.GetLimitedBuilderArgs(99);
            this.BuildElement(builderArgs, textualObjNode, "Text", pObject.RTFText);

            // done
            pBuilderArgs.CurrSaveProgress = 100;
            return textualObjNode;
        }

        #endregion AbstractXMLBuilder implementation
    }

    #endregion class AbstractTextualObjectXMLBuilder
}
