using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using GLview3DPlugin;
using GLview3DPluginAddins;
using Microsoft.Office.Core;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

namespace Tests
{
    public class EmbeddingTests : IDisposable
    {
        /// <summary>
        /// A random folder name per instance keeps tests from sharing or overwriting each other's
        /// files.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string model;

        public EmbeddingTests()
        {
            Directory.CreateDirectory(folder);
            model = Path.Combine(folder, "wheel.VTFX");
            // AssertPacked checks that a newly packed part holds exactly this text.
            File.WriteAllText(model, "model bytes");
        }

        public void Dispose()
        {
            // The recursive delete also removes the packages the test created.
            Directory.Delete(folder, true);
        }

        // Each part holds its own name as text.
        string MakePackage(string name, params string[] partNames)
        {
            string path = Path.Combine(folder, name);
            using (Package package = Package.Open(path, FileMode.Create))
            {
                foreach (string partName in partNames)
                {
                    PackagePart part = package.CreatePart(new Uri(partName, UriKind.Relative), "application/octet-stream");
                    using (StreamWriter writer = new StreamWriter(part.GetStream()))
                    {
                        // Writing the name itself gives each part a known size. StreamWriter's
                        // default UTF-8 has no byte order mark, so /word/document.xml is 18 bytes.
                        writer.Write(partName);
                    }
                }
            }
            return path;
        }

        static string[] PartNames(string path)
        {
            using (Package package = Package.Open(path, FileMode.Open, FileAccess.Read))
            {
                // Names are sorted so the comparison does not depend on the package's part order.
                return package.GetParts().Select(part => part.Uri.OriginalString).OrderBy(name => name).ToArray();
            }
        }

        static string PartText(string path, string partName)
        {
            using (Package package = Package.Open(path, FileMode.Open, FileAccess.Read))
            using (StreamReader reader = new StreamReader(package.GetPart(new Uri(partName, UriKind.Relative)).GetStream()))
            {
                return reader.ReadToEnd();
            }
        }

        static Word.InlineShape WordControl(string progId, GLview3DPluginCtrl control)
        {
            return new Word.InlineShape
            {
                Type = Word.WdInlineShapeType.wdInlineShapeOLEControlObject,
                OLEFormat = new Word.OLEFormat { ProgID = progId, Object = control }
            };
        }

        static PowerPoint.Shape PowerPointControl(string progId, GLview3DPluginCtrl control)
        {
            return new PowerPoint.Shape
            {
                Type = MsoShapeType.msoOLEControlObject,
                OLEFormat = new PowerPoint.OLEFormat { ProgID = progId, Object = control }
            };
        }

        // A new model, one already packed as vtfx0, one with no file, and a model under another ProgID.
        GLview3DPluginCtrl[] Controls()
        {
            return new[] { new GLview3DPluginCtrl { FileURL = model }, new GLview3DPluginCtrl { FileURL = "Embedded[vtfx0]" },
                new GLview3DPluginCtrl(), new GLview3DPluginCtrl { FileURL = model } };
        }

        static string ProgId(int index)
        {
            // Only the fourth control, index 3, gets a different ProgID, and the tests expect its
            // FileURL to keep the model path.
            return index == 3 ? "Forms.Image.1" : VSTOCommon.glView3DPluginProgId;
        }

        void AssertPacked(GLview3DPluginCtrl[] controls, string path, string mainPart, string partFolder)
        {
            // The new model is expected to take vtfx1 because vtfx0 is already in use. The packed
            // and empty viewers keep their URLs, and the control under the other ProgID keeps its
            // path.
            Assert.Equal(new[] { "Embedded[vtfx1]", "Embedded[vtfx0]", "", model }, controls.Select(control => control.FileURL));
            // vtfx0 stays because a viewer still names it, vtfx1 is added, and vtfx7, named by no
            // viewer, is gone.
            Assert.Equal(new[] { mainPart, partFolder + "/vtfx0.vtfx", partFolder + "/vtfx1.vtfx" }, PartNames(path));
            Assert.Equal("model bytes", PartText(path, partFolder + "/vtfx1.vtfx"));
        }

        [Fact]
        public void WordEmbedsNewModelsKeepsNamedPartsAndDropsTheRest()
        {
            string docx = MakePackage("report.docx", "/word/document.xml", "/word/vtfxFiles/vtfx0.vtfx", "/word/vtfxFiles/vtfx7.vtfx");
            GLview3DPluginCtrl[] controls = Controls();
            Word.Document document = new Word.Document { Path = folder, Name = "report.docx" };
            // ProgId receives each control's position, so the fourth control is created under the
            // other ProgID.
            document.InlineShapes.AddRange(controls.Select((control, index) => WordControl(ProgId(index), control)));

            VSTOCommonWord.Embed3DPluginFiles(document, new Word.Application());

            AssertPacked(controls, docx, "/word/document.xml", "/word/vtfxFiles");
        }

        [Fact]
        public void WordLeavesThePackageAloneWhereNoViewerHasAFile()
        {
            string docx = MakePackage("report.docx", "/word/document.xml", "/word/vtfxFiles/vtfx7.vtfx");
            // A fixed past write time shows whether the library touched the file at all.
            DateTime written = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(docx, written);
            Word.Document document = new Word.Document { Path = folder, Name = "report.docx" };
            // Only the viewer with no file and the model under another ProgID.
            document.InlineShapes.AddRange(Controls().Select((control, index) => WordControl(ProgId(index), control)).Skip(2));

            VSTOCommonWord.Embed3DPluginFiles(document, new Word.Application());

            // An unchanged time means the package was not rewritten, so even the unused vtfx7 is
            // left in place.
            Assert.Equal(written, File.GetLastWriteTimeUtc(docx));
        }

        [Fact]
        public void PowerPointEmbedsNewModelsKeepsNamedPartsAndDropsTheRest()
        {
            string pptx = MakePackage("talk.pptx", "/ppt/presentation.xml", "/ppt/vtfxFiles/vtfx0.vtfx", "/ppt/vtfxFiles/vtfx7.vtfx");
            GLview3DPluginCtrl[] controls = Controls();
            PowerPoint.Presentation presentation = new PowerPoint.Presentation { Path = folder, Name = "talk.pptx" };
            PowerPoint.Shape[] shapes = controls.Select((control, index) => PowerPointControl(ProgId(index), control)).ToArray();
            // The controls are split over two slides. The expected result is the same as for Word,
            // so part numbering and cleanup take in every slide.
            PowerPoint.Slide first = new PowerPoint.Slide();
            first.Shapes.AddRange(shapes.Take(2));
            PowerPoint.Slide second = new PowerPoint.Slide();
            second.Shapes.AddRange(shapes.Skip(2));
            presentation.Slides.AddRange(new[] { first, second });

            VSTOCommonPowerPoint.Embed3DPluginFiles(presentation, new PowerPoint.Application());

            AssertPacked(controls, pptx, "/ppt/presentation.xml", "/ppt/vtfxFiles");
        }

        [Fact]
        public void WordTestLogListsEveryPartWithItsSize()
        {
            MakePackage("report.docx", "/word/document.xml", "/word/vtfxFiles/vtfx0.vtfx");
            Word.Document document = new Word.Document { Path = folder, Name = "report.docx" };
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Output is captured so the test can check the lines the log writes.
            Console.SetOut(output);
            try
            {
                VSTOCommonWord.TestLogEmbeddedFiles(document, new Word.Application());
            }
            finally
            {
                // Restoring the console in finally keeps a failing call from leaving it redirected
                // for later tests.
                Console.SetOut(console);
            }

            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // The sizes are the lengths of the names written by MakePackage, 18 and 26 bytes.
            // Sorting removes any dependence on part order.
            Assert.Equal(new[] { "/word/document.xml 18", "/word/vtfxFiles/vtfx0.vtfx 26" }, lines.OrderBy(line => line));
        }
    }
}
