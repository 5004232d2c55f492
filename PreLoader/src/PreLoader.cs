/*
 * Walks the dependency graph of three fixed starting assemblies, then asks a type compiler to
 * prepare each type that loads in every assembly found, so their methods are compiled before first
 * use. LoadAssemblies drives the run: GetAssembliesToLoad collects assemblies through
 * LoadAssembly, and CompileAssembly handles each one. Progress moves from 0 to 100, raising
 * ProgressChanged on each set and Finished at the end. Cancel sets a flag that both the collection
 * loop and the compile loop check between steps.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Security;
using EldeVel.Utility.Logger;

namespace PreLoader
{
  internal sealed class PreLoader
  {
    /// <summary>
    /// Set by Cancel and read between steps; it stops further work, but LoadAssemblies still
    /// reports 100 and raises Finished.
    /// </summary>
    private bool m_cancelled;
    /// <summary>
    /// Percentage from 0 to 100; SetProgress rejects anything larger.
    /// </summary>
    private uint m_progress;

    public PreLoader()
    {
      m_progress = 0;
      m_cancelled = false;
    }

    public uint Progress
    {
      get
      {
        return m_progress;
      }
      private set
      {
        SetProgress(value);
      }
    }
       
    public event EventHandler Finished;
    public event EventHandler ProgressChanged;
   
    /// <summary>
    /// Only sets the flag, so the assembly or stack entry being handled at that moment finishes
    /// first.
    /// </summary>
    public void Cancel()
    {
      this.m_cancelled = true;
    }
   
    public void LoadAssemblies()
    {
      // If the run was cancelled during collection this array is empty, so the loop below never
      // runs and progress goes straight to 100.
      Assembly[] assembliesToLoad = GetAssembliesToLoad();
      
      // determine increment
      float tmpProgress = 0;
      // Share of the percentage per assembly; for example, 8 assemblies give 12.5.
      float progressFactor = 100.0f / assembliesToLoad.Length;

      foreach (Assembly assembly in assembliesToLoad)
      {  
        if (m_cancelled)
        {
          break;
        }

        CompileAssembly(assembly);
        
        //inc progress
        tmpProgress += progressFactor;
        // Progress is only set once the running total passes the last reported value by more than
        // one, so events fire about once per whole percent: with factor 12.5, totals 12.5 and 25
        // report 12 and 25, and with 300 assemblies (factor about 0.33) the first report of 1
        // comes at a total of about 1.33.
        if (((float)(Progress + 1)) < tmpProgress)
        {
          Progress = Convert.ToUInt32(Math.Floor(tmpProgress));
        }
      }         
      
      // Reached even after cancellation, so listeners see 100 before Finished.
      Progress = 100;

      InvokeFinished(EventArgs.Empty);
    }

    private void SetProgress(uint newProgress)
    {        
      if (newProgress > 100)
        throw new ArgumentOutOfRangeException("newProgress", "newProgress can not be greater than 100");

      m_progress = newProgress;


      // Raised on every set, even when the value has not changed.
      InvokeProgressChanged(EventArgs.Empty);
    }
       
    /// <summary>
    /// When some types cannot be loaded, the types that did load are still compiled.
    /// </summary>
    private void CompileAssembly(Assembly assembly)
    {        
      if (assembly == null)
        throw new ArgumentNullException("assembly");

      ITypeCompiler compiler;
      Type[] types;
      try
      {
        // GetTypes throws ReflectionTypeLoadException when any type fails to load; its Types array
        // still holds the types that did load, with null in the failed slots.
        types = assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException ex)
      {
        EldeVelLogManager.Logger.LogInfo(string.Format("Some types of \"{0}\" could not be loaded: {1}", assembly.FullName, ex.Message));
        types = ex.Types;
      }
      foreach (Type type in types)
      {
        // Null marks a type that failed to load in the catch above.
        if (type == null)
          continue;
        EldeVelLogManager.Logger.LogInfo(string.Format("Compiling type \"{0}\"", type.FullName));
        
        //use type compiler to compile type
        compiler = new DefaultTypeCompiler();
        try
        {
          // A fresh DefaultTypeCompiler is created for each type, and catching here keeps one
          // failing type from stopping the rest of the assembly.
          compiler.Compile(type);
        }
        catch (Exception ex)
        {
          // A type whose members name a type that cannot be loaded is logged and skipped.
          PreloaderTrace.TraceError(ex);
        }
      }
    }
        
    private Assembly[] GetAssembliesToLoad()
    {      
      var designerAssemblies = new[]
      {
        "Microsoft.Ink.Analysis, Version=1.7.6223.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
        "PresentationFramework.Classic, Version=3.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35",
        "EldeVel.exe"
      };

      // Keyed by full name, so each assembly is recorded and its references are walked only once,
      // which also ends reference cycles.
      var assemblyDictionary = new Dictionary<string, Assembly>();
      var assemblyStack = new Stack<Assembly>();
            
      for (int i = 0; i < designerAssemblies.Length; i++)
      {
        // LoadAssembly may return null; such entries are pushed anyway and dropped when popped.
        assemblyStack.Push(this.LoadAssembly(designerAssemblies[i]));
      }
            
      //pop the first assembly of the stack and put all dependencies into the assmebly stack wich have not been added jet
      while (assemblyStack.Count > 0)
      {
        //abort if cancelled
        if (m_cancelled)
        {
          // Nothing collected so far is returned.
          return new Assembly[0]; //return empty list
        }

        Assembly currentAssembly = assemblyStack.Pop();

        //if assembly has not been added yet, add it                  
        if (currentAssembly != null && currentAssembly.FullName != null && !assemblyDictionary.ContainsKey(currentAssembly.FullName))
        {
          assemblyDictionary.Add(currentAssembly.FullName, currentAssembly);
                    
          //push all referenced assemblies into assemblyStack
          foreach (AssemblyName name in currentAssembly.GetReferencedAssemblies())
          {
            // Every referenced name is loaded here, even ones already in the dictionary;
            // duplicates are only filtered when popped.
            assemblyStack.Push(this.LoadAssembly(name.FullName));
          }                    
        }
      }
      
      Assembly[] values = new Assembly[assemblyDictionary.Values.Count];
      assemblyDictionary.Values.CopyTo(values, 0);
      return values;      
    }
    
    private void InvokeFinished(EventArgs e)
    {
      // Setting Progress raises ProgressChanged, so that event comes before the Finished handlers
      // run.
      if (this.Progress != 100)
      {
        this.Progress = 100;
      }

      // Copied to a local so the null check and the call use the same delegate.
      EventHandler handler = this.Finished;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    private void InvokeProgressChanged(EventArgs e)
    {
      EventHandler handler = this.ProgressChanged;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    private Assembly LoadAssembly(string assemblyName)
    {
      if (assemblyName == null)
      {
        throw new ArgumentNullException("assemblyName");
      }
      if (assemblyName.Length == 0)
      {
        throw new ArgumentException("assemblyName can not be empty string", "assemblyName");
      }
            
      Assembly assembly = null;

      //try loading it (implicitly by name which tries to find the assembly in gac or in current directory)
      try
      {
        // Treats the string as an assembly display name.
        assembly = Assembly.Load(assemblyName);        
      }
      catch (FileLoadException ex)
      {
        PreloaderTrace.TraceError(ex);
      }
      catch (FileNotFoundException ex)
      {                          
        PreloaderTrace.TraceError(ex);
      }
      catch (BadImageFormatException ex)
      {        
        PreloaderTrace.TraceError(ex);
      }      

      //try loading it explicitly from the current directory
      if (assembly == null)
      {
        try
        {
          // Falls back to treating the string as a file path, which is resolved against the
          // current directory when it is relative, as with the plain file name among the starting
          // names.
          assembly = Assembly.LoadFrom(assemblyName);          
        }
        catch (FileLoadException ex)
        {          
          PreloaderTrace.TraceError(ex);
        }
        catch (FileNotFoundException ex)
        {          
          PreloaderTrace.TraceError(ex);
        }
        catch (BadImageFormatException ex)
        {          
          PreloaderTrace.TraceError(ex);
        }
        catch (SecurityException ex)
        {          
          PreloaderTrace.TraceError(ex);
        }                
      }

      // Null when both attempts failed with one of the caught exception types; any other exception
      // propagates to the caller.
      return assembly;
    }
  }
}
