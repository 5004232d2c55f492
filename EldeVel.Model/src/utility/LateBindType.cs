using System;
using System.Reflection;

namespace EldeVel.Model.utility
{
  /// <summary>
  ///   Represents a base class for all types that will late bind to an COM class.
  /// </summary>
  public abstract class LateBindType
  {
    /// <summary>
    ///   The object bound to this class.
    /// </summary>
    protected object _Object;

    /// <summary>
    ///   Gets the type of class to late bind to.
    /// </summary>
    public abstract Type AssemblyType { get; }

    /// <summary>
    ///   Initializes a new instance of the LateBindType class.
    /// </summary>
    protected LateBindType()
    {
      // AssemblyType is virtual and read inside the base constructor; subclasses return a static
      // field, which is already set by then.
      if (AssemblyType == null)
      {
        throw new TypeLoadException(GetType().FullName);
      }
      _Object = null;
    }

    /// <summary>
    ///   Initializes a new instance of the LateBindType class.
    /// </summary>
    /// <param name="Object"> The object to bind to the class. </param>
    protected LateBindType(object Object)
    {
      if (AssemblyType == null)
      {
        throw new TypeLoadException(GetType().FullName);
      }
      // A null object makes the calls static, so only static members can then be reached.
      _Object = Object;
    }

    /// <summary>
    ///   Gets the bound object.
    /// </summary>
    public object AssemblyObject
    {
      get { return _Object; }
    }

    /// <summary>
    ///   Gets the a ConstructorInfo class matching the parameters passed.
    /// </summary>
    /// <param name="Params"> The parameters of the constructor. </param>
    /// <returns> The requested ConstructorInfo instance. </returns>
    protected ConstructorInfo GetConstructor(params Type[] Params)
    {
      // Matches public instance constructors only; returns null when no signature fits.
      return AssemblyType.GetConstructor(Params);
    }

    /// <summary>
    ///   Constructs an object of the bound type.
    /// </summary>
    /// <returns> The newly constructed object. </returns>
    protected object ConstructObject()
    {
      // Throws NullReferenceException if the type has no public parameterless constructor.
      ConstructorInfo constr = GetConstructor(new Type[] { });
      object o = constr.Invoke(new object[] { });
      return o;
    }

    /// <summary>
    ///   Invokes a method on the bound objects.
    /// </summary>
    /// <param name="Method"> The method name to invoke. </param>
    /// <param name="Params"> The parameters of the method. </param>
    /// <returns> The object returned by the method. </returns>
    protected object InvokeMethod(string Method, params object[] Params)
    {
      // Member names are resolved at runtime, so a misspelled name fails only when called, as
      // MissingMethodException.
      return AssemblyType.InvokeMember(Method, BindingFlags.InvokeMethod, Type.DefaultBinder, _Object, Params);
    }

    /// <summary>
    ///   Gets a property on the bound object.
    /// </summary>
    /// <param name="Property"> The name of the property to get. </param>
    /// <param name="Params"> The parameters to the method. </param>
    /// <returns> The value of the property. </returns>
    protected object GetProperty(string Property, params object[] Params)
    {
      // Index arguments are passed on; use none for a plain property.
      return AssemblyType.InvokeMember(Property, BindingFlags.GetProperty, Type.DefaultBinder, _Object, Params);
    }

    /// <summary>
    ///   Sets a property of the bound object.
    /// </summary>
    /// <param name="Property"> The name of the property to set. </param>
    /// <param name="Params"> The parameters to the method. </param>
    protected void SetProperty(string Property, params object[] Params)
    {
      AssemblyType.InvokeMember(Property, BindingFlags.SetProperty, Type.DefaultBinder, _Object, Params);
    }
  }
}
