/*
 * Exports partner data from an XML file into a new Excel workbook with three sheets: partners with
 * their address and contact, bank details, and payment modes. DoExecute shows a progress window,
 * gets the file path and calls ExporterToExcelWithSax. That method starts Excel through COM
 * interop, writes sheet titles and column headers, then walks the XML start, end and value events
 * once. It fills one reused TiersData and one reused ModeRegData and writes a row when certain
 * elements close. It then formats each sheet using the column counts the header writers stored,
 * shows Excel and releases the COM references.
 */
using System;
using Zalbebex.ImpExp.SDK;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Office.Interop.Excel;

namespace Zalbebex.ImpExp.PlugIn
{
    public class ExcelExport : CustomPlugIn
    {
        /// <summary>
        /// Created and disposed by DoExecute; ExporterToExcelWithSax dereferences it without a null
        /// check, so it must only be called while DoExecute holds a live instance.
        /// </summary>
        ThreadedProgress _fmProgress = null;

        /// <summary>
        /// COM references set by Excel_LoadApplication and released and nulled by
        /// Excel_ReleaseApplication; they are valid only between those two calls inside one export.
        /// </summary>
        private Workbooks _WBooks = null;
        private Workbook _WBook = null;
        private Sheets _WSheets = null;
        private Worksheet _WSheet = null;
        private Worksheet _WSheetRIB = null;
        private Worksheet _WSheetModeReg = null;
        private ApplicationClass _ExcelApp = null;
        /// <summary>
        /// Set by the three header writers to the number of headers they wrote (20, 14 and 9) and
        /// read later by the formatters as the last column, so headers must be written before
        /// formatting.
        /// </summary>
        private int _nbMaxColonnes = 0;
        private int _nbMaxColonnesRIB = 0;
        private int _nbMaxColonnesModeReg = 0;

        public override string Group
        {
            get { return "Excel"; }
        }

        public override string Name
        {
            get { return "Exporter vers un fichier Microsoft Excel"; }
        }

        public override string Description
        {
            get { return "Exporte les données vers un fichier Microsoft Excel (XLS).\r\n(Compatible avec les versions 2003 et 2007)"; }
        }

        public override PlugInType Type
        {
            get { return PlugInType.Tiers; }
        }

        public override PlugInMode Mode
        {
            get { return PlugInMode.Out; }
        }

        #region Execution interne du PlugIn
        protected override bool DoExecute()
        {
            bool bRet = false;
            string sXmlDataFileToSend = "";

            try
            {
                // After a previous run the finally block has nulled the field, so each run
                // normally builds a fresh progress window here.
                if (_fmProgress == null) _fmProgress = new ThreadedProgress();
                _fmProgress.InfoProgress = "Création des données pivot...";
                _fmProgress.StartProgress(null);

                sXmlDataFileToSend = GetXmlFileToProcess();
                // A path that is empty or only whitespace counts as missing; the exception reaches
                // the catch below, is recorded and rethrown, so no message box is shown for it.
                if (sXmlDataFileToSend.Trim().Length <= 0)
                    throw new pluginException("Aucun fichier à traiter n'a été envoyé au plug-in !");

                // Failures inside the export are caught there and reported as false rather than
                // thrown, which is what leads to the message box below.
                bRet = ExporterToExcelWithSax(sXmlDataFileToSend);
                _fmProgress.StopProgress();

                if (!bRet)
                    MessageBox.Show(_Concent,
                              "L'export des données au format Excel a échoué !",
                              "Export vers Excel",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Error);
            }
            catch (Exception e)
            {
                _LastException = e;
                throw;
            }
            finally
            {
                // Runs on success, failure and exception alike, so StopProgress may be called a
                // second time after the call above; nulling the field makes the next DoExecute
                // create a new window.
                if (_fmProgress != null)
                {
                    _fmProgress.StopProgress();
                    _fmProgress = null;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Reports the plug-in usable only when the Excel interop assembly can be resolved; it does
        /// not check that Excel itself starts. The type is named in a lambda, compiled only when it
        /// is called, so a missing assembly fails inside the try.
        /// </summary>
        public override bool CanUsed()
        {
            bool bRet = true;
            try
            {
                Assembly.GetAssembly(new Func<Type>(() => typeof(ApplicationClass))());
            }
            catch (Exception)
            {
                bRet = false;
            }
            return bRet;
        }
        #endregion

        #region Constructeurs
        public ExcelExport(int XmlVersion) : base(XmlVersion) { }
        public ExcelExport() : base() { }
        public ExcelExport(int XmlVersion, IConcentrator Concentrateur) : base(XmlVersion, Concentrateur) { }
        #endregion

        #region Création des onglets
        #region Fonction interne des remplissages de cellule
        /// <summary>
        /// Convenience overload that writes the value as text.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range SetExcelCellule(int numLig, int numCol, string Value, Worksheet sheet)
        {
            return SetExcelCellule(numLig, numCol, Value, sheet, false);
        }

        /// <summary>
        /// Writes one cell with font size 8 and either text format "@" or the two-decimal format
        /// "0.00", then returns the cell's Range.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range SetExcelCellule(int numLig, int numCol, string Value, Worksheet sheet, bool bNumerique)
        {
            Microsoft.Office.Interop.Excel.Range rRange = null;
            rRange = (Microsoft.Office.Interop.Excel.Range)sheet.Cells[numLig, numCol];
            // Every cell starts at size 8; the header row is later raised to 10 and the title row
            // to 18 by the formatters.
            rRange.Font.Size = 8;
            if (!bNumerique)
            {
                // Text format keeps values such as codes or postal codes with leading zeros
                // exactly as given instead of letting Excel turn them into numbers.
                rRange.NumberFormat = "@";
            }
            else
            {
                rRange.NumberFormat = "0.00";
            }
            // The format is set before the value so that Excel applies it when the value is
            // entered.
            rRange.Value2 = Value;
            return rRange;
        }
        #endregion
        #endregion

        #region Export des données
        private bool ExporterToExcelWithSax(string sXmlDataFile)
        {
            // Row layout: title on row 1, headers on row 3, and each sheet's counter starts at 4
            // and is pre-incremented before every write, so the first data row is 5. With three
            // partner rows, numLigTiers ends at 7 and formatting covers rows 3 to 7; with none it
            // stays at 4.
            bool bRet = true;

            // Numero de ligne courante des titres
            int numLigTitre = 1;

            // Numero de ligne courante des entetes de colonne
            int numLigTitreCol = numLigTitre + 2;

            // Numero de ligne courante des données => Tiers
            int numLigTiers = numLigTitreCol + 1;

            // première ligne des données => Tiers
            int numLigFirstTiers = numLigTiers;

            // Numero de ligne courante des données => RIB
            int numLigRIB = numLigTitreCol + 1;

            // première ligne des données => RIB
            int numLigFirstRIB = numLigRIB;

            // Numero de ligne courante des données => Modes de règlement
            int numLigModeReg = numLigTitreCol + 1;

            // première ligne des données => Modes de règlement
            int numLigFirstModeReg = numLigModeReg;

            // Position courante du parcours XML
            string sCurPos = "";
            // These flags record which enclosing element is open; value events are routed by them
            // together with sCurPos, the name of the last start or end tag seen.
            bool bInAdresse = false;
            bool bInInterloc = false;
            bool bInRIB = false;
            bool bInModeRegs = false;
            bool bInModeRegsLig = false;

            SaxReader sr = null;
            TiersData sTiers = new TiersData();
            ModeRegData sModeReg = new ModeRegData();

            try
            {
                _fmProgress.InfoProgress = "Chargement des données à envoyer en cours...";

                sr = new SaxReader();
                // Loading happens before Excel is started, so a bad file fails without opening
                // Excel, and the finally block still runs.
                sr.Load(sXmlDataFile);

                // Progress advances once per stage and once per start tag, giving feedback that
                // grows with the size of the file.
                _fmProgress.DoStep();


                // Chargement de Excel
                Excel_LoadApplication();

                _fmProgress.DoStep();


                // Création des titres des pages
                Excel_CreateTitle(_WSheet, numLigTitre, "Liste des tiers");
                Excel_CreateTitle(_WSheetRIB, numLigTitre, "Relevés d'identité bancaire");
                Excel_CreateTitle(_WSheetModeReg, numLigTitre, "Modes de règlement");

                // Création des titres de colonnes
                Excel_CreateLigneTitleTiers(_WSheet, numLigTitreCol);
                Excel_CreateLigneTitleRIB(_WSheetRIB, numLigTitreCol);
                Excel_CreateLigneTitleModeReg(_WSheetModeReg, numLigTitreCol);

                _fmProgress.DoStep();


                // PArcours les balises de l'arbre en utilisant SAX
                while (sr.Read())
                {
                    if (sr.IsStartNode())
                    {
                        _fmProgress.DoStep();

                        // Value events carry no name of their own, so the element name is kept
                        // here and used when the next value arrives.
                        sCurPos = sr.Name();
                        // A new partner resets all accumulated partner data and marks it as not
                        // yet written.
                        if (sCurPos == "TIERS")
                        {
                            // initialisation
                            sTiers.Clear();
                            sTiers.Send = false;
                        }
                        else if (sCurPos == "ADRESSE")
                        {
                            // initialisation
                            bInAdresse = true;
                            // Only the address part is reset, so partner-level fields read earlier
                            // are repeated on each address row.
                            sTiers.ClearAdresse();
                            sTiers.Send = false;
                        }
                        else if (sCurPos == "INTERLOCUTEUR")
                        {
                            // initialisation
                            bInInterloc = true;
                            // Only the contact part is reset, while the current partner and
                            // address values are kept for the row written when this element
                            // closes.
                            sTiers.ClearInterloc();
                            sTiers.Send = false;
                        }
                        else if (sCurPos == "RIB")
                        {
                            // initialisation
                            bInRIB = true;
                        }
                        else if (sCurPos == "MODEREGLEMENTS")
                        {
                            // initialisation
                            bInModeRegs = true;
                            // Mode header values are not reset here, only the written flag.
                            sModeReg.Send = false;
                        }
                        else if (sCurPos == "LIGNE")
                        {
                            // LIGNE is meaningful only inside MODEREGLEMENTS; anywhere else the
                            // tag is ignored.
                            if (bInModeRegs)
                            {
                                // initialisation
                                bInModeRegsLig = true;
                                // Each line resets only its own fields and keeps the mode's code,
                                // label and note, so every line row repeats them.
                                sModeReg.ClearLig();
                                sModeReg.Send = false;
                            }
                        }
                    }
                    else if (sr.IsEndNode())
                    {
                        sCurPos = sr.Name();
                        if (sCurPos == "TIERS")
                        {
                            // Envoyer le tiers dans ce cas
                            if (!sTiers.Send)
                            {
                                // A row is written here only if Send is still false. Each TIERS,
                                // ADRESSE and INTERLOCUTEUR start resets Send, and
                                // Excel_CreateLigneTiers sets it on the data it receives.
                                Excel_CreateLigneTiers(_WSheet, ++numLigTiers, sTiers);
                            }
                        }
                        else if (sCurPos == "ADRESSE")
                        {
                            // The flag is cleared before writing so that later values fall back to
                            // partner-level routing.
                            bInAdresse = false;
                            // Envoyer le tiers dans ce cas
                            if (!sTiers.Send)
                            {
                                // An address that has not produced a row yet produces one now,
                                // holding the partner fields and this address.
                                Excel_CreateLigneTiers(_WSheet, ++numLigTiers, sTiers);
                            }
                        }
                        else if (sCurPos == "INTERLOCUTEUR")
                        {
                            bInInterloc = false;
                            // Envoyer le tiers dans ce cas
                            if (!sTiers.Send)
                            {
                                // Each contact closing with Send still false produces its own row,
                                // combining partner, address and contact fields.
                                Excel_CreateLigneTiers(_WSheet, ++numLigTiers, sTiers);
                            }
                        }
                        else if (sCurPos == "RIB")
                        {
                            // The RIB row is written on every RIB close regardless of Send, using
                            // whatever partner fields have been read so far; a RIB that precedes
                            // ADRESSE still sees the previous partner's address fields only if
                            // Clear does not reset them. Send is left as it is, so a partner with
                            // only a RIB still gets its row when TIERS closes.
                            bInRIB = false;
                            // Envoyer le RIB du tiers dans ce cas
                            Excel_CreateLigneRIB(_WSheetRIB, ++numLigRIB, sTiers);
                        }
                        else if (sCurPos == "MODEREGLEMENTS")
                        {
                            // The flag is cleared first so that later CODE, LIBELLE or NOTE values
                            // go back to the partner branch.
                            bInModeRegs = false;
                            // Envoyer le mode de règlement dans ce cas
                            if (!sModeReg.Send)
                            {
                                // A payment mode whose Send is still false at the close gets one
                                // row holding only its header values and the line fields as they
                                // stand.
                                Excel_CreateLigneModeReg(_WSheetModeReg, ++numLigModeReg, sModeReg);
                            }
                        }
                        else if (sCurPos == "LIGNE")
                        {
                            if (bInModeRegs)
                            {
                                bInModeRegsLig = false;
                                // Envoyer le mode de règlement dans ce cas
                                if (!sModeReg.Send)
                                {
                                    // Each line with Send still false produces one row with the
                                    // mode's header values and this line's values.
                                    Excel_CreateLigneModeReg(_WSheetModeReg, ++numLigModeReg, sModeReg);
                                }
                            }
                        }
                    }
                    else if (sr.IsValue())
                    {
                        // Partner-level values are taken only when no sub-element is open; the
                        // same tag names inside sub-elements, such as NOM or CODE, go to their own
                        // fields instead.
                        if (!bInAdresse && !bInInterloc && !bInModeRegs && !bInRIB)
                        {
                            if (sCurPos == "CODE") sTiers.Code = sr.GetNodeValueAsString();
                            else if (sCurPos == "TYPE") sTiers.Type = sr.GetNodeValueAsString();
                            else if (sCurPos == "CIVILITE") sTiers.Civilite = sr.GetNodeValueAsString();
                            else if (sCurPos == "NOM") sTiers.Nom = sr.GetNodeValueAsString();
                            else if (sCurPos == "MODEREG") sTiers.ModeReg = sr.GetNodeValueAsString();
                            else if (sCurPos == "SITEWEB") sTiers.SiteWeb = sr.GetNodeValueAsString();
                            else if (sCurPos == "NOTE") sTiers.Note = sr.GetNodeValueAsString();
                        }
                        else if (bInAdresse && !bInInterloc && !bInModeRegs)
                        {
                            if (sCurPos == "LIBELLE") sTiers.AdrLib = sr.GetNodeValueAsString();
                            else if (sCurPos == "ADR1") sTiers.Adr1 = sr.GetNodeValueAsString();
                            else if (sCurPos == "ADR2") sTiers.Adr2 = sr.GetNodeValueAsString();
                            else if (sCurPos == "CODEPOSTAL") sTiers.AdrCP = sr.GetNodeValueAsString();
                            else if (sCurPos == "VILLE") sTiers.AdrVille = sr.GetNodeValueAsString();
                            else if (sCurPos == "PAYS") sTiers.AdrPays = sr.GetNodeValueAsString();
                        }
                        else if (bInAdresse && bInInterloc == true)
                        {
                            if (sCurPos == "CIVILITE") sTiers.IntCivilite = sr.GetNodeValueAsString();
                            else if (sCurPos == "PRENOM") sTiers.IntPrenom = sr.GetNodeValueAsString();
                            else if (sCurPos == "NOM") sTiers.IntNom = sr.GetNodeValueAsString();
                            else if (sCurPos == "TELEPHONE") sTiers.IntTel = sr.GetNodeValueAsString();
                            else if (sCurPos == "FAX") sTiers.IntFax = sr.GetNodeValueAsString();
                            else if (sCurPos == "PORTABLE") sTiers.IntPort = sr.GetNodeValueAsString();
                            else if (sCurPos == "EMAIL") sTiers.IntEmail = sr.GetNodeValueAsString();
                        }
                        else if (bInRIB)
                        {
                            if (sCurPos == "DOMICILIATION") sTiers.Domiciliation = sr.GetNodeValueAsString();
                            else if (sCurPos == "RIB1") sTiers.RIB1 = sr.GetNodeValueAsString();
                            else if (sCurPos == "RIB2") sTiers.RIB2 = sr.GetNodeValueAsString();
                            else if (sCurPos == "RIB3") sTiers.RIB3 = sr.GetNodeValueAsString();
                            else if (sCurPos == "RIB4") sTiers.RIB4 = sr.GetNodeValueAsString();
                            else if (sCurPos == "PAYSRIB") sTiers.PaysRib = sr.GetNodeValueAsString();
                            else if (sCurPos == "GESTIONIBAN") sTiers.GestionIBAN = sr.GetNodeValueAsBool();
                            else if (sCurPos == "PAYSIBAN") sTiers.PaysIBAN = sr.GetNodeValueAsString();
                            else if (sCurPos == "CLEIBAN") sTiers.CleIBAN = sr.GetNodeValueAsString();
                        }
                        else if (bInModeRegs)
                        {
                            // Header tags are tested before the line tags, so CODE, LIBELLE or
                            // NOTE inside a LIGNE still set the mode's header values.
                            if (sCurPos == "CODE") sModeReg.Code = sr.GetNodeValueAsString();
                            else if (sCurPos == "LIBELLE") sModeReg.Libelle = sr.GetNodeValueAsString();
                            else if (sCurPos == "NOTE") sModeReg.Note = sr.GetNodeValueAsString();
                            else if (bInModeRegsLig)
                            {
                                // JOUR, POUR and NJ are read as numbers and written later in cells
                                // with the "0.00" format.
                                if (sCurPos == "JOUR") sModeReg.Jour = sr.GetNodeValueAsNumber();
                                else if (sCurPos == "POUR") sModeReg.Pour = sr.GetNodeValueAsNumber();
                                else if (sCurPos == "NJ") sModeReg.NJ = sr.GetNodeValueAsNumber();
                                else if (sCurPos == "MODEP") sModeReg.ModeP = sr.GetNodeValueAsString();
                                else if (sCurPos == "TYPEP") sModeReg.TypeP = sr.GetNodeValueAsString();
                                else if (sCurPos == "MOISENTIER") sModeReg.MoisEntier = sr.GetNodeValueAsBool();
                            }
                        }
                    }
                }

                _fmProgress.DoStep();


                // Mettre en formes les cellules
                Excel_FormaterTitle(_WSheet, numLigTitre, _nbMaxColonnes);
                Excel_FormaterTitle(_WSheetRIB, numLigTitre, _nbMaxColonnesRIB);
                Excel_FormaterTitle(_WSheetModeReg, numLigTitre, _nbMaxColonnesModeReg);

                Excel_FormaterLignes(_WSheet, numLigTitreCol, numLigFirstTiers, numLigTiers, _nbMaxColonnes);
                Excel_FormaterLignes(_WSheetRIB, numLigTitreCol, numLigFirstRIB, numLigRIB, _nbMaxColonnesRIB);
                Excel_FormaterLignes(_WSheetModeReg, numLigTitreCol, numLigFirstModeReg, numLigModeReg, _nbMaxColonnesModeReg);

                // The workbook is left open and unsaved in a visible Excel; only the interop
                // references are released, in finally, so the user decides whether to save.
                _ExcelApp.Visible = true;
            }
            catch (Exception e)
            {
                // The exception is kept in _LastException and turned into a false result, which
                // makes DoExecute show its failure message.
                _LastException = e;
                bRet = false;
            }
            finally
            {
                // Excel is released on failure too, so a hidden Excel is not left running.
                Excel_ReleaseApplication();
                // The reader is closed after Excel is released.
                sr.Close();
                sr = null;
            }
            return bRet;
        }
        #endregion

        #region Creation des lignes de titreCol
        /// <summary>
        /// The counter is reset before the pre-increments, so it ends equal to the number of
        /// headers (20). The order must match the cell order in Excel_CreateLigneTiers.
        /// </summary>
        private void Excel_CreateLigneTitleTiers(Worksheet ASheet, int iNumLig)
        {
            _nbMaxColonnes = 0;
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Code Tiers");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Type Tiers");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Civilité");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Nom");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Mode de règlement");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Site WEB");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Note");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Libellé Adresse");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Adresse 1");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Adresse 2");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Code postal");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Ville");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Pays");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Civilité Inter.");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Prénom Inter.");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Nom Inter.");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Téléphone");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Télécopie");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "Tél. Portable");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnes, "E-mail");
        }

        /// <summary>
        /// Writes 14 headers in the same column order as Excel_CreateLigneRIB; the "Clé RIB" column
        /// receives the RIB4 value.
        /// </summary>
        private void Excel_CreateLigneTitleRIB(Worksheet ASheet, int iNumLig)
        {
            _nbMaxColonnesRIB = 0;
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "Code Tiers");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "Type Tiers");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "Civilité");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "Nom");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "Mode de règlement");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "Domiciliation");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "RIB1");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "RIB2");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "RIB3");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "Clé RIB");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "Pays RIB");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "Gestion IBAN");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "Pays IBAN");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesRIB, "Clé IBAN");
        }

        /// <summary>
        /// Writes 9 headers; "Pour" comes before "Jour" here and in Excel_CreateLigneModeReg, so
        /// the two stay aligned.
        /// </summary>
        private void Excel_CreateLigneTitleModeReg(Worksheet ASheet, int iNumLig)
        {
            _nbMaxColonnesModeReg = 0;
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesModeReg, "Code");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesModeReg, "Libellé");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesModeReg, "Note");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesModeReg, "Pour");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesModeReg, "Jour");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesModeReg, "Nombre de jour");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesModeReg, "Mode de paiement");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesModeReg, "Type de paiement");
            Excel_CreateTitleColonne(ASheet, iNumLig, ++_nbMaxColonnesModeReg, "Mois entier");
        }
        #endregion

        #region Fonctions de mise en formes
        /// <summary>
        /// Draws borders around the block from the header row to the last data row across nbcol
        /// columns, then styles the header row and auto-fits the columns. Row 4, left empty by the
        /// pre-incremented counters, is included in the block.
        /// </summary>
        private void Excel_FormaterLignes(Worksheet ASheet, int NumLigTitleCol, int NumLigFirst, int NumLigLast, int nbcol)
        {
            Microsoft.Office.Interop.Excel.Range rng = ASheet.get_Range(ASheet.Cells[NumLigTitleCol, 1], ASheet.Cells[NumLigLast, nbcol]);
            // Diagonals and inner lines are switched off and the four outer edges drawn as
            // hairlines, so the block shows as a single framed table.
            rng.Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlLineStyleNone;
            rng.Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlLineStyleNone;
            rng.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            rng.Borders[XlBordersIndex.xlEdgeLeft].Weight = XlBorderWeight.xlHairline;
            rng.Borders[XlBordersIndex.xlEdgeLeft].ColorIndex = XlColorIndex.xlColorIndexAutomatic;
            rng.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            rng.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlHairline;
            rng.Borders[XlBordersIndex.xlEdgeTop].ColorIndex = XlColorIndex.xlColorIndexAutomatic;
            rng.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            rng.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlHairline;
            rng.Borders[XlBordersIndex.xlEdgeBottom].ColorIndex = XlColorIndex.xlColorIndexAutomatic;
            rng.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            rng.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlHairline;
            rng.Borders[XlBordersIndex.xlEdgeRight].ColorIndex = XlColorIndex.xlColorIndexAutomatic;
            rng.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlLineStyleNone;
            rng.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlLineStyleNone;
            // The right edge is set a second time as thin, and this last setting is the one that
            // stays.
            rng.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            rng.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;
            rng.Borders[XlBordersIndex.xlEdgeRight].ColorIndex = XlColorIndex.xlColorIndexAutomatic;

            // EnableAutoFilter is a sheet property that only affects how AutoFilter behaves when
            // the sheet is protected; it does not add filter buttons.
            ASheet.EnableAutoFilter = true;

            // A thin line under the header row separates it from the data.
            rng = ASheet.get_Range(ASheet.Cells[NumLigTitleCol, 1], ASheet.Cells[NumLigTitleCol, nbcol]);
            rng.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            rng.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlThin;
            rng.Borders[XlBordersIndex.xlEdgeBottom].ColorIndex = XlColorIndex.xlColorIndexAutomatic;

            rng = ASheet.get_Range(ASheet.Cells[NumLigTitleCol, 1], ASheet.Cells[NumLigTitleCol, nbcol]);
            rng.Font.Bold = true;
            rng.Font.Size = 10;
            // Auto-fit runs after all values are written, so column widths follow the final
            // contents, the title in column A included.
            ASheet.Columns.AutoFit();
        }

        /// <summary>
        /// Merges each row of the range from column 1 to nbcol and centres the title across it:
        /// A1:T1 for partners (20 columns), A1:N1 for bank details (14) and A1:I1 for payment modes
        /// (9).
        /// </summary>
        private void Excel_FormaterTitle(Worksheet ASheet, int NumLig, int nbcol)
        {
            Microsoft.Office.Interop.Excel.Range rng = ASheet.get_Range(ASheet.Cells[NumLig, 1], ASheet.Cells[NumLig, nbcol]);
            rng.Font.Bold = true;
            rng.Font.Size = 18;
            rng.Merge(true);
            rng.HorizontalAlignment = XlHAlign.xlHAlignCenterAcrossSelection;
        }
        #endregion

        #region Creation des lignes
        /// <summary>
        /// Writes 20 cells in header order and marks the data as written so the enclosing close
        /// events do not repeat the row.
        /// </summary>
        private void Excel_CreateLigneTiers(Worksheet ASheet, int NumLig, TiersData ATiers)
        {
            int nbcol = 0;
            SetExcelCellule(NumLig, ++nbcol, ATiers.Code, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.Type, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.Civilite, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.Nom, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.ModeReg, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.SiteWeb, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.Note, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.AdrLib, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.Adr1, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.Adr2, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.AdrCP, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.AdrVille, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.AdrPays, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.IntCivilite, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.IntPrenom, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.IntNom, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.IntTel, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.IntFax, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.IntPort, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.IntEmail, ASheet);
            ATiers.Send = true;
        }

        /// <summary>
        /// Writes 14 text cells; partner fields come first so each bank row can be matched to its
        /// partner. It does not set Send.
        /// </summary>
        private void Excel_CreateLigneRIB(Worksheet ASheet, int NumLig, TiersData ATiers)
        {
            int nbcol = 0;
            SetExcelCellule(NumLig, ++nbcol, ATiers.Code, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.Type, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.Civilite, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.Nom, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.ModeReg, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.Domiciliation, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.RIB1, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.RIB2, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.RIB3, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.RIB4, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.PaysRib, ASheet);
            // The boolean is written as its text form, "True" or "False".
            SetExcelCellule(NumLig, ++nbcol, ATiers.GestionIBAN.ToString(), ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.PaysIBAN, ASheet);
            SetExcelCellule(NumLig, ++nbcol, ATiers.CleIBAN, ASheet);
        }

        /// <summary>
        /// Writes 9 cells; the three numbers and the boolean are converted with ToString and
        /// written to cells with the "0.00" format.
        /// </summary>
        private void Excel_CreateLigneModeReg(Worksheet ASheet, int NumLig, ModeRegData AModeReg)
        {
            int nbcol = 0;
            SetExcelCellule(NumLig, ++nbcol, AModeReg.Code, ASheet);
            SetExcelCellule(NumLig, ++nbcol, AModeReg.Libelle, ASheet);
            SetExcelCellule(NumLig, ++nbcol, AModeReg.Note, ASheet);
            SetExcelCellule(NumLig, ++nbcol, AModeReg.Pour.ToString(), ASheet, true);
            SetExcelCellule(NumLig, ++nbcol, AModeReg.Jour.ToString(), ASheet, true);
            SetExcelCellule(NumLig, ++nbcol, AModeReg.NJ.ToString(), ASheet, true);
            SetExcelCellule(NumLig, ++nbcol, AModeReg.ModeP, ASheet);
            SetExcelCellule(NumLig, ++nbcol, AModeReg.TypeP, ASheet);
            SetExcelCellule(NumLig, ++nbcol, AModeReg.MoisEntier.ToString(), ASheet, true);
            AModeReg.Send = true;
        }

        /// <summary>
        /// Header cells use the plain text format and are later bolded and resized by
        /// Excel_FormaterLignes.
        /// </summary>
        private void Excel_CreateTitleColonne(Worksheet ASheet, int NumLig, int NumCol, string Value)
        {
            SetExcelCellule(NumLig, NumCol, Value, ASheet);
        }

        /// <summary>
        /// Writes the title into A1 and also uses it as the sheet's tab name. Excel refuses names
        /// that are too long, hold forbidden characters or duplicate another sheet, and the
        /// resulting exception makes the export return false.
        /// </summary>
        private void Excel_CreateTitle(Worksheet ASheet, int NumLig, string Value)
        {
            SetExcelCellule(NumLig, 1, Value, ASheet);
            ASheet.Name = Value;
        }
        #endregion

        #region Creation et remplissage des pages Excel
        /// <summary>
        /// Starts a hidden Excel, adds one workbook and binds three worksheets to the fields. It
        /// reuses sheets 1 to 3 where the new workbook already has them and adds any that are
        /// missing.
        /// </summary>
        private void Excel_LoadApplication()
        {
            if (_fmProgress != null)
                _fmProgress.InfoProgress = "Chargement de Microsoft Excel en cours...";

            // Each call starts a separate Excel instance, which Excel_ReleaseApplication hands
            // back once the export is over.
            _ExcelApp = new ApplicationClass();
            // Excel stays hidden while cells are filled, and is shown only after formatting
            // succeeds.
            _ExcelApp.Visible = false;
            _WBooks = _ExcelApp.Workbooks;
            // A new workbook gets the number of sheets set in the user's Excel options, which is
            // why the sheet count is checked below.
            _WBook = _WBooks.Add(Missing.Value);
            _WSheets = _WBook.Worksheets;
            // Si aucunne page n'existe alors la créer
            if (_WBook.Worksheets.Count >= 1)
            {
                // The count is read again before each choice, so it already includes any sheet
                // added just before.
                _WSheet = (Worksheet)_WSheets[1];
            }
            else
            {
                _WSheet = (Worksheet)_WSheets.Add(Missing.Value, Missing.Value, Missing.Value, Missing.Value);
            }

            if (_WBook.Worksheets.Count >= 2)
            {
                _WSheetRIB = (Worksheet)_WSheets[2];
            }
            else
            {
                // The new sheet is inserted right after the first one.
                _WSheetRIB = (Worksheet)_WSheets.Add(Missing.Value, _WSheet, Missing.Value, Missing.Value);
            }

            if (_WBook.Worksheets.Count >= 3)
            {
                _WSheetModeReg = (Worksheet)_WSheets[3];
            }
            else
            {
                // This sheet is also inserted right after the first one, so when both had to be
                // added the tabs run partners, payment modes, bank details.
                _WSheetModeReg = (Worksheet)_WSheets.Add(Missing.Value, _WSheet, Missing.Value, Missing.Value);
            }
        }

        // Libère les objets COM utilisés par Excel
        private void Excel_ReleaseApplication()
        {
            // Children are released before the objects that own them: sheets, then the collection,
            // the workbook, the workbooks collection and finally the application.
            NAR(_WSheet);
            NAR(_WSheetRIB);
            NAR(_WSheetModeReg);
            NAR(_WSheets);
            NAR(_WBook);
            NAR(_WBooks);
            NAR(_ExcelApp);
            // Nulling the fields prevents a later call from releasing the same wrappers again.
            _WSheet = null;
            _WSheetRIB = null;
            _WSheetModeReg = null;
            _WSheets = null;
            _WBook = null;
            _WBooks = null;
            _ExcelApp = null;
        }

        /// <summary>
        /// Releases one interop reference; null is ignored and errors are swallowed so that the
        /// remaining objects are still released.
        /// </summary>
        private void NAR(object o)
        {
            try
            {
                if (o != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
            }
            catch { }
            finally
            {
                o = null;
            }
        }
        #endregion
    }
}
