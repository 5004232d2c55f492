namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	/// <summary>
	/// Adds the control's size, which the M3 VideoBuilder gives the reopened object's control.
	/// </summary>
	internal sealed class VideoXMLBuilder : BaseMediaObjectXMLBuilder<Model.Drawn.Video>
	{
		protected override System.Xml.XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, System.Xml.XmlNode pParent, string pElementName,
			Model.Drawn.Video pObject, string pTmpFileName, string pOrigFileName)
		{
			System.Xml.XmlElement result = base.CreateElement(pBuilderArgs, pParent, pElementName, pObject, pTmpFileName, pOrigFileName);
			BuildElement(pBuilderArgs, result, VideoConsts.VideoControlSize, pObject.MediaControlSize);
			return result;
		}
	}
}
