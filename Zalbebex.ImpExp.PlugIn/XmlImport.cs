/*
 * Imports data from a user-chosen XML file as an inbound plug-in. DoExecute shows a file-selection
 * dialog, checks that the chosen path is non-blank and exists, then passes it to
 * SetXmlFileToProcess from the base class.
 */
using System;
using System.Windows.Forms;
using Zalbebex.ImpExp.SDK;
using System.IO;

namespace Zalbebex.ImpExp.PlugIn
{
    class XmlImport:CustomPlugIn
    {
        /// <summary>
        /// Created lazily on the first run and kept, so later runs reuse the same dialog instance.
        /// </summary>
        XmlImportGUI _UI;

        #region "Propriétés"
        public override string Name
        {
            get { return "Importer un fichier XML ZALBEBEX"; }
        }
        public override string Group
        {
            get { return "Xml";}
        }
        public override string Description
        {
            get { return "Importe les données à partir d'un fichier au format XML ZALBEBEX."; }
        }
        public override PlugInType Type
        {
            get { return SDK.PlugInType.Tiers; }
        }
        public override PlugInMode Mode
        {
            get { return SDK.PlugInMode.In; }
        }
        #endregion

        #region "Constructeurs"
        public XmlImport(int XmlVersion) : base(XmlVersion) { }
        public XmlImport() { }
        public XmlImport(int XmlVersion, IConcentrator Concentrateur) : base(XmlVersion, Concentrateur) { }
        #endregion

        #region "Fonctions de traitements"
        /// <summary>
        /// Returns true only when the dialog is confirmed with an existing file; a cancelled dialog
        /// returns false.
        /// </summary>
        protected override bool DoExecute()
        {
            bool lRes = false;
            string lFileName = "";
            ThreadedProgress lProgress = new ThreadedProgress();
            try
            {
                if (_UI == null) _UI = new XmlImportGUI();
                if (_UI.ShowDialog() == DialogResult.OK)
                {
                    lFileName = _UI.OrigineFile;
                    // A blank or whitespace-only path is rejected before the existence check.
                    if (lFileName.Trim().Length <= 0) throw new pluginException("Aucun fichier à importer n'a été défini !");
                    if (!File.Exists(lFileName)) throw new pluginException("Le fichier à importer n'a pas été trouvé !");
                    // The path is passed by reference.
                    this.SetXmlFileToProcess(ref lFileName);
                    lRes = true;
                }
            }
            catch (Exception ex)
            {
                // The exception is recorded before `throw;` rethrows it with its original stack
                // trace.
                this._LastException=ex;
                throw;
            }
            finally
            {
                // Runs on success, cancel and failure alike.
                if (lProgress != null) lProgress.StopProgress();
                lProgress = null;
            }
            return lRes;
        }
        #endregion
    }
}
