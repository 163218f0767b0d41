/*
 * Finds the 3D plugin objects on every slide of a presentation and moves the files they reference
 * from outside into the saved presentation package. IsGLview3DPlugin picks out plugin shapes by
 * shape type, ProgID and a late-bound FileURL probe. Embed3DPluginFiles sorts their URLs into ones
 * already of the form Embedded[name] and outside file paths. It then renames each outside
 * reference to a new embedded name and saves and closes the presentation. After that, the
 * Embedding tool edits the package under /ppt/vtfxFiles, and the file is reopened; the package is
 * only edited while the presentation is closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using System.Windows.Forms;
using System.Reflection;
using OfficeEmbeddingTools;

namespace GLview3DPluginAddins
{
    public class VSTOCommonPowerPoint
    {


        /// <summary>
        /// Holds one plugin shape whose FileURL points to an outside file; partFileFirstname and
        /// partFileLastname stay unset until Embed3DPluginFiles gives the shape its embedded name.
        /// </summary>
        public class EmbedInfoPP
        {
            public OLEFormat oleFormat { get; set; }
            public string sourceFilePath { get; set; }
            public string partFileFirstname { get; set; }
            public string partFileLastname { get; set; }
            public EmbedInfoPP(OLEFormat oleFormat, string sourceFilePath)
            {
                this.oleFormat = oleFormat;
                this.sourceFilePath = sourceFilePath;
            }
        }

        public static bool IsGLview3DPlugin(Shape shape)
        {
            // Short-circuiting keeps OLEFormat.ProgID from being read on shapes that are not OLE
            // objects.
            bool isRightProgIdClass = (shape.Type == Microsoft.Office.Core.MsoShapeType.msoOLEControlObject
                || shape.Type == Microsoft.Office.Core.MsoShapeType.msoEmbeddedOLEObject   
                )
                && shape.OLEFormat.ProgID == VSTOCommon.glView3DPluginProgId;

            // Any exception while reading OLEFormat or FileURL, including on non-OLE shapes, makes
            // the shape count as not a plugin.
            try
            {
                // VSTO types are not sharable between VSTO solutions, so we need to use late bindings
                dynamic objectInst = shape.OLEFormat.Object;
                string test = objectInst.FileURL;
            }
            catch    // noo FileURL member in class of shape.OLEFormat.Object, we have a non-compatible instance 
            {   
                return false;
            }

            return isRightProgIdClass;
        }


        public static void Embed3DPluginFiles(Presentation presentation, Microsoft.Office.Interop.PowerPoint.Application application)
        {
            UInt32 unknownEmbCnt = 0;
            UInt32 embCnt = 0;
            List<EmbedInfoPP> embedInfoList = new List<EmbedInfoPP>();
            List<string> names = new List<string>();
            // Highest numeric suffix among embedded names; starting at -1 means the first new name
            // gets index 0 when nothing is embedded yet.
            int maxFileIndex = -1;
            foreach (var slide in presentation.Slides)
            {
                foreach (Shape x in ((Slide)slide).Shapes)
                {
                    if (IsGLview3DPlugin(x))
                    {

                        // VSTO types are not sharable between VSTO solutions, so we need to use late bindings
                        dynamic objectInst = x.OLEFormat.Object;
                        string fileUrl = objectInst.FileURL;

                        if (fileUrl.Length > 0)
                        {

                            if (fileUrl.StartsWith("Embedded[", StringComparison.Ordinal) && fileUrl.EndsWith("]", StringComparison.Ordinal))
                            {
                                embCnt++;
                                // Strips the 9-character prefix "Embedded[" and the closing
                                // bracket, e.g. "Embedded[vtfx3]" gives "vtfx3".
                                string extractFileUrl = fileUrl.Substring(9, fileUrl.Length-10);
                                names.Add(extractFileUrl);
                                int res = 0;
                                // "vtfx3" becomes "3" and parses to 3; a failed parse leaves res
                                // at 0.
                                int.TryParse(extractFileUrl.Replace("vtfx",""), out res);
                                if (res > maxFileIndex)
                                    maxFileIndex = res;
                            }
                            else
                            {
                                // Any other non-empty URL is taken as a path to an outside source
                                // file.
                                unknownEmbCnt++;
                                embedInfoList.Add(new EmbedInfoPP(x.OLEFormat, fileUrl));
                            }

                        }



                    }
                }

            }

            // For a presentation that has not been saved, this path does not exist, so the else
            // branch runs.
            string presFullfile = presentation.Path + "\\" + presentation.Name;


            if (File.Exists(presFullfile) && (unknownEmbCnt + embCnt) > 0)
            {
                // Need to get file path, in order to save the ppt seq file and in order to close and reopen it

                for (int i = 0; i < embedInfoList.Count; i++)
                {
                    string debugMessage = string.Format("Embed3DPluginFiles: Iterating, found unembedded 3D Plugin instance number {0}, Toolbar = {1}, FileURL = {2} (source file = {3})", i, embedInfoList[i].oleFormat.Object.Toolbar, embedInfoList[i].oleFormat.Object.FileURL, embedInfoList[i].sourceFilePath);
                    System.Diagnostics.Debug.WriteLine(debugMessage);

                    // Lowercased extension without its dot, e.g. "model.VTFX" gives "vtfx".
                    embedInfoList[i].partFileLastname = Path.GetExtension(embedInfoList[i].sourceFilePath).ToLowerInvariant();
                    if (embedInfoList[i].partFileLastname.Length > 0 && embedInfoList[i].partFileLastname[0] == '.')
                        embedInfoList[i].partFileLastname = embedInfoList[i].partFileLastname.Substring(1);
                    maxFileIndex++;
                    // With maxFileIndex 3, this becomes 4, giving the name "vtfx4" and the URL
                    // "Embedded[vtfx4]".
                    embedInfoList[i].partFileFirstname = string.Format("{0}{1}", embedInfoList[i].partFileLastname, maxFileIndex);

                    embedInfoList[i].oleFormat.Object.FileURL = string.Format("Embedded[{0}]", embedInfoList[i].partFileFirstname);
                }
                // Adds and deletes a line on the first slide, so the shapes end up unchanged
                // before the save.
                presentation.Slides[1].Shapes.AddLine(10, 10, 20, 20).Delete();
                presentation.Save();
                presentation.Close();

                Embedding ed = new Embedding();
                ed.VerifySecurityEvidenceForIsolatedStorage(Assembly.GetExecutingAssembly());
                // Only receives the names that were already embedded, and it runs before the new
                // files are added.
                ed.RemoveUnusedFiles(presFullfile, "/ppt/vtfxFiles", names);
                foreach (var x in embedInfoList)
                {
                    ed.EmbedFile(presFullfile, "/ppt/vtfxFiles", x.partFileFirstname, x.partFileLastname, x.sourceFilePath);
                }
                


                // The arguments are ReadOnly false, Untitled false and WithWindow true.
                application.Presentations.Open(presFullfile, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
            }
            else if (File.Exists(presFullfile) == false)
            {
                // Shown whenever the file is missing, whether or not any plugin was found.
                MessageBox.Show("Presentation have to be stored on disk, seems like it is currently not stored!", "Warning", MessageBoxButtons.OK);
            }

        }


    }
}
