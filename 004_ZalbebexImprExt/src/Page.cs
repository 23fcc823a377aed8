using System.Collections.Generic;

namespace Zalbebex.ImprExt
{
    /// <summary>
    /// A page's list of blocks; the setter swaps in the caller's list as given.
    /// </summary>
    public class Page
    {
        private List<Bloc> blocs;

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

    }
}
