using System;
using System.Collections.Generic;
using EldeVel.Model.Abstractions;

namespace EldeVel.Model.Factory
{
    /// <summary>
    /// Makes the objects that a create command puts on the page.
    /// </summary>
    public abstract class CreationFactory
    {
        public abstract Type GetInstanceType();

        public abstract List<ObjectWithProperties> GetNewInstance();

        public virtual bool IsBLOB()
        {
            return false;
        }

        public virtual BGPageSource GetBLOBSource()
        {
            return null;
        }
    }
}
