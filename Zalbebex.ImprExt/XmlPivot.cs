/*
 * Exports by copying the file that GetXmlFileToProcess names to a path the user picks in a save
 * dialog, then reports success in a message box. It is offered in every case, since CanUsed
 * returns true.
 */
using Zalbebex.ImpExp.SDK;
using System.Windows.Forms;
using System.IO;

namespace Zalbebex.ImprExt
{
    class XmlPivot : ApiImprExt
    {
        public XmlPivot()
            : base()
        {
        }

        public XmlPivot(int XmlVersion, IConcentrator Concentrateur)
            : base(XmlVersion, Concentrateur)
        {
        }

        public XmlPivot(int XmlVersion)
            : base(XmlVersion)
        {
        }

        override public string Name
        {
            get
            {
                return "XML ZALBEBEX";
            }
        }

        override public string Description
        {
            get
            {
                return "Génère un fichier au format XML ZALBEBEX.";
            }
        }

        public override bool CanUsed()
        {
            return true;
        }

        /// <summary>
        /// Returns true only after the copy succeeds; a cancelled dialog returns false and copies
        /// nothing.
        /// </summary>
        protected override bool DoExecute()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            bool ok = false;
            // With DefaultExt set, a name typed without an extension gets .xml.
            sfd.DefaultExt = "xml";
            sfd.Filter = "Fichiers XML(*.xml)|*.xml";

            if (sfd.ShowDialog(_Concent) == DialogResult.OK)
            {
                // le fichier à exporter, il s'agit du fichier pivot
                string from = GetXmlFileToProcess();
                // vers
                string to = sfd.FileName;

                try
                {
                    // Passing true overwrites an existing target file. An IOException is rethrown
                    // unchanged, and the message box shows only once the copy completes.
                    File.Copy(from, to, true);
                    MessageBox.Show(_Concent, "L'export des données au format XML est terminé.",
                        "Export au format XML", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    ok = true;
                }
                catch (System.IO.IOException)
                {
                    throw;
                }
            }

            return ok;
        }
    }
}
