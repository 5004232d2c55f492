namespace InkNoteTool
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using InkNote.Utility;
    using Microsoft.Office.Core;
    using Word = Microsoft.Office.Interop.Word;

    /// <summary>
    /// Word host: text is typed at the insertion point, ink is placed on the document's page in
    /// print layout view.
    /// </summary>
    public class WordObj : IOfficeObj
    {
        private Word.Application WordObject;
        private List<String> lstShapeName = new List<String>();
        private PointF m_BasePt;
        private float m_Scale;

        public int Version { get; set; }

        public WordObj(object application)
        {
            WordObject = (Word.Application)application;
        }

        /// <summary>The document keeps the layout of a Word version before 2010.</summary>
        public bool IsCompatMode
        {
            get { return WordObject.ActiveDocument.CompatibilityMode < 14; }
        }

        public int GetAppInformation(ref String strApp, ref int Version)
        {
            strApp = "word";
            Version = this.Version;
            return 1;
        }

        public int PreMakeText(INKAWAREINFO tInfo)
        {
            return 1;
        }

        public int MakeText(INKAWAREINFO tInfo, String strText)
        {
            WordObject.Selection.Font.Color = ShapeMaker.Rgb(tInfo.iColor);
            WordObject.Selection.TypeText(strText);
            return 1;
        }

        public int AfterMakeText(INKAWAREINFO tInfo)
        {
            return 1;
        }

        public int PreMakeImage(INKAWAREINFO tInfo)
        {
            if (WordObject.ActiveWindow.View.Type != Word.WdViewType.wdPrintView)
            {
                EldeVel.Utility.MessageBox.Show(ToolLocalizationCS.Locale.InkAwareMsgWordSettoPrintView, ToolLocalizationCS.Locale.InkAwareMsgCaption, MessageBoxButtons.OK, MessageBoxIcon.None);
                return 0;
            }
            m_BasePt = new PointF(WordObject.ActiveWindow.PointsToScreenPixelsX(0), WordObject.ActiveWindow.PointsToScreenPixelsY(0));
            m_Scale = (float)inkawarecommon.PanaPonit2OfficePoint * 100 / WordObject.ActiveWindow.View.Zoom.Percentage;
            lstShapeName = new List<String>();
            return 1;
        }

        public int MakeImage(INKAWAREINFO tInfo, PointF[] pts)
        {
            lstShapeName.Add(ShapeMaker.AddLines(WordObject.ActiveDocument.Shapes, tInfo, pts, m_BasePt, m_Scale));
            return 1;
        }

        public int MakeAutoShape(MsoAutoShapeType ShapeType, CustomShape tShapeDef, INKAWAREINFO tInfo, PointF[] pts)
        {
            lstShapeName.Add(ShapeMaker.AddAutoShape(WordObject.ActiveDocument.Shapes, ShapeType, tShapeDef, tInfo, pts, m_BasePt, m_Scale));
            return 1;
        }

        public int AfterMakeImage(INKAWAREINFO tInfo)
        {
            return MakeShapeGroup();
        }

        public int MakeShapeGroup()
        {
            return ShapeMaker.MakeGroup(WordObject.ActiveDocument.Shapes, lstShapeName);
        }
    }
}
