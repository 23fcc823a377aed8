using System;
using System.ComponentModel;
using System.Text;
using System.IO;

using System.Windows.Forms;

using Zalbebex.ImpExp.SDK;

namespace Zalbebex.ImpExp.PlugIn.Export
{
    /// <summary>
    /// Plug-in pour l'exportation vers format texte
    /// </summary>
    internal class CsvExport : CustomPlugIn
    {
        #region Membres privés
        private ThreadedProgress _fmProgress;
        #endregion

        #region Types spécifiques
        /// <summary>
        /// Holds one company and its current contact person. It is reused for every row of that
        /// company.
        /// </summary>
        private struct XMLDataTiers
        {
            public string Code;
            public string Type;
            public string Civilite;
            public string Nom;
            public string Web;
            public string Note;
            public string Adr1;
            public string Adr2;
            public string CP;
            public string Ville;
            public string Pays;
            public string CiviliteInterloc;
            public string NomInterloc;
            public string PrenomInterloc;
            public string Tel;
            public string Fax;
            public string Portable;
            public string Email;

            public void Clear()
            {
                Code = "";
                Type = "";
                Civilite = "";
                Nom = "";
                Web = "";
                Note = "";
                Adr1 = "";
                Adr2 = "";
                CP = "";
                Ville = "";
                Pays = "";
                ClearInterloc();
            }
            /// <summary>
            /// Resets only the contact person fields and keeps the company and address.
            /// </summary>
            public void ClearInterloc()
            {
                CiviliteInterloc = "";
                NomInterloc = "";
                PrenomInterloc = "";
                Tel = "";
                Fax = "";
                Portable = "";
                Email = "";
            }
        }
        #endregion

        #region Constructeur(s)
        /// <summary>
        /// Constructeur d'un plug-in premier niveau.
        /// </summary>
        /// <param name="XmlVersion">Version du XML utilisée pour l'échange avec le concentrateur.</param>
        public CsvExport(int XmlVersion)
            : base(XmlVersion)
        {
        }

        /// <summary>
        /// Constructeur d'un plug-in premier niveau.
        /// </summary>
        public CsvExport()
        {
        }

        /// <summary>
        /// Constructeur d'un plug-in de second niveau.
        /// </summary>
        /// <param name="XmlVersion">Version du XML utilisée pour l'échange avec le concentrateur.</param>
        /// <param name="Concentrateur">Concentrateur auquel est rattaché le plug-in.</param>
        public CsvExport(int XmlVersion, IConcentrator Concentrateur)
            : base(XmlVersion, Concentrateur)
        {
        }
        #endregion

        #region Propriétés
        /// <summary>
        /// Libellé du plug-in
        /// </summary>
        public override string Name
        {
            get { return "Exporter vers un fichier CSV"; }
        }

        /// <summary>
        /// Groupe d'affichage du plug-in
        /// </summary>
        public override string Group
        {
            get { return "Textes"; }
        }

        /// <summary>
        /// Description du plug-in
        /// </summary>
        public override string Description
        {
            get { return "Exporte les données vers un fichier de valeurs séparées par une virgule."; }
        }

        /// <summary>
        /// Type du plug-in
        /// </summary>
        public override PlugInType Type
        {
            get { return PlugInType.Tiers; }
        }

        /// <summary>
        /// Type de traitement
        /// </summary>
        public override PlugInMode Mode
        {
            get { return PlugInMode.Out; }
        }
        #endregion

        #region Méthodes protégées
        /// <summary>
        /// Traitement du plug-in
        /// </summary>
        protected override bool DoExecute()
        {
            bool bRetour = false;
            string xmlfile = "";

            try
            {
                // The field is nulled in finally, so each run creates a new progress window.
                if (_fmProgress == null)
                    _fmProgress = new ThreadedProgress();
                _fmProgress.InfoProgress = "Création des données pivot...";
                _fmProgress.StartProgress(null);

                xmlfile = GetXmlFileToProcess();

                // An empty or blank path is rejected before any dialog is shown.
                if (xmlfile.Trim().Length <= 0)
                    throw new pluginException("Aucun fichier à traiter n'a été envoyé au plug-in !");

                bRetour = ExporterToOutlook(xmlfile);
                _fmProgress.StopProgress();
                if (bRetour == false)
                {
                    MessageBox.Show(this._Concent, "L'export des données a échoué !",
                                    "Export vers format texte", MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(this._Concent, "L'export des données est terminé.",
                                    "Export vers format texte", MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                }
            }
            catch (Exception e)
            {
                // Keeps the exception for the hub, then rethrows it with its stack intact.
                this._LastException = e;
                throw;
            }
            finally
            {
                // Runs on success and on exception alike, so the progress window never stays open
                // after a failure.
                if (_fmProgress != null)
                {
                    _fmProgress.StopProgress();
                    _fmProgress = null;
                }
            }
            return bRetour;
        }
        #endregion

        #region Méthodes privées
        /// <summary>
        /// Only prepares and shows the save dialog. The export itself runs in _ofd_FileOk while
        /// ShowDialog is open, so cancelling the dialog writes nothing. This method returns true
        /// only when a file was chosen and the export went through.
        /// </summary>
        private bool ExporterToOutlook(string sXmlDataFile)
        {
            _xmlfile = sXmlDataFile;
            _fileOuvert = false;
            _ofd.DefaultExt = "csv";
            _ofd.Filter = "Fichiers CSV(*.csv)|*.csv";
            _ofd.FileOk += new CancelEventHandler(_ofd_FileOk);
            return _ofd.ShowDialog(this._Concent) == DialogResult.OK && _fileOuvert;
        }

        private string _xmlfile;
        private bool _fileOuvert;
        private SaveFileDialog _ofd = new SaveFileDialog();
        private void _ofd_FileOk(object sender, CancelEventArgs e)
        {
            string nodename = "";
            bool compteOuvert = false, interlocOuvert= false;

            // Opened before the try, so a path that cannot be opened throws out of the handler
            // instead of reaching the catch below. Encoding.Default is the system ANSI code page,
            // and false overwrites any existing file.
            StreamWriter stream = new StreamWriter(_ofd.FileName,false,Encoding.Default);
            // The header has 14 columns, and each row built below must keep the same order.
            stream.WriteLine("\"Titre\",\"Prénom\",\"Nom\",\"Rue (bureau)\",\"Rue (bureau) 2\",\"Rue (bureau) 3\",\"Ville (bureau)\",\"Code postal (bureau)\",\"Pays (bureau)\",\"Télécopie (bureau)\",\"Téléphone (bureau)\",\"Tél. mobile\",\"Adresse de messagerie\",\"Société\"");
            XMLDataTiers infoTiers = new XMLDataTiers();
            try
            {
                // _fmProgress is still set here because this handler runs inside ShowDialog,
                // before DoExecute's finally block clears the field.
                this._fmProgress.InfoProgress = "Chargement de Microsoft Outlook en cours...";

                _fileOuvert = true;
                if (_fileOuvert)
                {
                    SaxReader reader = new SaxReader();
                    reader.Load(_xmlfile);

                    this._fmProgress.InfoProgress = "Création des fiches de contacts en cours...";

                    reader.SelectNodeRoot("CONTACTS");
                    while (reader.MoveToNode("TIERS"))
                    {
                        SaxReader reader1 = reader.GetSubTree();
                        // Resets company and contact fields for each TIERS, so one company's
                        // values do not leak into the next company's rows.
                        infoTiers.Clear();
                        while (reader1.Read())
                        {
                            if (reader1.IsStartNode())
                            {
                                // nodename keeps the last start or end tag seen, and the text
                                // values below are matched against it.
                                nodename = reader1.Name();
                                if (nodename == "ADRESSE")
                                    compteOuvert = true;
                                if (nodename=="INTERLOCUTEUR")
                                {
                                    interlocOuvert = true;
                                    infoTiers.ClearInterloc();
                                }
                            }
                            else if (reader1.IsEndNode())
                            {
                                nodename = reader1.Name();
                                if (nodename == "ADRESSE")
                                    compteOuvert = false;
                                if (nodename == "INTERLOCUTEUR")
                                {
                                    // One CSV row is written each time an INTERLOCUTEUR closes. A
                                    // company with no contact person produces no row, and only
                                    // address values read before this point appear in the row.
                                    interlocOuvert = false;
                                    string ligne = "";
                                    ligne += "\"" + infoTiers.CiviliteInterloc + "\",";
                                    ligne += "\"" + infoTiers.PrenomInterloc + "\",";
                                    // Builds the Nom column as "NOM, CIVILITE PRENOM". For
                                    // example, NomInterloc "N", CiviliteInterloc "C" and
                                    // PrenomInterloc "P" give "N, C P".
                                    ligne += "\"" + infoTiers.NomInterloc + ", " + infoTiers.CiviliteInterloc + " " + infoTiers.PrenomInterloc + "\",";
                                    ligne += "\"" + infoTiers.Adr1 + "\",";
                                    ligne += "\"" + infoTiers.Adr2 + "\",";
                                    // Leaves "Rue (bureau) 3" empty so the later values stay under
                                    // their header columns.
                                    ligne += ",";
                                    ligne += "\"" + infoTiers.Ville + "\",";
                                    ligne += "\"" + infoTiers.CP + "\",";
                                    ligne += "\"" + infoTiers.Pays + "\",";
                                    ligne += "\"" + infoTiers.Fax + "\",";
                                    ligne += "\"" + infoTiers.Tel + "\",";
                                    ligne += "\"" + infoTiers.Portable + "\",";
                                    ligne += "\"" + infoTiers.Email + "\",";
                                    // The trailing comma adds an empty 15th field after Société.
                                    ligne += "\"" + infoTiers.Nom + "\",";


                                    stream.WriteLine(ligne);
                                }
                            }
                            else if (reader1.IsValue())
                            {
                                // Branches are tested in order, and only the first match takes the
                                // value. CIVILITE and NOM appear both here and in the contact
                                // branches, so reordering this chain changes which field they
                                // fill.
                                if (nodename == "CODE" && !compteOuvert)
                                {
                                    infoTiers.Code = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "TYPE" && !compteOuvert )
                                {
                                    infoTiers.Type = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "CIVILITE" && !compteOuvert)
                                {
                                    infoTiers.Civilite = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "NOM" && !compteOuvert)
                                {
                                    infoTiers.Nom = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "SITEWEB" && !compteOuvert)
                                {
                                    infoTiers.Web = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "NOTE" && !compteOuvert)
                                {
                                    infoTiers.Note = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "ADR1" && compteOuvert != false)
                                {
                                    infoTiers.Adr1 = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "ADR2" && compteOuvert != false)
                                {
                                    infoTiers.Adr2 = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "CODEPOSTAL" && compteOuvert != false)
                                {
                                    infoTiers.CP = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "VILLE" && compteOuvert != false)
                                {
                                    infoTiers.Ville = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "PAYS" && compteOuvert != false)
                                {
                                    infoTiers.Pays = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "CIVILITE" && interlocOuvert != false)
                                {
                                    infoTiers.CiviliteInterloc = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "PRENOM" && interlocOuvert != false)
                                {
                                    infoTiers.PrenomInterloc = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "NOM" && interlocOuvert != false)
                                {
                                    infoTiers.NomInterloc = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "TELEPHONE" && interlocOuvert != false)
                                {
                                    infoTiers.Tel = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "FAX" && interlocOuvert != false)
                                {
                                    infoTiers.Fax = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "PORTABLE" && interlocOuvert != false)
                                {
                                    infoTiers.Portable = reader1.GetNodeValueAsString();
                                }
                                else if (nodename == "EMAIL")
                                {
                                    if (interlocOuvert)
                                        infoTiers.Email = reader1.GetNodeValueAsString();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The failure reaches ExporterToOutlook, and the partial file is removed.
                _fileOuvert = false;
            }
            finally
            {
                stream.Close();
                if (!_fileOuvert) File.Delete(_ofd.FileName);
            }
        }
        #endregion
    }
}
