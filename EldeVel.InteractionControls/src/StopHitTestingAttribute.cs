/*
 * Marks a class whose instances should not take part in interaction hit testing.
 */
using System;
using System.Windows;

namespace EldeVel.InteractionControls
{
    /// <summary>
    /// If child element should NOT be active, it must by marked with that attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class StopHitTestingAttribute : Attribute
    {
        /// <summary>
        /// Check, whether StopHitTestingAttribute is added to concrete type.
        /// </summary>
        /// <param name="obj">object to check</param>
        /// <returns>true if marked</returns>
        public static bool IsTypeContainsAttribute(Object obj)
        {
            // Only the object's exact runtime type is checked, and the attribute is not inherited,
            // so a subclass of a marked class counts as unmarked. A null obj throws.
            Type attrType = typeof(StopHitTestingAttribute);
            object[] attributes = obj.GetType().GetCustomAttributes(attrType, false);
            if (attributes == null || attributes.Length == 0) return false;
            return true;
        }
    }
}
