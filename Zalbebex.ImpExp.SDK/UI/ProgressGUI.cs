/*
 * A tool window holding a single progress bar: SetLimit sets its range, SetValue moves it and
 * GetValue reads the position back; the window does not appear in the taskbar.
 */
using System.Windows.Forms;

namespace Zalbebex.ImpExp.SDK.UI
{
    /// <summary>
    /// Fenêtre de progression affichée par ThreadedProgress
    /// </summary>
    public class ProgressGUI : Form
    {
        private ProgressBar pbProgress;

        public ProgressGUI()
        {
            this.pbProgress = new ProgressBar();
            this.pbProgress.Location = new System.Drawing.Point(12, 12);
            this.pbProgress.Size = new System.Drawing.Size(268, 23);
            this.ClientSize = new System.Drawing.Size(292, 47);
            this.Controls.Add(this.pbProgress);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Traitement en cours...";
        }

        public void SetLimit(int iLimit)
        {
            this.pbProgress.Maximum = iLimit;
        }

        /// <summary>
        /// ProgressBar throws on a Value above Maximum, so such values are skipped here.
        /// </summary>
        public void SetValue(int iValue)
        {
            // Au-delà de la limite la barre reste pleine
            if (iValue <= this.pbProgress.Maximum)
                this.pbProgress.Value = iValue;
        }

        public int GetValue()
        {
            return this.pbProgress.Value;
        }
    }
}
