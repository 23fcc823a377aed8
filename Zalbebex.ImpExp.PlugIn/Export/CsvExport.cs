/*
 * Exports third-party records from an XML file to a CSV file chosen by the user, writing one line
 * per contact. DoExecute shows a progress window, gets the XML path and calls ExporterToCsv, which
 * only sets up and opens a save dialog. The reading and writing happen in the dialog's FileOk
 * handler. The handler reads each TIERS element in a streaming way and builds the current record
 * in an XMLDataTiers value. The shared flag _fileOuvert carries the outcome back to ExporterToCsv
 * and decides whether the partial file is deleted.
 */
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
        /// <summary>
        /// Created in DoExecute and set back to null in its finally block; _sfd_FileOk updates its
        /// text, so the handler relies on DoExecute having created it first.
        /// </summary>
        private ThreadedProgress _fmProgress;
        #endregion

        #region Types spécifiques
        /// <summary>
        /// Holds the values of the TIERS being read. Company and address fields stay the same for
        /// every contact of that TIERS, while the contact fields are reset at each INTERLOCUTEUR.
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

            /// <summary>
            /// Called at the start of each TIERS so that no value carries over from the previous
            /// record.
            /// </summary>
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
            /// Called when each INTERLOCUTEUR opens, so a contact without FAX or EMAIL gets empty
            /// columns instead of the previous contact's values.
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
            // Marks the plug-in as handling third-party (Tiers) data.
            get { return PlugInType.Tiers; }
        }

        /// <summary>
        /// Type de traitement
        /// </summary>
        public override PlugInMode Mode
        {
            // Out marks this plug-in as an export, not an import.
            get { return PlugInMode.Out; }
        }
        #endregion

        #region Méthodes protégées
        /// <summary>
        /// Traitement du plug-in
        /// </summary>
        protected override bool DoExecute()
        {
            // Stays false if an exception occurs before the export returns.
            bool bRetour = false;
            string xmlfile = "";

            try
            {
                // Reused if one already exists; the finally block sets it to null, so a normal run
                // starts with a new window.
                if (_fmProgress == null)
                    _fmProgress = new ThreadedProgress();
                _fmProgress.InfoProgress = "Création des données pivot...";
                _fmProgress.StartProgress(null);

                xmlfile = GetXmlFileToProcess();

                // Rejects an empty or whitespace-only path before any dialog opens.
                if (xmlfile.Trim().Length <= 0)
                    throw new pluginException("Aucun fichier à traiter n'a été envoyé au plug-in !");

                // Also false when the user cancels the save dialog, so a cancel shows the failure
                // message below.
                bRetour = ExporterToCsv(xmlfile);
                // Stopped before the message box so the progress window is not left up behind it;
                // the finally block stops it again and releases it.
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
                // Keeps the exception for the base class, then rethrows it unchanged; the finally
                // block still closes the progress window.
                this._LastException = e;
                throw;
            }
            finally
            {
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
        /// Only prepares and shows the save dialog. The export itself runs in _sfd_FileOk while
        /// ShowDialog is open, so cancelling the dialog writes nothing. This method returns true
        /// only when a file was chosen and the export went through.
        /// </summary>
        private bool ExporterToCsv(string sXmlDataFile)
        {
            // Kept in a field because the FileOk handler gets only the sender and event arguments.
            _xmlfile = sXmlDataFile;
            // Reset so that a success from an earlier run cannot make this run count as done.
            _fileOuvert = false;
            _sfd.DefaultExt = "csv";
            _sfd.Filter = "Fichiers CSV(*.csv)|*.csv";
            // FileOk fires when the user confirms a file name, while ShowDialog is still open.
            _sfd.FileOk += new CancelEventHandler(_sfd_FileOk);
            // Both conditions are needed: OK with _fileOuvert false means the handler failed and
            // deleted the file.
            return _sfd.ShowDialog(this._Concent) == DialogResult.OK && _fileOuvert;
        }

        private string _xmlfile;
        private bool _fileOuvert;
        private SaveFileDialog _sfd = new SaveFileDialog();
        /// <summary>
        /// Never sets e.Cancel, so the dialog closes even when the export fails.
        /// </summary>
        private void _sfd_FileOk(object sender, CancelEventArgs e)
        {
            // Name of the most recent start or end element; each text value is assigned according
            // to it.
            string nodename = "";
            // Track whether the reader is inside an ADRESSE or an INTERLOCUTEUR element; they
            // decide which field a CIVILITE or NOM value fills.
            bool adresseOuverte = false, interlocOuvert= false;

            // Overwrites any existing file, since append is false, and uses the system's default
            // encoding.
            StreamWriter stream = new StreamWriter(_sfd.FileName,false,Encoding.Default);
            // Fourteen column headers; the order must match the fields that are concatenated when
            // each contact closes.
            stream.WriteLine("\"Titre\",\"Prénom\",\"Nom\",\"Rue (bureau)\",\"Rue (bureau) 2\",\"Rue (bureau) 3\",\"Ville (bureau)\",\"Code postal (bureau)\",\"Pays (bureau)\",\"Télécopie (bureau)\",\"Téléphone (bureau)\",\"Tél. mobile\",\"Adresse de messagerie\",\"Société\"");
            XMLDataTiers infoTiers = new XMLDataTiers();
            try
            {
                this._fmProgress.InfoProgress = "Chargement de Microsoft Outlook en cours...";

                // Set before reading; the catch block turns it back to false on any failure.
                _fileOuvert = true;
                if (_fileOuvert)
                {
                    SaxReader reader = new SaxReader();
                    reader.Load(_xmlfile);

                    this._fmProgress.InfoProgress = "Création des fiches de contacts en cours...";

                    reader.SelectNodeRoot("CONTACTS");
                    // Each pass handles one TIERS element under the CONTACTS root.
                    while (reader.MoveToNode("TIERS"))
                    {
                        // The sub-reader is limited to the current TIERS, so the inner loop ends
                        // at its closing tag.
                        SaxReader subReader = reader.GetSubTree();
                        infoTiers.Clear();
                        while (subReader.Read())
                        {
                            if (subReader.IsStartNode())
                            {
                                nodename = subReader.Name();
                                if (nodename == "ADRESSE")
                                    adresseOuverte = true;
                                if (nodename=="INTERLOCUTEUR")
                                {
                                    interlocOuvert = true;
                                    infoTiers.ClearInterloc();
                                }
                            }
                            else if (subReader.IsEndNode())
                            {
                                // End elements also update nodename, not only start elements.
                                nodename = subReader.Name();
                                if (nodename == "ADRESSE")
                                    adresseOuverte = false;
                                if (nodename == "INTERLOCUTEUR")
                                {
                                    // Writes one line when a contact closes. A TIERS with three
                                    // contacts gives three lines with the same company and
                                    // address, and a TIERS with no contact gives none.
                                    interlocOuvert = false;
                                    string ligne = "";
                                    ligne += "\"" + infoTiers.CiviliteInterloc + "\",";
                                    ligne += "\"" + infoTiers.PrenomInterloc + "\",";
                                    // Builds the Nom column, e.g. NomInterloc "Dupont",
                                    // CiviliteInterloc "M.", PrenomInterloc "Jean" give "Dupont,
                                    // M. Jean".
                                    ligne += "\"" + infoTiers.NomInterloc + ", " + infoTiers.CiviliteInterloc + " " + infoTiers.PrenomInterloc + "\",";
                                    ligne += "\"" + infoTiers.Adr1 + "\",";
                                    ligne += "\"" + infoTiers.Adr2 + "\",";
                                    // Leaves the "Rue (bureau) 3" column empty, with no quotes.
                                    ligne += ",";
                                    ligne += "\"" + infoTiers.Ville + "\",";
                                    ligne += "\"" + infoTiers.CP + "\",";
                                    ligne += "\"" + infoTiers.Pays + "\",";
                                    ligne += "\"" + infoTiers.Fax + "\",";
                                    ligne += "\"" + infoTiers.Tel + "\",";
                                    ligne += "\"" + infoTiers.Portable + "\",";
                                    ligne += "\"" + infoTiers.Email + "\",";
                                    // Company name for the Société column; the trailing comma adds
                                    // an empty field at the end of the line.
                                    ligne += "\"" + infoTiers.Nom + "\",";


                                    stream.WriteLine(ligne);
                                }
                            }
                            else if (subReader.IsValue())
                            {
                                // The branches are tested from top to bottom and only the first
                                // match is applied. Company-level fields are read only while no
                                // ADRESSE is open.
                                if (nodename == "CODE" && !adresseOuverte)
                                {
                                    infoTiers.Code = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "TYPE" && !adresseOuverte )
                                {
                                    infoTiers.Type = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "CIVILITE" && !adresseOuverte)
                                {
                                    infoTiers.Civilite = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "NOM" && !adresseOuverte)
                                {
                                    infoTiers.Nom = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "SITEWEB" && !adresseOuverte)
                                {
                                    infoTiers.Web = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "NOTE" && !adresseOuverte)
                                {
                                    infoTiers.Note = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "ADR1" && adresseOuverte != false)
                                {
                                    infoTiers.Adr1 = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "ADR2" && adresseOuverte != false)
                                {
                                    infoTiers.Adr2 = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "CODEPOSTAL" && adresseOuverte != false)
                                {
                                    infoTiers.CP = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "VILLE" && adresseOuverte != false)
                                {
                                    infoTiers.Ville = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "PAYS" && adresseOuverte != false)
                                {
                                    infoTiers.Pays = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "CIVILITE" && interlocOuvert != false)
                                {
                                    infoTiers.CiviliteInterloc = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "PRENOM" && interlocOuvert != false)
                                {
                                    infoTiers.PrenomInterloc = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "NOM" && interlocOuvert != false)
                                {
                                    infoTiers.NomInterloc = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "TELEPHONE" && interlocOuvert != false)
                                {
                                    infoTiers.Tel = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "FAX" && interlocOuvert != false)
                                {
                                    infoTiers.Fax = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "PORTABLE" && interlocOuvert != false)
                                {
                                    infoTiers.Portable = subReader.GetNodeValueAsString();
                                }
                                else if (nodename == "EMAIL")
                                {
                                    if (interlocOuvert)
                                        infoTiers.Email = subReader.GetNodeValueAsString();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The failure reaches ExporterToCsv, and the partial file is removed.
                _fileOuvert = false;
            }
            finally
            {
                // Closes the file before any deletion, so the writer has released it.
                stream.Close();
                // Removes the file when the handler failed, so a failed export leaves no partial
                // CSV behind.
                if (!_fileOuvert) File.Delete(_sfd.FileName);
            }
        }
        #endregion
    }
}
