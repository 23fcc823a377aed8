using System.Drawing;

namespace Zalbebex.ImprExt
{
    /// <summary>
    /// Un élément d'un bloc de l'édition externe, positionné en twips : un texte, un texte RTF,
    /// un trait ou un cadre.
    /// </summary>
    public class Control
    {
        public enum ControlType { Text, Rtf, Line, Shape }

        public int X;
        public int Y;
        public int W;
        public int H;
        public ControlType Type;
        // Le texte d'un Text, la source RTF d'un Rtf
        public string Texte = "";
        public bool Bold;
        public bool Italic;
        public bool Underline;
        public Color Foreground = Color.Black;
        public Color Background = Color.Transparent;
        public string FontName = "";
        public int FontSize;
        // Les drapeaux DrawText du cadrage du texte
        public string Cadrage = "";
        // L'épaisseur du trait
        public int Weight;

        private Control(int x, int y, int w, int h, ControlType type)
        {
            X = x;
            Y = y;
            W = w;
            H = h;
            Type = type;
        }

        public Control(int x, int y, int w, int h, string texte, bool bold, bool italic, bool underline, Color fg, Color bg, string fontName, int fontSize, string cadrage, string format)
            : this(x, y, w, h, ControlType.Text)
        {
            Texte = texte;
            Bold = bold;
            Italic = italic;
            Underline = underline;
            Foreground = fg;
            Background = bg;
            FontName = fontName;
            FontSize = fontSize;
            Cadrage = cadrage;
        }

        public Control(int x, int y, int w, int h, string src)
            : this(x, y, w, h, ControlType.Rtf)
        {
            Texte = src;
        }

        public Control(int x, int y, int w, int h, int weight, Color fg)
            : this(x, y, w, h, ControlType.Line)
        {
            Weight = weight;
            Foreground = fg;
        }

        public Control(int x, int y, int w, int h, int weight, Color fg, Color bg)
            : this(x, y, w, h, weight, fg)
        {
            Type = ControlType.Shape;
            Background = bg;
        }
    }
}
