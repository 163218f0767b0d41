/*
 * Finds the 3D viewer OLE objects in a Word document and embeds the local files they point to into
 * the document package. Embed3DPluginFiles checks each inline shape with IsGLview3DPluginInline.
 * It separates instances that already name an embedded part from those holding a local path, and
 * gives the latter new part names numbered after the highest existing one. The document is then
 * saved and closed, its package is edited through OfficeEmbeddingTools.Embedding, and the document
 * is reopened. EmbedInfoWd carries each pending instance through these steps.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using Microsoft.Office.Interop.Word;

namespace GLview3DPluginAddins
{
  public class VSTOCommonWord
  {
    public static bool IsGLview3DPluginInline(InlineShape inlineShape)
    {
      // Only OLE controls and embedded OLE objects whose ProgID is exactly the viewer's count as
      // viewer instances.
      bool isInlineWord = (inlineShape.Type == Microsoft.Office.Interop.Word.WdInlineShapeType.wdInlineShapeOLEControlObject
        || inlineShape.Type == Microsoft.Office.Interop.Word.WdInlineShapeType.wdInlineShapeEmbeddedOLEObject) &&
             inlineShape.OLEFormat.ProgID == VSTOCommon.glView3DPluginProgId;

      // A shape whose object throws when FileURL is read is treated as not a viewer, even if its
      // ProgID matched.
      try
      {
        string fileUrl = inlineShape.OLEFormat.Object.FileURL;
      }
      catch
      {
        return false;
      }

      return (isInlineWord);
    }

    public static void Embed3DPluginFiles(Microsoft.Office.Interop.Word.Document document, Microsoft.Office.Interop.Word.Application application)
    {
      UInt32 noLocalPath = 0;
      UInt32 noExistingPart = 0;
      List<EmbedInfoWd> embeddInfoList = new List<EmbedInfoWd>();
      List<string> allEmbedPartFiles = new List<string>();
      int maxPart = -1;

      foreach (Microsoft.Office.Interop.Word.InlineShape inline in document.InlineShapes)
      {
        if (IsGLview3DPluginInline(inline))
        {
          // Instances with an empty FileURL are neither embedded nor counted.
          if (((string)inline.OLEFormat.Object.FileURL).Length != 0)
          {
            string pluginFileUrl = inline.OLEFormat.Object.FileURL;
            if (pluginFileUrl.StartsWith("Embedded[", StringComparison.Ordinal) && pluginFileUrl.EndsWith("]", StringComparison.Ordinal))
            {
              ++noExistingPart;
              // Strips the 9-character "Embedded[" prefix and the closing bracket, so
              // "Embedded[vtfx3]" gives "vtfx3", which parses to part number 3.
              string partFile = pluginFileUrl.Substring(9, pluginFileUrl.Length - 10);
              allEmbedPartFiles.Add(partFile);
              int partNumber = 0;
              int.TryParse(partFile.Replace("vtfx", ""), out partNumber);
              if (partNumber > maxPart) maxPart = partNumber;
            }
            else
            {
              ++noLocalPath;
              embeddInfoList.Add(new EmbedInfoWd(inline.OLEFormat, pluginFileUrl));
            }
          }
        }
      }

      string documentPath = document.Path + "\\" + document.Name;

      // Work is done only when the document exists on disk and holds at least one viewer instance.
      if (File.Exists(documentPath) && noLocalPath + noExistingPart > 0)
      {
        for (int ix = 0; ix< embeddInfoList.Count; ix++)
        {
          EmbedInfoWd embedInfoWd = embeddInfoList[ix];
          string message = String.Format("Embed3DPluginFiles: Iterating, found unembedded 3D Plugin instance number {0}, Toolbar = {1}, FileURL = {2} (source file = {3})", ix, embedInfoWd.oleFormat.Object.Toolbar, embedInfoWd.oleFormat.Object.FileURL, embedInfoWd.sourceFilePath);
          System.Diagnostics.Debug.WriteLine(message);

          // Part names come from the lowercased extension without its dot, e.g. "model.VTFX" gives
          // "vtfx". With an existing maximum of 3, the first new part is "vtfx4" and FileURL
          // becomes "Embedded[vtfx4]". When no parts exist, maxPart starts at -1, so numbering
          // starts at 0.
          embedInfoWd.partFileLastname = System.IO.Path.GetExtension(embedInfoWd.sourceFilePath).ToLowerInvariant();
          if (embedInfoWd.partFileLastname.Length > 0 && embedInfoWd.partFileLastname[0] == '.') embedInfoWd.partFileLastname = embedInfoWd.partFileLastname.Substring(1);

          maxPart++;
          embedInfoWd.partFileFirstname = String.Format("{0}{1}", embedInfoWd.partFileLastname, maxPart);
          embedInfoWd.oleFormat.Object.FileURL = String.Format("Embedded[{0}]", embedInfoWd.partFileFirstname);
        }

        Microsoft.Office.Interop.Word.Shapes shapes = document.Shapes;
        // Adds and at once deletes a shape, making an edit before the document is closed with
        // wdSaveChanges.
        shapes.AddLine(10.0f, 10.0f, 20.0f, 20.0f).Delete();

        // Saves the new FileURL values and closes the document so that its file on disk can be
        // edited, then reopens it at the end.
        document.Close(Microsoft.Office.Interop.Word.WdSaveOptions.wdSaveChanges,
            Microsoft.Office.Interop.Word.WdOriginalFormat.wdOriginalDocumentFormat, false);

        OfficeEmbeddingTools.Embedding embedding = new OfficeEmbeddingTools.Embedding();
        embedding.VerifySecurityEvidenceForIsolatedStorage(Assembly.GetExecutingAssembly());
        // Passes the part names still referenced by instances that were already embedded.
        embedding.RemoveUnusedFiles(documentPath, "/word/vtfxFiles", allEmbedPartFiles);

        foreach (EmbedInfoWd embedInfoWd in embeddInfoList)
        {
          embedding.EmbedFile(documentPath, "/word/vtfxFiles", embedInfoWd.partFileFirstname, embedInfoWd.partFileLastname, embedInfoWd.sourceFilePath);
        }
        application.Documents.Open(documentPath);
      }
      // A document that has never been saved gets only this warning.
      if (!File.Exists(documentPath))
      {
        MessageBox.Show("Document have to be stored on disk, seems like it is currently not stored!", "Warning", System.Windows.Forms.MessageBoxButtons.OK);
      }

    }


    /// <summary>
    /// Holds one unembedded instance: its OLE format, its local source path and the part name and
    /// extension assigned during renaming.
    /// </summary>
    public class EmbedInfoWd
    {
      public EmbedInfoWd(Microsoft.Office.Interop.Word.OLEFormat oleFormat, String sourceFilePath)
      {
        this.oleFormat = oleFormat;
        this.sourceFilePath = sourceFilePath;
      }
      public Microsoft.Office.Interop.Word.OLEFormat oleFormat { get; set; }
      public String sourceFilePath { get; set; }
      public string partFileFirstname { get; set; }
      public string partFileLastname { get; set; }
    }

    // For unit testing
    public static void TestLogEmbeddedFiles(Microsoft.Office.Interop.Word.Document document, Microsoft.Office.Interop.Word.Application application)
    {
      // Saves and closes the document, logs its embedded files from disk, then reopens it.
      string documentPath = document.Path + "\\" + document.Name;
      if (!File.Exists(documentPath))
      {
        MessageBox.Show("Document not existing on disk", "Warning", System.Windows.Forms.MessageBoxButtons.OK);
        return;
      }

      document.Close(Microsoft.Office.Interop.Word.WdSaveOptions.wdSaveChanges,
                Microsoft.Office.Interop.Word.WdOriginalFormat.wdOriginalDocumentFormat, false);

      OfficeEmbeddingTools.Embedding embedding = new OfficeEmbeddingTools.Embedding();
      embedding.LogEmbeddedFiles(documentPath);

      application.Documents.Open(documentPath);
    }

  }
}
