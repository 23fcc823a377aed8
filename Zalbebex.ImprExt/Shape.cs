using System.Drawing;

namespace Zalbebex.ImprExt
{
    /// <summary>
    /// Une bordure de cellule : ssPosition 2 gauche, 4 haut, 8 droite, 16 bas, et sa couleur.
    /// </summary>
    public class Shape
    {
        public int ssPosition;
        public Color ssColor;

        public Shape(int position, Color color)
        {
            ssPosition = position;
            ssColor = color;
        }
    }
}
