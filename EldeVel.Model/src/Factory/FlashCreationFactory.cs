/*
 * Supplies a prebuilt Flash object. Each GetNewInstance call returns a new one-element list
 * holding that same instance, and GetInstanceType reports the instance's runtime type.
 */
using System;
using System.Collections.Generic;
using EldeVel.Model.Abstractions;
using EldeVel.Model.Drawn;

namespace EldeVel.Model.Factory
{
	public class FlashCreationFactory : CreationFactory
	{
		public FlashCreationFactory(Flash pFlash)
		{
			m_pFlash = pFlash;
		}
		#region Implementation of ICreationFactory
		public override List<ObjectWithProperties> GetNewInstance()
		{
            var returnedList = new List<ObjectWithProperties>() { m_pFlash };

            return returnedList;
		}

		public override Type GetInstanceType()
		{
			return m_pFlash.GetType();
		}
		#endregion

		#region Private data
		private readonly Flash m_pFlash;
		#endregion
	}
}
