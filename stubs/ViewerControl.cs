// Stand-in for the 3D viewer ActiveX control (another program, not rebuilt here): the object behind
// OLEFormat.Object, with the members that src/ reads and writes. It shows nothing.
namespace GLview3DPlugin
{
    public class GLview3DPluginCtrl
    {
        // The model file to show, or Embedded[name] for a part packed into the document.
        public string FileURL { get; set; } = "";
        public bool Toolbar { get; set; }
    }
}
