using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PreLoader
{
  /// <summary>
  /// Prepares each declared method of a type so its native code exists before first call.
  /// </summary>
  class DefaultTypeCompiler : ITypeCompiler
  {
    private void CompileMethod(MethodInfo method)
    {
      //see if method has a DllImport attribute. if so do not prepare it.
      //it will causes an exception
      object[] attributes = method.GetCustomAttributes(typeof(DllImportAttribute), false);

      // Abstract, open generic and DllImport methods have no preparable body and would make
      // PrepareMethod throw.
      bool canPrepare = (!method.IsAbstract &&
        !method.IsGenericMethodDefinition &&
        !method.ContainsGenericParameters &&
        (attributes == null || !(attributes.Length > 0)));

      if (canPrepare)
      {
        try
        {
          RuntimeHelpers.PrepareMethod(method.MethodHandle);
        }
        catch (Exception ex)
        {
          // One failing method is logged and the remaining methods still run.
          PreloaderTrace.TraceError(ex);
        }
      }
    }

    public void Compile(Type type)
    {
      // Interfaces hold no bodies, and open generic types need type arguments first.
      if (type.IsInterface || type.IsGenericTypeDefinition)
      {
        return;
      }

      MethodInfo[] methods = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
      
      //compile all methods of the type
      foreach (MethodInfo method in methods)
      {
        this.CompileMethod(method);
      }

    }

  }
}
