/*
 * Writes FancyPen objects wholly through the generic marker XML builder.
 */
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class FancyPenXMLBuilder : BaseMarkerXMLBuilder<FancyPen>
    {
    }
}
