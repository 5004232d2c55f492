namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	internal sealed class FlashXMLBuilder : BaseMediaObjectXMLBuilder<Model.Drawn.Flash>
	{
	}
}
