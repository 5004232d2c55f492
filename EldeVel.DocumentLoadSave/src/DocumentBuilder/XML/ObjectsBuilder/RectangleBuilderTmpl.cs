/*
 * Supplies the concrete rectangle type to the generic rectangle builder by returning new
 * AbstractRectangle instances.
 */
namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    using EldeVel.Model.Abstractions;

    internal class RectangleBuilderTmpl : AbstractRectangleBuilderTmpl<AbstractRectangle>
    {
        protected override AbstractRectangle CreateInstance()
        {
            return new AbstractRectangle();
        }

        /// <summary>
        /// The empty value is a new default rectangle, not a shared one.
        /// </summary>
        protected override AbstractRectangle GetEmptyValue()
        {
            return new AbstractRectangle();
        }
    }
}
