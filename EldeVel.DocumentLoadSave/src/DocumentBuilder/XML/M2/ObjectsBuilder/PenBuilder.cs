/*
 * Builds Pen objects with the inherited marker building logic unchanged.
 */
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder
{
    internal sealed class PenBuilder : BaseMarkerBuilder<Pen>
    {
    }
}
