/*
 * Writes Highliter objects wholly through the generic marker XML builder.
 */
using EldeVel.Model.Drawn;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
    internal sealed class HighliterXMLBuilder : BaseMarkerXMLBuilder<Highliter>
    {
    }
}
