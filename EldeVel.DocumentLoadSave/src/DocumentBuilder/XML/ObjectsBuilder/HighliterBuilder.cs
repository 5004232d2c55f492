/*
 * Builds Highliter objects wholly through the generic marker builder, adding nothing.
 */
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal sealed class HighliterBuilder : BaseMarkerBuilder<Highliter>
    {
    }
}
