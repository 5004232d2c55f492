namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	internal sealed class VideoXMLBuilder : BaseMediaObjectXMLBuilder<Model.Drawn.Video>
	{
	}
}
