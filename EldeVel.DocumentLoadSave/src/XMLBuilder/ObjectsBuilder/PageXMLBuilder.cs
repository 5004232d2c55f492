/*
 * Writes a page to XML: the container part, the caption, an optional JPEG preview stored in the
 * zip, the preview path, and an optional background image. Progress is set at each step, with
 * child args limited to the next mark.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using EldeVel.Model;

namespace EldeVel.DocumentLoadSave.XMLBuilder.ObjectsBuilder
{
  internal sealed class PageXMLBuilder : BaseContainerObjectXMLBuilder<Page>
  {
    public override XmlElement CreateElement(XMLBuilderArgs pBuilderArgs, XmlNode pParent, string pElementName, Page pObject)
    {
      pBuilderArgs.CurrSaveProgress = 0M;
      XMLBuilderArgs pBuilderArgs1 = pBuilderArgs.GetLimitedBuilderArgs(24M);
      XmlElement xmlElement = base.CreateElement(pBuilderArgs1, pParent, pElementName, pObject);
      pBuilderArgs.CurrSaveProgress = 25M;
      XMLBuilderArgs limitedBuilderArgs1 = pBuilderArgs.GetLimitedBuilderArgs(49M);
      BuildElement(limitedBuilderArgs1, xmlElement, "Caption", pObject.Caption);
      pBuilderArgs.CurrSaveProgress = 50M;
      string fileName = null;
      // A preview is stored only when a zip writer exists and the page has one; otherwise fileName
      // stays null and m_pPreviewPath is still written with that null.
      if(limitedBuilderArgs1.ZipWriter != null && pObject.Preview != null)
      {
        MemoryStream memoryStream = new MemoryStream();
        pObject.Preview.Save(memoryStream, ImageFormat.Jpeg);
        // Rewinds the stream so the zip entry copies the JPEG from its start.
        memoryStream.Seek(0L, SeekOrigin.Begin);
        // Uses the 1-based page index, e.g. the page at index 2 becomes pagepreview-3.jpg under
        // data\.
        fileName = string.Format("pagepreview-{0}.jpg", limitedBuilderArgs1.Document.GetPageIndex(pObject) + 1);
        XMLBuilderArgs limitedBuilderArgs2 = pBuilderArgs.GetLimitedBuilderArgs(74M);
        Utility.AddZipEntry(limitedBuilderArgs2, "data\\" + fileName, memoryStream);
        memoryStream.Close();
      }
      pBuilderArgs.CurrSaveProgress = 75M;
      XMLBuilderArgs limitedBuilderArgs3 = pBuilderArgs.GetLimitedBuilderArgs(79M);
      BuildElement(limitedBuilderArgs3, xmlElement, "m_pPreviewPath", fileName);
      pBuilderArgs.CurrSaveProgress = 80M;
      XMLBuilderArgs pBuilderArgs2 = pBuilderArgs.GetLimitedBuilderArgs(99M);
      BuildBackground(pBuilderArgs2, pObject, xmlElement);
      pBuilderArgs.CurrSaveProgress = 100M;
      return xmlElement;
    }

    private void BuildBackground(XMLBuilderArgs builderArgs, Page obj, XmlNode pageNode)
    {
      // Pages without a background image source get no BackgroundImage_v4_3 element.
      if(obj.BackgroundImageSource == null)
        return;
      XMLBuilderArgs builderArgs1 = builderArgs.GetLimitedBuilderArgs(74M);
      string pFileName;
      string pFileNameTemporary;
      // Adds the image to the zip and returns two names, recorded as the m_FileName and
      // m_FileNameTemporary children of the background element.
      Utility.AddBlobSourceToZip(builderArgs1, obj.BackgroundImageSource, out pFileNameTemporary, out pFileName);
      builderArgs.CurrSaveProgress = 75M;
      XMLBuilderArgs pBuilderArgs1 = builderArgs.GetLimitedBuilderArgs(79M);
      XmlElement backgroundNode = BuildElement(pBuilderArgs1, pageNode, "BackgroundImage_v4_3");
      builderArgs.CurrSaveProgress = 80M;
      XMLBuilderArgs limitedBuilderArgs = builderArgs.GetLimitedBuilderArgs(89M);
      BuildElement(limitedBuilderArgs, backgroundNode, "m_FileName", pFileName);
      builderArgs.CurrSaveProgress = 90M;
      XMLBuilderArgs pBuilderArgs2 = builderArgs.GetLimitedBuilderArgs(99M);
      BuildElement(pBuilderArgs2, backgroundNode, "m_FileNameTemporary", pFileNameTemporary);
      builderArgs.CurrSaveProgress = 100M;
    }
  }
}
