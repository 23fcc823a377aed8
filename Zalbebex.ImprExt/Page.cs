using System.Collections.Generic;

namespace Zalbebex.ImprExt
{
    /// <summary>
    /// A page's list of blocks; the setter swaps in the caller's list as given.
    /// </summary>
    public class Page
    {
        private List<Bloc> blocs;
        private Cellule[,] cells = new Cellule[0, 0];

        /// <summary>La largeur d'une colonne de la grille, en points</summary>
        public int Largeur = 14;

        public Page()
        {
            blocs = new List<Bloc>();
        }

        public List<Bloc> Blocs
        {
            get { return blocs; }
            set
            {
                blocs = value;
            }
        }

        public int Rows
        {
            get { return cells.GetLength(0); }
        }

        public int Cols
        {
            get { return cells.GetLength(1); }
        }

        /// <summary>
        /// Crée la grille de la page, toutes ses cellules vides.
        /// </summary>
        public void SetGrid(int rows, int cols)
        {
            cells = new Cellule[rows, cols];
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    cells[i, j] = new Cellule(j + 1);
        }

        /// <summary>
        /// La cellule d'une ligne et d'une colonne, à partir de 1.
        /// </summary>
        public Cellule GetCell(int row, int col)
        {
            return cells[row - 1, col - 1];
        }

    }
}
