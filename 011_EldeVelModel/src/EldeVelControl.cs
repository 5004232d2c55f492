using System.ComponentModel;

namespace EldeVel.Model
{
  internal class EldeVelControl
  {
    /// <summary>
    /// Created only by InitializeComponent; stays null until then, so Dispose checks for null.
    /// </summary>
    private IContainer components = null;

    protected void Dispose(bool disposing)
    {
      // Releases components only when called from Dispose, not from a finalizer path.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
    }

    void InitializeComponent()
    {
      components = new Container();
    }

  }
}
