/*
 * Creates objects of a type fixed at construction by reflection, gives each one the clone of a
 * stored property set and runs the object's own set-up step when it is a FilledObject. The factory
 * also reports whether it holds a BGPageSource, which alone decides IsBLOB.
 */
#region Using directives
using System;
using System.Reflection;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Property;
using EldeVel.Utility;
#endregion
namespace EldeVel.Model.Factory
{
	public class SimpleObjectCreationFactory : CreationFactory
	{

		#region Constructors

		public SimpleObjectCreationFactory(System.Type newObjectType, BGPageSource BLOBsrc, AbstractPropertySet prop)
		{
			m_ObjectType = newObjectType;
			m_Prop = prop;
			m_BLOBsrc = BLOBsrc;
		}

		#endregion


        protected Type m_ObjectType;
        protected BGPageSource m_BLOBsrc;
        protected AbstractPropertySet m_Prop;

		public override System.Collections.Generic.List<ObjectWithProperties> GetNewInstance()
		{
			// Built from the type's assembly display name and full type name, so the type needs a
			// public parameterless constructor; each call makes one new object.
			object createdObject = AppDomain.CurrentDomain.CreateInstanceAndUnwrap(Assembly.GetAssembly(m_ObjectType).ToString(),
			                                                                       m_ObjectType.ToString());

			if (createdObject is ObjectWithProperties && m_Prop != null)
				(createdObject as ObjectWithProperties).Properties = m_Prop.Clone();

            if (createdObject is FilledObject)
                (createdObject as FilledObject).CreateObject();

			// The created type must derive from ObjectWithProperties, otherwise this cast throws
			// InvalidCastException.
			return new System.Collections.Generic.List<ObjectWithProperties> { (ObjectWithProperties)createdObject };
		}

		public override System.Type GetInstanceType()
		{
			return m_ObjectType;
		}

		public override bool IsBLOB()
		{
			return (m_BLOBsrc == null) ? false : true;
		}
		
		public override BGPageSource GetBLOBSource()
		{
			return m_BLOBsrc;
		}

    }
}
