namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	/// <summary>
	/// Adds the control's size, which the M3 FlashBuilder gives the reopened object's control.
	/// </summary>
	internal sealed class FlashXMLBuilder : BaseMediaObjectXMLBuilder<Model.Drawn.Flash>
	{
		protected override System.Xml.XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, System.Xml.XmlNode pParent, string pElementName,
			Model.Drawn.Flash pObject, string pTmpFileName, string pOrigFileName)
		{
			System.Xml.XmlElement result = base.CreateElement(pBuilderArgs, pParent, pElementName, pObject, pTmpFileName, pOrigFileName);
			BuildElement(pBuilderArgs, result, FlashConsts.FlashControlSize, pObject.MediaControlSize);
			return result;
		}
	}
}
