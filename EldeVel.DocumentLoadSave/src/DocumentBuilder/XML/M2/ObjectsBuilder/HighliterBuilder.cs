using System.Xml;
using EldeVel.Model.Drawn;
using EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.M2.ObjectsBuilder
{
    /// <summary>
    /// Builder class for building a <see cref="Highliter"/> object from an Xml node.
    /// </summary>
    internal sealed class HighliterBuilder : BaseMarkerBuilder<Highliter>
    {
    }
}
