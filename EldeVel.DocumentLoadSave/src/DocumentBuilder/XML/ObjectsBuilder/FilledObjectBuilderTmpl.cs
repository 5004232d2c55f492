using EldeVel.Model.Abstractions;

namespace EldeVel.DocumentLoadSave.DocumentBuilder.XML.ObjectsBuilder
{
    internal class FilledObjectBuilderTmpl<T> : ObjectWithPropertiesBuilderTmpl<T> where T : FilledObject, new()
    {
        #region Overrides of ObjectWithPropertiesBuilderTmpl<T>
        /// <summary>
        /// The file keeps no outline, so the shape builds its own parts and path here, as a new
        /// one does; the saved position, frame, scale and angle are read over it afterwards.
        /// </summary>
        protected override T CreateInstance()
        {
            T oResult = new T();
            oResult.CreateObject();
            return oResult;
        }

        protected override T GetEmptyValue()
        {
            return new T();
        }
        #endregion
    }
}
