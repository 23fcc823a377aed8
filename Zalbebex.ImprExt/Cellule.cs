using System.Collections.Generic;
using System.Drawing;

namespace Zalbebex.ImprExt
{
    /// <summary>
    /// Une cellule de la grille d'une page. La première cellule d'une fusion porte dans Width et
    /// Height les colonnes et lignes de plus qu'elle couvre ; les autres sont Merged, avec parent
    /// sur la première.
    /// </summary>
    public class Cellule
    {
        public bool Merged;
        public int col;
        public Cellule parent;
        public int Width;
        public int Height;
        public List<Shape> Shapes = new List<Shape>();
        public List<Texte> Textes = new List<Texte>();
        private Color couleurFond = Color.Transparent;

        public Cellule(int colonne)
        {
            col = colonne;
        }

        /// <summary>
        /// La couleur de fond en HTML, le nom de Color.Transparent quand il n'y en a pas.
        /// </summary>
        public string GetCouleurFond()
        {
            return ColorTranslator.ToHtml(couleurFond);
        }

        public void SetCouleurFond(Color couleur)
        {
            couleurFond = couleur;
        }

        /// <summary>
        /// Pose une bordure, sauf s'il y en a déjà une de ce côté.
        /// </summary>
        public void AddShape(int position, Color color)
        {
            if (!Shapes.Exists(s => s.ssPosition == position))
                Shapes.Add(new Shape(position, color));
        }
    }
}
