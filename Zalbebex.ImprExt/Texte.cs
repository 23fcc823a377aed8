using System.Drawing;
using System.Windows.Forms;

namespace Zalbebex.ImprExt
{
    /// <summary>
    /// Un morceau de texte d'une cellule avec sa mise en forme ; NewLine le fait commencer à la
    /// ligne.
    /// </summary>
    public class Texte
    {
        public string FontName;
        public int Fontsize;
        public bool Bold;
        public bool Underline;
        public bool Italic;
        public Color cColor;
        public string Txt;
        public int Indent;
        public HorizontalAlignment Alignment;
        public bool NewLine;

        public Texte(string fontName, int fontsize, bool bold, bool underline, bool italic, Color color, string txt, int indent, HorizontalAlignment alignment)
        {
            FontName = fontName;
            Fontsize = fontsize;
            Bold = bold;
            Underline = underline;
            Italic = italic;
            cColor = color;
            Txt = txt;
            Indent = indent;
            Alignment = alignment;
        }
    }
}
