/*
 * Restricts the base builder to AbstractObject types without adding any output.
 */
using EldeVel.DocumentLoadSave.XMLBuilder;
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
	internal abstract class AbstractObjectXMLBuilderTmpl<T> : BaseXMLBuilderTmpl<T>
		where T : Model.Abstractions.AbstractObject
	{
	}
}
