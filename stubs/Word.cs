// Stand-in for Microsoft Word's interop types (Word is the host program and is not rebuilt here):
// only the types and members that src/ calls. A document is a plain object that the caller fills
// in; nothing here reads or writes the document's own file format.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public enum WdInlineShapeType
    {
        wdInlineShapeEmbeddedOLEObject,
        wdInlineShapeOLEControlObject
    }

    public enum WdSaveOptions
    {
        wdSaveChanges
    }

    public enum WdOriginalFormat
    {
        wdOriginalDocumentFormat
    }

    public class OLEFormat
    {
        public string ProgID { get; set; }
        // The control behind the shape, reached by late binding as with the real interop.
        public dynamic Object { get; set; }
    }

    public class InlineShape
    {
        public WdInlineShapeType Type { get; set; }
        public OLEFormat OLEFormat { get; set; }
    }

    public class Shape
    {
        internal Shapes owner;

        public void Delete()
        {
            owner.Remove(this);
        }
    }

    public class Shapes : List<Shape>
    {
        public Shape AddLine(float beginX, float beginY, float endX, float endY)
        {
            Shape line = new Shape { owner = this };
            Add(line);
            return line;
        }
    }

    public class Document
    {
        public string Path { get; set; }
        public string Name { get; set; }
        public List<InlineShape> InlineShapes { get; } = new List<InlineShape>();
        public Shapes Shapes { get; } = new Shapes();

        // The host's file format is not rebuilt, so closing writes nothing to the file.
        public void Close(WdSaveOptions saveChanges, WdOriginalFormat originalFormat, bool routeDocument)
        {
        }
    }

    public class Documents
    {
        // Hands back a document for the file's folder and name, split at the last '\' or '/'.
        public Document Open(string fileName)
        {
            int cut = fileName.LastIndexOfAny(new[] { '\\', '/' });
            return new Document { Path = fileName.Substring(0, cut), Name = fileName.Substring(cut + 1) };
        }
    }

    public class Application
    {
        public Documents Documents { get; } = new Documents();
    }
}
