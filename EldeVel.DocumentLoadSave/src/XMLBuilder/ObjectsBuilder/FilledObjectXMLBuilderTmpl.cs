/*
 * Adds no behavior of its own: filled objects are written by the properties builder, with T
 * restricted to FilledObject.
 */
using EldeVel.Model.Abstractions;
using EldeVel.Model.Property;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder {
	internal sealed class FilledObjectXMLBuilderTmpl<T>: ObjectWithPropertiesXMLBuilderTmpl<T>
		where T: FilledObject
	{ }
}
