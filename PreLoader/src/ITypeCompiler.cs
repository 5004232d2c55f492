/*
 * Contract for preparing the methods of one given type.
 */
using System;

namespace PreLoader
{
  interface ITypeCompiler
  {
    void Compile(Type type);
  }
}
