/*
 * Exports a list, read from an XML file, into a new Excel worksheet through COM interop and leaves
 * the workbook open in a visible Excel. DoExecute shows a progress window, gets the XML file name
 * and hands it to ExporterToExcelWithSax. That method streams the file with SaxReader, starts a
 * hidden Excel, writes a title row, one header cell per COLUMN element and one sheet row per ROW
 * element, then formats the title and the table. The Excel objects are kept in fields so
 * Excel_ReleaseApplication can release them in a finally block whether or not the export
 * succeeded. ColonneData carries each column's header text, number format and font settings from
 * the XML to the formatting calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using Zalbebex.ImpExp.SDK;

namespace Zalbebex.ImpExp.PlugIn {
    public class ExcelExportListe : CustomPlugIn {
        //- déclaration en variables globales pour faciliter l'implémentation
        //- et pouvoir 'Releasé' tous les autre appels
        private ThreadedProgress _fmProgress;
        /// <summary>
        /// These wrappers are filled by Excel_LoadApplication and released, sheet first and
        /// application last, by Excel_ReleaseApplication.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Workbooks _WBooks;
        private Microsoft.Office.Interop.Excel.Workbook _WBook;
        private Microsoft.Office.Interop.Excel.Sheets _WSheets;
        private Microsoft.Office.Interop.Excel.Worksheet _WSheet;
        private Microsoft.Office.Interop.Excel.ApplicationClass _ExcelApp;

        public override string Group {
            get { return "Excel"; }
        }

        public override string Name {
            get { return "Microsoft Excel"; }
        }

        public override string Description {
            get {
                return "Génère un fichier Microsoft Excel (XLS).\r\n" +
                    "(Compatible avec les versions 2003 et 2007)";
            }
        }

        public override PlugInType Type {
            get { return PlugInType.Listes; }
        }

        public override PlugInMode Mode {
            get { return PlugInMode.OutListe; }
        }

        /// <summary>
        /// Returns false with an error box when the export reports failure, but rethrows any
        /// exception after storing it in _LastException. A blank file name is turned into a
        /// pluginException, so it takes the rethrow path.
        /// </summary>
        protected override bool DoExecute() {
            bool bReturn = false;
            string sXmlDataFile = "";

            try {
                //- création de la fenêtre de progression
                if (_fmProgress == null) {
                    // Because finally always sets _fmProgress back to null, each call builds a
                    // fresh progress window here.
                    _fmProgress = new ThreadedProgress();
                }
                _fmProgress.InfoProgress = "Création des données pivot...";
                _fmProgress.StartProgress(null);

                //- récupère le nom du fichier XML à transformer
                sXmlDataFile = GetXmlFileToProcess();

                // Each DoStep advances the shared progress window; ExporterToExcelWithSax keeps
                // stepping the same instance, so the window must exist before that call.
                _fmProgress.DoStep();

                if (sXmlDataFile.Trim().Length <= 0) {
                    throw new pluginException("Aucun fichier à traiter n'a été envoyé au plug-in !");
                }

                //- génère le fichier au format Excel
                bReturn = ExporterToExcelWithSax(sXmlDataFile);

                _fmProgress.DoStep();

                //- arrête la fenêtre de progression
                _fmProgress.StopProgress();

                //- affiche un message si export non généré
                if (bReturn == false) {
                    MessageBox.Show(_Concent, "L'export des données au format Excel a échoué !",
                        "Export vers Excel", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex) {
                _LastException = ex;
                throw;
            }
            finally {
                // Stops the window on the exception path too; on success StopProgress has already
                // run once in the try block.
                if (_fmProgress != null) {
                    _fmProgress.StopProgress();
                    _fmProgress = null;
                }
            }

            return bReturn;
        }

        public override bool CanUsed() {
            bool bReturn = true;

            try {
                // Resolving the interop type is used as the availability test; a failure is
                // reported as "not usable" instead of an error. The type is named in a lambda,
                // compiled only when it is called, so a missing assembly fails inside this try.
                Assembly.GetAssembly(new Func<Type>(() => typeof(ApplicationClass))());
            }
            catch (Exception) {
                bReturn = false;
            }


            return bReturn;
        }

        #region Constructeurs
        public ExcelExportListe(int XmlVersion)
            : base(XmlVersion) {
        }

        public ExcelExportListe()
            : base() {
        }

        public ExcelExportListe(int XmlVersion, IConcentrator Concentrateur)
            : base(XmlVersion, Concentrateur) {
        }
        #endregion

        #region Méthodes Privées
        #region Méthode EXCEL
        /// <summary>
        /// Writes one string into the cell at row numLig and column numCol, both 1-based. The
        /// number format is set before the value, in 8-point font, and the cell is returned.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range SetExcelCellule(int numLig, int numCol, string Value, Worksheet sheet, string colFormat) {
            Microsoft.Office.Interop.Excel.Range Cell = null;
            Cell = (Microsoft.Office.Interop.Excel.Range)sheet.Cells[numLig, numCol];
            Cell.Font.Size = 8;
            Cell.NumberFormat = GetCelluleFormatFromColonneFormat(colFormat);
            Cell.Value2 = Value;

            return Cell;
        }

        /// <summary>
        /// Maps the column format from the XML to an Excel number format. Only formats that start
        /// or end with '#' are numeric; everything else, including the empty string passed for
        /// titles, gives "@", the text format. For example "#,0.000;;#" gives "# ##0,000", while an
        /// unlisted numeric format such as "#,0;;" falls through to two decimals, "# ##0,00".
        /// </summary>
        private string GetCelluleFormatFromColonneFormat(string colFormat) {
            string sReturn = "@";
            //- Excel Format
            if ((colFormat.StartsWith("#")) || (colFormat.EndsWith("#"))) {
                if (colFormat.Equals("#,0;;#"))
                    sReturn = "# ##0";
                else if (colFormat.Equals("#,0.0;;#"))
                    sReturn = "# ##0,0";
                else if (colFormat.Equals("#,0.000;;#"))
                    sReturn = "# ##0,000";
                else if (colFormat.Equals("#,0.0000;;#"))
                    sReturn = "# ##0,0000";
                else if (colFormat.Equals("#,0.000000;;#"))
                    sReturn = "# ##0,000000";
                else
                    sReturn = "# ##0,00";
            }

            return sReturn;
        }

        /// <summary>
        /// Returns true on success and false if anything throws. In that case the exception is kept
        /// in _LastException and Excel is still released. Mark holds the name of the most recent
        /// start element, so every text value is attributed to that element. IsColumn and IsRow
        /// tell whether the reader is inside a COLUMN or a ROW.
        /// </summary>
        private bool ExporterToExcelWithSax(string sXmlDataFile) {
            bool bReturn = true;

            // Sheet layout: row 1 holds the merged title, row 2 stays empty, row 3 holds the
            // column headers and data starts at row 4.
            int numLigTitle = 1;
            int ligFirst = 0;
            int ligLast = 0;
            int indexRow = 0;
            string Mark = "";
            bool IsColumn = false;
            bool IsRow = false;

            ColonneData Col = null;
            SaxReader Sax = null;
            ArrayList lstColonnes = new ArrayList();
            // Values of the current ROW keyed 1, 2, 3… in reading order; the key doubles as the
            // target column number.
            Dictionary<int, string> LigneDatas = new Dictionary<int, string>();

            try {
                _fmProgress.InfoProgress = "Chargement des données à envoyer en cours...";

                Sax = new SaxReader();
                Sax.Load(sXmlDataFile);

                _fmProgress.DoStep();

                Excel_LoadApplication();

                while (Sax.Read() == true) {
                    if (Sax.IsStartNode()) {
                        _fmProgress.DoStep();

                        Mark = Sax.Name();
                        if (Mark == "COLUMN") {
                            IsColumn = true;
                            // Columns are appended in document order, so the nth COLUMN element
                            // becomes sheet column n.
                            Col = new ColonneData();
                            lstColonnes.Add(Col);
                        }
                        else if (Mark == "ROW") {
                            IsRow = true;
                            // Cleared at each ROW start so values never carry over from the
                            // previous row.
                            LigneDatas.Clear();
                        }
                        else if (Mark == "COL" &&
                            Sax.IsEndNode() && Sax.IsEmptyElement()) {
                            // An empty COL still takes a slot with an empty string, which keeps
                            // the following values aligned with their columns.
                            LigneDatas.Add(LigneDatas.Count + 1, "");
                        }
                    }
                    else if (Sax.IsEndNode()) {
                        if (Sax.Name() == "COLUMN") {
                            IsColumn = false;
                            // With numLigTitle = 1 this gives header row 3, ligLast 4 and indexRow
                            // 4. Since indexRow is reset at every COLUMN end, all COLUMN elements
                            // must come before the ROW elements, or later rows would start again
                            // at row 4.
                            ligFirst = numLigTitle + 2;
                            ligLast = ligFirst + 1;
                            indexRow = ligLast;
                            // The header for the column just closed goes into column
                            // lstColonnes.Count, its 1-based position.
                            Excel_CreateTitleColonne(_WSheet, ligFirst, lstColonnes.Count, (ColonneData)lstColonnes[lstColonnes.Count - 1]);
                        }
                        else if (Sax.Name() == "ROW") {
                            IsRow = false;
                            // The post-increment moves the next ROW one line down, e.g. rows 4, 5,
                            // 6 for three ROW elements.
                            Excel_CreateLigne(_WSheet, indexRow++, LigneDatas, lstColonnes);
                        }
                    }
                    else {
                        if (Sax.IsValue()) {
                            //- Titre
                            if (Mark == "TITLE" && IsColumn == false) {
                                // A TITLE outside any COLUMN is the sheet title, written into row
                                // 1, column 1 and later merged across all columns by
                                // Excel_FormaterTitle.
                                Excel_CreateTitle(_WSheet, numLigTitle, Sax.GetNodeValueAsString());
                            }
                            //- les colonnes
                            else if (IsColumn) {
                                if (Mark == "TITLE") {
                                    Col.Title = Sax.GetNodeValueAsString();
                                }
                                else if (Mark == "FIELDNAME") {
                                    Col.FieldName = Sax.GetNodeValueAsString();
                                    // Falls back to the field name when no TITLE has been read
                                    // yet; a TITLE read later still overwrites it.
                                    if (Col.Title.Length == 0) {
                                        Col.Title = Col.FieldName;
                                    }
                                }
                                else if (Mark == "FORMAT") {
                                    Col.Format = Sax.GetNodeValueAsString();
                                }
                                else if (Mark == "SCALE") {
                                    Col.Scale = Convert.ToInt32(Sax.GetNodeValueAsNumber());
                                }
                                else if (Mark == "FONTNAME") {
                                    Col.FontName = Sax.GetNodeValueAsString();
                                }
                                else if (Mark == "FONTSIZE") {
                                    // Font sizes may come with either a comma or a dot as decimal
                                    // separator, so they go through SizeFromString instead of the
                                    // numeric getter.
                                    Col.FontSize = SizeFromString(Sax.GetNodeValueAsString());
                                }
                                else if (Mark == "FONTBOLD") {
                                    Col.FontBold = Sax.GetNodeValueAsBool();
                                }
                                else if (Mark == "FONTITALIC") {
                                    Col.FontItalic = Sax.GetNodeValueAsBool();
                                }
                            }
                            else if (IsRow) {
                                //- on ajoute TOUT
                                LigneDatas.Add(LigneDatas.Count + 1, Sax.GetNodeValueAsString());
                            }
                        }

                    }
                }

                _fmProgress.DoStep();
                // Runs after parsing because the merge width depends on the final number of
                // columns.
                Excel_FormaterTitle(_WSheet, numLigTitle, lstColonnes);
                _fmProgress.DoStep();
                // The arguments map positionally to NumLigTitleCol = header row, NumLigFirst =
                // first data row, NumLigLast = the last row written, one above indexRow. The
                // bordered and font-formatted block runs from the header row down to that row.
                Excel_FormaterLignes(_WSheet, ligFirst, ligLast, indexRow - 1, lstColonnes);
                _fmProgress.DoStep();

                // Excel is made visible before its references are released in finally, so the
                // workbook stays open for the user. Releasing the wrappers does not close Excel.
                _ExcelApp.Visible = true;
            }
            catch (Exception ex) {
                _LastException = ex;
                bReturn = false;
            }
            finally {
                // Releasing Excel and closing the reader in finally also runs after a parse or
                // Excel error, so a hidden Excel is not left running.
                Excel_ReleaseApplication();
                Sax.Close();
                Sax = null;

                lstColonnes.Clear();
                LigneDatas.Clear();
            }

            return bReturn;
        }

        /// <summary>
        /// Draws medium outer and inner borders over the whole table, sets each column's font from
        /// its ColonneData, makes the header row bold and 2 points larger, then autofits all
        /// columns. With one column and three data rows, the range is A3:A6 when NumLigTitleCol is
        /// 3 and NumLigLast is 6.
        /// </summary>
        private void Excel_FormaterLignes(Worksheet ASheet, int NumLigTitleCol, int NumLigFirst, int NumLigLast, ArrayList lstColonnes) {
            Microsoft.Office.Interop.Excel.Range rg = ASheet.get_Range(ASheet.Cells[NumLigTitleCol, 1], ASheet.Cells[NumLigLast, lstColonnes.Count]);
            rg.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            rg.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            rg.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            rg.Borders[XlBordersIndex.xlEdgeLeft].Weight = XlBorderWeight.xlMedium;
            rg.Borders[XlBordersIndex.xlEdgeLeft].ColorIndex = XlColorIndex.xlColorIndexAutomatic;
            rg.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            rg.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlMedium;
            rg.Borders[XlBordersIndex.xlEdgeRight].ColorIndex = XlColorIndex.xlColorIndexAutomatic;
            rg.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
            rg.Borders[XlBordersIndex.xlInsideVertical].Weight = XlBorderWeight.xlMedium;
            rg.Borders[XlBordersIndex.xlInsideVertical].ColorIndex = XlColorIndex.xlColorIndexAutomatic;
            rg.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            rg.Borders[XlBordersIndex.xlInsideHorizontal].Weight = XlBorderWeight.xlMedium;
            rg.Borders[XlBordersIndex.xlInsideHorizontal].ColorIndex = XlColorIndex.xlColorIndexAutomatic;
            rg.Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlLineStyleNone;
            rg.Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlLineStyleNone;

            //- filtre
            ASheet.EnableAutoFilter = true;

            //- sépare l'entete des données
            rg = ASheet.get_Range(ASheet.Cells[NumLigTitleCol, 1], ASheet.Cells[NumLigTitleCol, lstColonnes.Count]);
            rg.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            rg.Borders[XlBordersIndex.xlInsideHorizontal].Weight = XlBorderWeight.xlMedium;
            rg.Borders[XlBordersIndex.xlInsideHorizontal].ColorIndex = XlColorIndex.xlColorIndexAutomatic;
            //- format des colonnes
            for (int i = 0; i < lstColonnes.Count; i++) {
                rg = ASheet.get_Range(ASheet.Cells[NumLigTitleCol, i + 1], ASheet.Cells[NumLigLast, i + 1]);
                rg.Font.Name = ((ColonneData)lstColonnes[i]).FontName;
                rg.Font.Size = ((ColonneData)lstColonnes[i]).FontSize;
                rg.Font.Italic = ((ColonneData)lstColonnes[i]).FontItalic;
                rg.Font.Bold = ((ColonneData)lstColonnes[i]).FontBold;
            }
            //- formate les entetes de colonnes
            rg = ASheet.get_Range(ASheet.Cells[NumLigTitleCol, 1], ASheet.Cells[NumLigTitleCol, lstColonnes.Count]);
            rg.Font.Bold = true;
            // Each header ends up 2 points above its own column's font, e.g. 10 → 12, also when
            // the columns' sizes differ.
            for (int i = 0; i < lstColonnes.Count; i++)
                ((Microsoft.Office.Interop.Excel.Range)ASheet.Cells[NumLigTitleCol, i + 1]).Font.Size = ((ColonneData)lstColonnes[i]).FontSize + 2;

            //- par défaut on ajuste la taille des colonnes
            ASheet.Columns.AutoFit();

        }

        /// <summary>
        /// Bolds the title row at 18 points, merges it from column 1 to the last column and centres
        /// it, so the title spans the table's width.
        /// </summary>
        private void Excel_FormaterTitle(Worksheet ASheet, int NumLig, ArrayList lstColonnes) {
            Microsoft.Office.Interop.Excel.Range rg = ASheet.get_Range(ASheet.Cells[NumLig, 1], ASheet.Cells[NumLig, lstColonnes.Count]);
            rg.Font.Bold = true;
            rg.Font.Size = 18;
            rg.Merge(true);
            rg.HorizontalAlignment = XlHAlign.xlHAlignCenter;
        }

        /// <summary>
        /// Pairs the nth value of the dictionary with the nth column's Format. A row with more
        /// values than columns indexes past lstColonnes, and the exception ends the export through
        /// the catch in ExporterToExcelWithSax.
        /// </summary>
        private void Excel_CreateLigne(Worksheet ASheet, int NumLig, Dictionary<int, string> dico, ArrayList lstColonnes) {
            int numCol = 0;
            foreach (string data in dico.Values) {
                SetExcelCellule(NumLig, ++numCol, data, ASheet, ((ColonneData)lstColonnes[numCol - 1]).Format);
            }
        }

        private void Excel_CreateTitleColonne(Worksheet ASheet, int NumLig, int NumCol, ColonneData colonnes) {
            // The empty format selects the text format "@", so header texts are never read as
            // numbers.
            SetExcelCellule(NumLig, NumCol, colonnes.Title, ASheet, "");
        }

        private void Excel_CreateTitle(Worksheet ASheet, int NumLig, string Value) {
            SetExcelCellule(NumLig, 1, Value, ASheet, "");
        }

        private void Excel_LoadApplication() {
            if (_fmProgress != null) {
                _fmProgress.InfoProgress = "Chargement de Microsoft Excel en cours...";
            }
            // Excel stays hidden while it is being filled; ExporterToExcelWithSax makes it visible
            // only after all formatting is done.
            _ExcelApp = new Microsoft.Office.Interop.Excel.ApplicationClass();
            _ExcelApp.Visible = false;

            //Add the first workbook
            _WBooks = _ExcelApp.Workbooks;
            // Passing System.Type.Missing lets Excel create a workbook with its default sheets;
            // the first sheet is used, and one is added only if the workbook has none.
            _WBook = _WBooks.Add(System.Type.Missing);

            //Get the first sheets from the workbook
            _WSheets = _WBook.Worksheets;
            if (_WBook.Worksheets.Count >= 1) {
                _WSheet = (Microsoft.Office.Interop.Excel.Worksheet)_WSheets[1];
            }
            else {
                _WSheet = (Microsoft.Office.Interop.Excel.Worksheet)_WSheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
            }
        }

        /// <summary>
        /// Releases the COM wrappers from child to parent, sheet before sheets, workbook, workbooks
        /// and application. Each field is then set to null so a later call starts from a clean
        /// state.
        /// </summary>
        private void Excel_ReleaseApplication() {
            NAR(_WSheet);
            _WSheet = null;

            NAR(_WSheets);
            _WSheets = null;

            NAR(_WBook);
            _WBook = null;

            NAR(_WBooks);
            _WBooks = null;

            NAR(_ExcelApp);
            _ExcelApp = null;
        }
        #endregion

        /// <summary>
        /// Parses a font size, trying a comma decimal separator first and a dot second. "10" parses
        /// on the first try; "9.5" fails with the comma separator and gives 9.5 on the retry. A
        /// value neither attempt accepts throws from the catch block, which fails the export.
        /// </summary>
        private float SizeFromString(string Value) {
            float fReturn = 8;
            NumberFormatInfo oNumberFormatInfo = new NumberFormatInfo();
            oNumberFormatInfo.NumberDecimalSeparator = ".";

            try {
                oNumberFormatInfo.NumberDecimalSeparator = ",";
                fReturn = Convert.ToSingle(Value, oNumberFormatInfo);
            }
            catch (FormatException) {
                oNumberFormatInfo.NumberDecimalSeparator = ".";
                fReturn = Convert.ToSingle(Value, oNumberFormatInfo);
            }
            return fReturn;
        }

        /// <summary>
        /// Releases one COM wrapper and swallows any error, so one failing release does not stop
        /// the ones after it; null is skipped.
        /// </summary>
        private void NAR(object o) {
            try {
                if (o != null)
                    Marshal.ReleaseComObject(o);
            }
            catch { }
            finally {
                o = null;
            }
        }
        #endregion

    }

    #region Classes Internes
    /// <summary>
    /// Header text, field name, number format, scale and font settings for one output column,
    /// filled field by field while the COLUMN element is read.
    /// </summary>
    internal class ColonneData {
        public string Title;
        public string FieldName;
        public string Format;
        public int Scale;
        public string FontName;
        public float FontSize;
        public bool FontBold;
        public bool FontItalic;

        public void Clear() {
            Title = "";
            FieldName = "";
            Format = "";
            Scale = 0;
            FontName = "";
            FontSize = 0;
            FontBold = false;
            FontItalic = false;
        }

        /// <summary>
        /// Clear runs at construction so Title starts as an empty string, which the Title.Length
        /// check in ExporterToExcelWithSax relies on when FIELDNAME is read before any TITLE.
        /// </summary>
        public ColonneData() {
            Clear();
        }
    }
    #endregion
}
