using EldeVel.Model;
using EldeVel.Model.Abstractions;
using System.Collections.Generic;
using EldeVel.DocumentLoadSave.XMLBuilder;

namespace EldeVel.DocumentLoadSave
{
    /// <summary>
    /// Wrapper helper class. Need when we need to call a constructor that contains a parameter with <see cref="List{ObjectWithProperties}"/> type.
    /// It must be a class, becase <see cref="BaseBuilder{Wrapper}.GetEmptyValue()"/> can return null
    /// </summary>
    internal sealed class Wrapper
    {
        private List<ObjectWithProperties> m_Object;

        public Wrapper(List<ObjectWithProperties> pObject)
        {
            m_Object = pObject;
        }
        public List<ObjectWithProperties> Object
        {
            get
            {
                return m_Object;
            }
            set
            {
                m_Object = value;
            }
        }
    }
}
