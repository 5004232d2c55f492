using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EldeVel.Model.SingletonRepository;
using Xunit;

namespace EldeVel.Tests
{
    /// <summary>A capture that the capture toolbar puts on the clipboard reaches the main form's page.</summary>
    public class CaptureClipboardTests
    {
        [Fact]
        public void ACaptureOnTheClipboardMakesItsNewPage()
        {
            // The one main form of the process, started by the menu tests.
            typeof(MainFormTests).GetField("Form", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            int pages = ServiceManager.GetController().GetPagesCount();

            // As the capture toolbar's CopyToClipboard does.
            DataObject data = new DataObject();
            Bitmap capture = new Bitmap(40, 30);
            data.SetData("PNSClipboardImage", capture);
            data.SetData("PNSClipboardNewPage", true);
            data.SetData("PNSClipboardIsActual", true);
            Clipboard.SetDataObject(data);

            for (DateTime end = DateTime.Now.AddSeconds(5); ServiceManager.GetController().GetPagesCount() == pages && DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
            Assert.Equal(pages + 1, ServiceManager.GetController().GetPagesCount());
            Assert.False((bool)Clipboard.GetDataObject().GetData("PNSClipboardIsActual"));
        }
    }
}
