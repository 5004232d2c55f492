using System;
using System.Collections.Generic;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Factory;

namespace EldeVel
{
    /// <summary>
    /// Hands already built objects (such as pasted ones) to the create command as they are.
    /// </summary>
    public sealed class SimpleObjectsCreationFactory : CreationFactory
    {
        private readonly List<ObjectWithProperties> m_Objects;

        public SimpleObjectsCreationFactory(List<ObjectWithProperties> pObjects)
        {
            m_Objects = pObjects;
        }

        public override Type GetInstanceType()
        {
            return typeof(List<ObjectWithProperties>);
        }

        public override List<ObjectWithProperties> GetNewInstance()
        {
            return m_Objects;
        }
    }
}
