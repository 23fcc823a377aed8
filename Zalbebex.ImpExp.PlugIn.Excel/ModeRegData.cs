/*
 * Holds one record as public mutable fields split into header values and line values, so that
 * ClearLig can reset the line part alone while Clear resets both.
 */
namespace Zalbebex.ImpExp.PlugIn
{
    class ModeRegData
    {
        public bool Send;
        public string Code;
        public string Libelle;
        public string Note;
        public decimal Jour;
        public decimal Pour;
        public decimal NJ;
        public string ModeP;
        public string TypeP;
        public bool MoisEntier;

        /// <summary>
        /// Resets only the line values; Send and the header strings keep what they held.
        /// </summary>
        public void ClearLig()
        {
            Jour = 0;
            Pour = 0;
            NJ = 0;
            ModeP = "";
            TypeP = "";
            MoisEntier = false;
        }

        /// <summary>
        /// Send is left unchanged, and since the class has no constructor its strings stay null
        /// until this runs.
        /// </summary>
        public void Clear()
        {
            Code = "";
            Libelle = "";
            Note = "";

            ClearLig();
        }
    }
}
