/*
 * Creates a fresh TType by reflection in the current application domain. It gives the new object a
 * clone of the configured property set when one exists, builds the parts of filled objects, and
 * returns the object alone in a list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Property;

namespace EldeVel.Model.Factory
{
	public sealed class SimpleObjectCreationFactory<TType> : CreationFactory
		where TType : ObjectWithProperties
	{
		#region .ctor
        public SimpleObjectCreationFactory(BGPageSource pBLOBSrc, AbstractPropertySet pPropertySet)
		{
			m_PropertySet = pPropertySet;
			m_BLOBSrc = pBLOBSrc;
			m_ObjectType = typeof(TType);
		}
		#endregion

		#region Fields
		private readonly BGPageSource m_BLOBSrc;
		private readonly Type m_ObjectType;
		private readonly AbstractPropertySet m_PropertySet;
		#endregion

		public override Type GetInstanceType()
		{
			return m_ObjectType;
		}

		public override List<ObjectWithProperties> GetNewInstance()
		{
			// This is the most basic creation mechanism.
			// Objects of classes such as Line and Autoshapes are created with such mechanism.

			ObjectWithProperties retVal = 
				(ObjectWithProperties)AppDomain.CurrentDomain.CreateInstanceAndUnwrap( Assembly.GetAssembly( m_ObjectType ).ToString(),m_ObjectType.ToString());
			if (m_PropertySet != null)
				retVal.Properties = m_PropertySet.Clone();

			if (retVal is FilledObject)
				((FilledObject)retVal).CreateObject();

		    var returnedList = new List<ObjectWithProperties>() {retVal};

			return returnedList;
		}
	}
}
