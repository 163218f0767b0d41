// Stand-in for Microsoft PowerPoint's and Office's shared interop types (PowerPoint is the host
// program and is not rebuilt here): only the types and members that src/ calls. A presentation is
// a plain object that the caller fills in; nothing here reads or writes its own file format.
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Core
{
    public enum MsoShapeType
    {
        msoEmbeddedOLEObject,
        msoOLEControlObject
    }

    public enum MsoTriState
    {
        msoFalse,
        msoTrue
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public class OLEFormat
    {
        public string ProgID { get; set; }
        // The control behind the shape, reached by late binding as with the real interop.
        public dynamic Object { get; set; }
    }

    public class Shape
    {
        internal Shapes owner;

        public MsoShapeType Type { get; set; }
        public OLEFormat OLEFormat { get; set; }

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

    public class Slide
    {
        public Shapes Shapes { get; } = new Shapes();
    }

    public class Slides : List<Slide>
    {
        // Slides are numbered from 1, as in PowerPoint.
        public new Slide this[int index]
        {
            get => base[index - 1];
        }
    }

    public class Presentation
    {
        public string Path { get; set; }
        public string Name { get; set; }
        public Slides Slides { get; } = new Slides();

        // The host's file format is not rebuilt, so saving and closing write nothing to the file.
        public void Save()
        {
        }

        public void Close()
        {
        }
    }

    public class Presentations
    {
        // Hands back a presentation for the file's folder and name, split at the last '\' or '/'.
        public Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow)
        {
            int cut = fileName.LastIndexOfAny(new[] { '\\', '/' });
            return new Presentation { Path = fileName.Substring(0, cut), Name = fileName.Substring(cut + 1) };
        }
    }

    public class Application
    {
        public Presentations Presentations { get; } = new Presentations();
    }
}
