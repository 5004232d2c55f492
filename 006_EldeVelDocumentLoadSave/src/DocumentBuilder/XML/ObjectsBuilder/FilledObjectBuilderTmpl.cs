using EldeVel.Model.Abstractions;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal class FilledObjectBuilderTmpl<T> : ObjectWithPropertiesBuilderTmpl<T> where T : FilledObject, new()
    {
        #region Overrides of ObjectWithPropertiesBuilderTmpl<T>
        protected override T CreateInstance()
        {
            return new T();
        }

        protected override T GetEmptyValue()
        {
            return new T();
        }
        #endregion
    }
}
