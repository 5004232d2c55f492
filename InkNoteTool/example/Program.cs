// Does what Office does with the ink note add-in, and no more: it loads the add-in into an Excel
// stand-in (stubs/Office), presses each of the add-in's toolbar buttons, unloads the add-in and
// prints what stands in the sheet. Ink comes from the drawing tool, which must be running.
using System;
using Extensibility;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        Excel.Application excel = new Excel.Application();
        InkNoteTool.Connect addIn = new InkNoteTool.Connect();
        Array custom = new object[0];
        addIn.OnConnection(excel, ext_ConnectMode.ext_cm_Startup, new COMAddIn(), ref custom);

        CommandBar bar = excel.CommandBars[ToolLocalizationCS.Locale.InkAwareToolbarCaption];
        for (int i = 1; i <= bar.Controls.Count; i++)
        {
            Console.WriteLine("Pressing " + bar.Controls[i].Caption);
            ((CommandBarButton)bar.Controls[i]).Execute();
        }
        addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);

        Console.WriteLine("Active cell: " + excel.ActiveCell.FormulaR1C1);
        foreach (Excel.Shape shape in ((Excel.Worksheet)excel.ActiveSheet).Shapes.Items)
        {
            Console.WriteLine("Shape {0}: {1} points, {2} shapes grouped, at ({3}, {4}) size {5} x {6}",
                shape.Name, shape.Points.Count, shape.GroupItems.Count, shape.Left, shape.Top, shape.Width, shape.Height);
        }
    }
}
