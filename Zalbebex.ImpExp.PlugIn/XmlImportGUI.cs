/*
 * A small fixed-size dialog in which the user types a path to an XML file to import, or browses to
 * one, and then closes the dialog with OK or Cancel; the caller shows it modally, checks the
 * returned DialogResult and reads the path from OrigineFile.
 */
using System;
using System.Windows.Forms;

namespace Zalbebex.ImpExp.PlugIn
{
    /// <summary>
    /// Fenêtre de choix du fichier XML ZALBEBEX à importer
    /// </summary>
    class XmlImportGUI : Form
    {
        private TextBox saiFile;
        private Button btBrowse;
        private Button btOK;
        private Button btCancel;
        private OpenFileDialog openFileDialog;

        public XmlImportGUI()
        {
            this.saiFile = new TextBox();
            this.btBrowse = new Button();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.openFileDialog = new OpenFileDialog();

            this.saiFile.Location = new System.Drawing.Point(12, 14);
            this.saiFile.Name = "saiFile";
            this.saiFile.Size = new System.Drawing.Size(300, 20);

            this.btBrowse.Location = new System.Drawing.Point(318, 12);
            this.btBrowse.Name = "btBrowse";
            this.btBrowse.Size = new System.Drawing.Size(90, 24);
            this.btBrowse.Text = "Rechercher";
            this.btBrowse.Click += new EventHandler(this.btBrowse_Click);

            // Setting DialogResult on a button makes a click close the modal form with that
            // result, so OK and Cancel need no Click handler.
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(222, 48);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(90, 24);
            this.btOK.Text = "OK";

            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(318, 48);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(90, 24);
            this.btCancel.Text = "Annuler";

            // With DefaultExt set, a name typed without an extension gets ".xml" appended; the
            // first filter entry, XML files, is the one selected at first.
            this.openFileDialog.DefaultExt = "xml";
            this.openFileDialog.Filter = "Fichiers XML(*.xml)|*.xml|Tous|*.*";
            this.openFileDialog.Title = "Fichier à importer";

            // Enter triggers OK and Escape triggers Cancel.
            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(420, 84);
            this.Controls.Add(this.saiFile);
            this.Controls.Add(this.btBrowse);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // CenterParent only takes effect when the form is shown with an owner through
            // ShowDialog.
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Importer un fichier XML ZALBEBEX";
        }

        /// <summary>
        /// Le fichier choisi par l'utilisateur
        /// </summary>
        public string OrigineFile
        {
            // Returns the box's text as it stands, typed or picked; nothing checks that the file
            // exists, and the value is empty if the user gave nothing.
            get { return this.saiFile.Text; }
        }

        private void btBrowse_Click(object sender, EventArgs e)
        {
            // Cancelling the file dialog leaves any path already in the box unchanged.
            if (this.openFileDialog.ShowDialog(this) == DialogResult.OK)
                this.saiFile.Text = this.openFileDialog.FileName;
        }
    }
}
