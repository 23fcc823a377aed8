/*
 * Holds a minimum and maximum height and a list of Windows Forms controls, created empty by the
 * constructor.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Zalbebex.ImprExt
{
    public class Bloc
    {
        public int MinHeight;
        public int MaxHeight;
        private List<Control> controls;

        public Bloc()
        {
            controls = new List<Control>();
        }

        public List<Control> Controls{
            get { return controls; }}
    }
}
