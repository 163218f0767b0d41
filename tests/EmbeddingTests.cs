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
        const string viewerProgId = "GLview3DPlugin.GLview3DPluginCtrl.1";
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string model;

        public EmbeddingTests()
        {
            Directory.CreateDirectory(folder);
            model = Path.Combine(folder, "wheel.VTFX");
            File.WriteAllText(model, "model bytes");
        }

        public void Dispose()
        {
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

        [Fact]
        public void WordEmbedsNewModelsKeepsNamedPartsAndDropsTheRest()
        {
            string docx = MakePackage("report.docx", "/word/document.xml", "/word/vtfxFiles/vtfx0.vtfx", "/word/vtfxFiles/vtfx7.vtfx");
            GLview3DPluginCtrl fresh = new GLview3DPluginCtrl { FileURL = model };
            GLview3DPluginCtrl embedded = new GLview3DPluginCtrl { FileURL = "Embedded[vtfx0]" };
            GLview3DPluginCtrl empty = new GLview3DPluginCtrl();
            GLview3DPluginCtrl other = new GLview3DPluginCtrl { FileURL = model };
            Word.Document document = new Word.Document { Path = folder, Name = "report.docx" };
            document.InlineShapes.AddRange(new[] { WordControl(viewerProgId, fresh), WordControl(viewerProgId, embedded),
                WordControl(viewerProgId, empty), WordControl("Forms.Image.1", other) });

            VSTOCommonWord.Embed3DPluginFiles(document, new Word.Application());

            Assert.Equal("Embedded[vtfx1]", fresh.FileURL);
            Assert.Equal("Embedded[vtfx0]", embedded.FileURL);
            Assert.Equal("", empty.FileURL);
            Assert.Equal(model, other.FileURL);
            Assert.Equal(new[] { "/word/document.xml", "/word/vtfxFiles/vtfx0.vtfx", "/word/vtfxFiles/vtfx1.vtfx" }, PartNames(docx));
            Assert.Equal("model bytes", PartText(docx, "/word/vtfxFiles/vtfx1.vtfx"));
            Assert.Equal("/word/vtfxFiles/vtfx0.vtfx", PartText(docx, "/word/vtfxFiles/vtfx0.vtfx"));
        }

        [Fact]
        public void WordLeavesThePackageAloneWhereNoViewerHasAFile()
        {
            string docx = MakePackage("report.docx", "/word/document.xml", "/word/vtfxFiles/vtfx7.vtfx");
            DateTime written = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(docx, written);
            Word.Document document = new Word.Document { Path = folder, Name = "report.docx" };
            document.InlineShapes.AddRange(new[] { WordControl(viewerProgId, new GLview3DPluginCtrl()),
                WordControl("Forms.Image.1", new GLview3DPluginCtrl { FileURL = model }) });

            VSTOCommonWord.Embed3DPluginFiles(document, new Word.Application());

            Assert.Equal(written, File.GetLastWriteTimeUtc(docx));
        }

        [Fact]
        public void PowerPointEmbedsNewModelsKeepsNamedPartsAndDropsTheRest()
        {
            string pptx = MakePackage("talk.pptx", "/ppt/presentation.xml", "/ppt/vtfxFiles/vtfx0.vtfx", "/ppt/vtfxFiles/vtfx7.vtfx");
            GLview3DPluginCtrl fresh = new GLview3DPluginCtrl { FileURL = model };
            GLview3DPluginCtrl embedded = new GLview3DPluginCtrl { FileURL = "Embedded[vtfx0]" };
            GLview3DPluginCtrl empty = new GLview3DPluginCtrl();
            GLview3DPluginCtrl other = new GLview3DPluginCtrl { FileURL = model };
            PowerPoint.Presentation presentation = new PowerPoint.Presentation { Path = folder, Name = "talk.pptx" };
            PowerPoint.Slide first = new PowerPoint.Slide();
            first.Shapes.AddRange(new[] { PowerPointControl(viewerProgId, fresh), PowerPointControl(viewerProgId, empty) });
            PowerPoint.Slide second = new PowerPoint.Slide();
            second.Shapes.AddRange(new[] { PowerPointControl(viewerProgId, embedded), PowerPointControl("Forms.Image.1", other) });
            presentation.Slides.AddRange(new[] { first, second });

            VSTOCommonPowerPoint.Embed3DPluginFiles(presentation, new PowerPoint.Application());

            Assert.Equal("Embedded[vtfx1]", fresh.FileURL);
            Assert.Equal("Embedded[vtfx0]", embedded.FileURL);
            Assert.Equal("", empty.FileURL);
            Assert.Equal(model, other.FileURL);
            Assert.Equal(new[] { "/ppt/presentation.xml", "/ppt/vtfxFiles/vtfx0.vtfx", "/ppt/vtfxFiles/vtfx1.vtfx" }, PartNames(pptx));
            Assert.Equal("model bytes", PartText(pptx, "/ppt/vtfxFiles/vtfx1.vtfx"));
        }

        [Fact]
        public void WordTestLogListsEveryPartWithItsSize()
        {
            MakePackage("report.docx", "/word/document.xml", "/word/vtfxFiles/vtfx0.vtfx");
            Word.Document document = new Word.Document { Path = folder, Name = "report.docx" };
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                VSTOCommonWord.TestLogEmbeddedFiles(document, new Word.Application());
            }
            finally
            {
                Console.SetOut(console);
            }

            string[] lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "/word/document.xml 18", "/word/vtfxFiles/vtfx0.vtfx 26" }, lines.OrderBy(line => line));
        }
    }
}
