/*
 * Command-line driver that stands in for the add-ins and Office, with the first argument picking
 * an action. word and powerpoint build an in-memory document or presentation holding one viewer
 * control per model argument, run the library's embedding on it, print each control's FileURL and
 * then log the package's parts. tag prints a generated tag, and check prints whether the viewer
 * control is installed. Anything else, including too few arguments, prints the usage line.
 */
using System;
using System.IO;
using System.Linq;
using GLview3DPlugin;
using GLview3DPluginAddins;
using Microsoft.Office.Core;
using OfficeEmbeddingTools;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

namespace Example
{
    /// <summary>
    /// Does the add-ins' and Office's part: builds a document of viewer controls in the Office
    /// stand-in and calls the library as an add-in does.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string command = args.Length > 0 ? args[0] : "";
            // More than two arguments means command, document path and at least one model, so word
            // with only a path falls through to the usage line.
            if ((command == "word" || command == "powerpoint") && args.Length > 2)
            {
                // The full path lets the folder and name be split off even for a bare name such as
                // report.docx, which resolves against the current directory.
                string path = Path.GetFullPath(args[1]);
                // Each model argument is copied as given into FileURL, in argument order.
                GLview3DPluginCtrl[] controls = args.Skip(2).Select(model => new GLview3DPluginCtrl { FileURL = model }).ToArray();
                if (command == "word")
                    EmbedInWord(path, controls);
                else
                    EmbedInPowerPoint(path, controls);
            }
            else if (command == "tag" && args.Length > 2)
            {
                string[] choices = args.Skip(3).ToArray();
                // Flags after the situation may come in any order, and unknown words are ignored.
                // A non-numeric situation makes int.Parse throw. For example, tag Box 3 ref is
                // expected to print REF_SIT3_Box.
                Console.WriteLine(VSTOCommon.GenerateTag(args[1], choices.Contains("ref"), choices.Contains("generic"), int.Parse(args[2])));
            }
            else if (command == "check" && args.Length == 1)
            {
                Console.WriteLine(VSTOCommon.verify3DPluginInstallation() ? "viewer control installed" : "viewer control not installed");
            }
            else
            {
                Console.WriteLine("usage: Example.exe word DOCUMENT MODEL... | powerpoint PRESENTATION MODEL... | tag ELEMENT SITUATION [ref] [generic] | check");
            }
        }

        static void EmbedInWord(string path, GLview3DPluginCtrl[] controls)
        {
            Word.Application application = new Word.Application();
            Word.Document document = new Word.Document { Path = Path.GetDirectoryName(path), Name = Path.GetFileName(path) };
            foreach (GLview3DPluginCtrl control in controls)
            {
                document.InlineShapes.Add(new Word.InlineShape
                {
                    Type = Word.WdInlineShapeType.wdInlineShapeOLEControlObject,
                    OLEFormat = new Word.OLEFormat { ProgID = VSTOCommon.glView3DPluginProgId, Object = control }
                });
            }
            // An exception from embedding goes to the library's handler and the run carries on, so
            // the URLs and the part log still print.
            try
            {
                VSTOCommonWord.Embed3DPluginFiles(document, application);
            }
            catch (Exception ex)
            {
                VSTOCommon.defaultExceptionHandling(ex);
            }
            // Printing after the embedding shows the URLs as the embedding left them, such as
            // Embedded[vtfx1] for a newly packed model.
            PrintFileUrls(controls);
            VSTOCommonWord.TestLogEmbeddedFiles(application.Documents.Open(path), application);
        }

        static void EmbedInPowerPoint(string path, GLview3DPluginCtrl[] controls)
        {
            PowerPoint.Presentation presentation = new PowerPoint.Presentation { Path = Path.GetDirectoryName(path), Name = Path.GetFileName(path) };
            PowerPoint.Slide slide = new PowerPoint.Slide();
            presentation.Slides.Add(slide);
            foreach (GLview3DPluginCtrl control in controls)
            {
                slide.Shapes.Add(new PowerPoint.Shape
                {
                    Type = MsoShapeType.msoOLEControlObject,
                    OLEFormat = new PowerPoint.OLEFormat { ProgID = VSTOCommon.glView3DPluginProgId, Object = control }
                });
            }
            try
            {
                VSTOCommonPowerPoint.Embed3DPluginFiles(presentation, new PowerPoint.Application());
            }
            catch (Exception ex)
            {
                VSTOCommon.defaultExceptionHandling(ex);
            }
            PrintFileUrls(controls);
            // Package.Open with FileMode.Open throws for a missing file, so the log is skipped
            // when the presentation file does not exist.
            if (File.Exists(path))
                new Embedding().LogEmbeddedFiles(path);
        }

        static void PrintFileUrls(GLview3DPluginCtrl[] controls)
        {
            foreach (GLview3DPluginCtrl control in controls)
                Console.WriteLine("FileURL: " + control.FileURL);
        }
    }
}
