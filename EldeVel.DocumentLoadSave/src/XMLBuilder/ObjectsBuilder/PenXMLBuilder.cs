/*
 * Serializes Pen objects using the inherited marker layout without changes.
 */
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	internal sealed class PenXMLBuilder : BaseMarkerXMLBuilder<Pen>
	{
	}
}
