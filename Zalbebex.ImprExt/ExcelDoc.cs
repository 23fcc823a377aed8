/*
 * Exports the pages that the base class reads from the host's XML file as an Excel XML workbook.
 * DoExecute runs the steps in a fixed order: Read fills pages, BuildGrid turns each page's
 * controls into a cell grid, and WriteDoc, reached only once the user picks a target file, writes
 * the grids out and opens the result. On the grid, lines become cell borders, shapes become framed
 * and filled cell ranges, and text or RTF controls put their runs into the first cell of a range,
 * which is merged when possible. WriteDoc then gives each distinct cell look one shared style.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Zalbebex.ImpExp.SDK;

namespace Zalbebex.ImprExt
{
    /// <summary>
    /// Turns each page read by ApiImprExt into a grid of cells, columns 280 twips wide and rows 260
    /// twips high, and writes the grids as an Excel 2003 XML spreadsheet; WordDocXml writes the
    /// same grids as a Word document.
    /// </summary>
    class ExcelDoc : ApiImprExt
    {
        // Largeur d'une colonne et hauteur d'une ligne de la grille, en twips
        protected const int C_LARGEUR_COL = 280;
        /// <summary>
        /// 260 twips is 13 points, the row height that WriteDoc writes.
        /// </summary>
        protected const int C_HAUTEUR_LIG = 260;

        public ExcelDoc()
            : base()
        {
        }

        public ExcelDoc(int XmlVersion, IConcentrator Concentrateur)
            : base(XmlVersion, Concentrateur)
        {
        }

        public ExcelDoc(int XmlVersion)
            : base(XmlVersion)
        {
        }

        override public string Name
        {
            get
            {
                return "Microsoft Excel";
            }
        }

        override public string Description
        {
            get
            {
                return "Génère un fichier Microsoft Excel (XML). \r\n" +
                    "(Compatible avec les versions 2003 et supérieures)";
            }
        }

        public override bool CanUsed()
        {
            // Excel n'est proposé que si sa version courante, "Excel.Application.N", est 11 ou plus
            RegistryKey HKClasse = Registry.ClassesRoot.OpenSubKey("Excel.Application\\CurVer");
            // A missing CurVer key means the plug-in is not offered.
            if (HKClasse == null)
                return false;
            // For example, "Excel.Application.16" splits into "Excel", "Application" and "16" and
            // gives true, while "Excel.Application.10" gives false.
            string[] version = HKClasse.GetValue("").ToString().Split('.');
            return version[0].Equals("Excel") && version[1].Equals("Application") && Convert.ToInt32(version[2]) >= 11;
        }

        protected override bool DoExecute()
        {
            bool ok = false;
            try
            {
                // The path comes from the host through the data event, and Read must fill pages
                // before any grid is built.
                Read(GetXmlFileToProcess());
                foreach (Page Pa in pages)
                    BuildGrid(Pa);

                // The dialog below is owned by the concentrator, whose Handle is the host window.
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.DefaultExt = "xml";
                sfd.Filter = "Fichiers XML(*.xml)|*.xml";
                // Sans fichier choisi rien n'est écrit
                if (sfd.ShowDialog(_Concent) == DialogResult.OK)
                {
                    WriteDoc(sfd.FileName);
                    ok = true;
                }
            }
            catch (Exception e)
            {
                // The exception is kept for GetLastError and rethrown so that
                // Concentrateur.ExecutePlugIn can show it.
                _LastException = e;
                throw;
            }
            // True only when the user chose a file and WriteDoc returned.
            return ok;
        }

        #region Grille
        // La ligne ou la colonne d'une position, à partir de 1
        private static int First(int pos, int size)
        {
            // Integer division on twips: positions 0 to 259 fall in row 1, and 520 falls in row 3
            // (520 / 260 + 1).
            return pos / size + 1;
        }

        // La ligne ou la colonne de la cellule qui contient le bord bas ou droit, au moins la première
        private static int Last(int pos, int length, int size)
        {
            // For Y = 100 and H = 300, (399 / 260) + 1 = 2, so the control covers rows 1 to 2. For
            // a zero length on a boundary, Y = 260 and H = 0 give 259 / 260 + 1 = 1, and Math.Max
            // raises this back to First's 2.
            return Math.Max(First(pos, size), (pos + length - 1) / size + 1);
        }

        /// <summary>
        /// Crée la grille de la page, assez grande pour ses blocs et ses contrôles, et y place les
        /// contrôles ; ceux que Read a écartés (Y négatif) sont ignorés.
        /// </summary>
        private void BuildGrid(Page Pa)
        {
            // Starting at 1 keeps a page with no controls at a 1 by 1 grid.
            int rows = 1;
            int cols = 1;
            List<Control> controls = new List<Control>();
            foreach (Bloc bl in Pa.Blocs)
            {
                // Each bloc's MaxHeight is measured from position 0, so the grid is at least as
                // tall as the tallest bloc even when its controls end higher up.
                rows = Math.Max(rows, Last(0, bl.MaxHeight, C_HAUTEUR_LIG));
                foreach (Control ctl in bl.Controls)
                {
                    if (ctl.Y < 0) continue;
                    // Controls are collected first because SetGrid must build the grid at full
                    // size before any cell is touched; they are then placed in reading order,
                    // which decides which control wins a border or a merge.
                    controls.Add(ctl);
                    rows = Math.Max(rows, Last(ctl.Y, ctl.H, C_HAUTEUR_LIG));
                    cols = Math.Max(cols, Last(ctl.X, ctl.W, C_LARGEUR_COL));
                }
            }
            Pa.SetGrid(rows, cols);
            foreach (Control ctl in controls)
                Place(Pa, ctl);
        }

        private void Place(Page Pa, Control ctl)
        {
            int r1 = First(ctl.Y, C_HAUTEUR_LIG);
            int c1 = First(ctl.X, C_LARGEUR_COL);
            int r2 = Last(ctl.Y, ctl.H, C_HAUTEUR_LIG);
            int c2 = Last(ctl.X, ctl.W, C_LARGEUR_COL);
            switch (ctl.Type)
            {
                // Border codes: 2 left, 4 top, 8 right, 16 bottom. A line with both W and H
                // non-zero matches neither test and leaves no mark.
                case Control.ControlType.Line:
                    // Un trait horizontal borde le haut de sa ligne, un trait vertical la gauche de sa colonne
                    if (ctl.H == 0)
                        for (int j = c1; j <= c2; j++) Pa.GetCell(r1, j).AddShape(4, ctl.Foreground);
                    else if (ctl.W == 0)
                        for (int i = r1; i <= r2; i++) Pa.GetCell(i, c1).AddShape(2, ctl.Foreground);
                    break;
                case Control.ControlType.Shape:
                    // Every cell of the range gets the background, but only the outer edges get
                    // borders; AddShape keeps the first border on each side, so a side already set
                    // by an earlier control keeps its colour.
                    for (int i = r1; i <= r2; i++)
                    {
                        for (int j = c1; j <= c2; j++)
                        {
                            Cellule ce = Pa.GetCell(i, j);
                            if (i == r1) ce.AddShape(4, ctl.Foreground);
                            if (i == r2) ce.AddShape(16, ctl.Foreground);
                            if (j == c1) ce.AddShape(2, ctl.Foreground);
                            if (j == c2) ce.AddShape(8, ctl.Foreground);
                            if (ctl.Background.A > 0) ce.SetCouleurFond(ctl.Background);
                        }
                    }
                    break;
                default:
                    Cellule first = Pa.GetCell(r1, c1);
                    // A range is merged only when the control spans more than one cell and none of
                    // those cells is already taken; otherwise the text still goes into the first
                    // cell, which may then hold texts from several controls.
                    if ((r2 > r1 || c2 > c1) && CanMerge(Pa, r1, c1, r2, c2))
                    {
                        // Width and Height count the extra columns and rows: a control over rows 2
                        // to 4 in a single column gives Height 2 and Width 0, the values written
                        // as MergeDown and MergeAcross.
                        first.Width = c2 - c1;
                        first.Height = r2 - r1;
                        for (int i = r1; i <= r2; i++)
                        {
                            for (int j = c1; j <= c2; j++)
                            {
                                if (i == r1 && j == c1) continue;
                                // Covered cells point back to the first cell and are skipped when
                                // writing.
                                Pa.GetCell(i, j).Merged = true;
                                Pa.GetCell(i, j).parent = first;
                            }
                        }
                    }
                    // A Text control becomes a single Texte with indent 0; an Rtf control is split
                    // into formatted runs.
                    if (ctl.Type == Control.ControlType.Text)
                        first.Textes.Add(new Texte(ctl.FontName, ctl.FontSize, ctl.Bold, ctl.Underline, ctl.Italic, ctl.Foreground, ctl.Texte, 0, GetAlignment(ctl.Cadrage)));
                    else
                        first.Textes.AddRange(GetRtfTextes(ctl.Texte));
                    // Transparent has alpha 0, so a control without a background leaves any colour
                    // already set.
                    if (ctl.Background.A > 0) first.SetCouleurFond(ctl.Background);
                    break;
            }
        }

        // Des cellules ne sont fusionnées que si aucune n'est déjà fusionnée ni n'a de texte
        private static bool CanMerge(Page Pa, int r1, int c1, int r2, int c2)
        {
            for (int i = r1; i <= r2; i++)
            {
                for (int j = c1; j <= c2; j++)
                {
                    Cellule ce = Pa.GetCell(i, j);
                    // A Width or Height above zero marks the first cell of an existing merge,
                    // which Merged alone does not flag.
                    if (ce.Merged || ce.Width > 0 || ce.Height > 0 || ce.Textes.Count > 0) return false;
                }
            }
            return true;
        }

        // Le cadrage est lu comme les drapeaux de DrawText : 1 centré, 2 à droite
        private static HorizontalAlignment GetAlignment(string cadrage)
        {
            int flags;
            // An empty or non-numeric cadrage leaves flags at 0, which gives Left; "1" or "3"
            // gives Center because bit 1 is tested first, and "2" gives Right.
            int.TryParse(cadrage, out flags);
            if ((flags & 1) != 0) return HorizontalAlignment.Center;
            if ((flags & 2) != 0) return HorizontalAlignment.Right;
            return HorizontalAlignment.Left;
        }

        /// <summary>
        /// Lit un RTF : un Texte par suite de caractères de même forme, commençant par '\n' quand
        /// il ouvre un paragraphe ; les paragraphes à puces sont entre les Textes "&lt;API@BULLET&gt;"
        /// et "&lt;/API@BULLET&gt;".
        /// </summary>
        private static List<Texte> GetRtfTextes(string src)
        {
            List<Texte> textes = new List<Texte>();
            // The RichTextBox serves only as an RTF parser and is disposed once the runs are
            // extracted.
            using (RichTextBox rtb = new RichTextBox())
            {
                rtb.Rtf = src;
                string text = rtb.Text;
                string newLines = "";
                bool bullet = false;
                Texte cur = null;
                for (int i = 0; i < text.Length; i++)
                {
                    // Line breaks are not runs: they pile up, end the current run and are put in
                    // front of the next one, so "ab\ncd" in a single format gives "ab" and then
                    // "\ncd".
                    if (text[i] == '\n')
                    {
                        newLines += "\n";
                        cur = null;
                        continue;
                    }
                    // Selecting a single character exposes its font, colour, indent and alignment.
                    rtb.Select(i, 1);
                    Font f = rtb.SelectionFont;
                    Texte t = new Texte(f.Name, (int)f.Size, f.Bold, f.Underline, f.Italic, rtb.SelectionColor, text[i].ToString(), rtb.SelectionIndent, rtb.SelectionAlignment);
                    if (cur != null && SameForm(cur, t))
                    {
                        cur.Txt += t.Txt;
                        continue;
                    }
                    // Bullet state is checked only when a run opens a paragraph (cur is null), so
                    // a marker never splits a line.
                    if (cur == null && rtb.SelectionBullet != bullet)
                    {
                        bullet = !bullet;
                        textes.Add(Marker(bullet ? "<API@BULLET>" : "</API@BULLET>"));
                    }
                    // Pending line breaks are attached to the new run, which carries them into the
                    // cell text in WriteDoc.
                    t.Txt = newLines + t.Txt;
                    newLines = "";
                    textes.Add(cur = t);
                }
                // A bullet list still open at the end gets its closing marker, so markers always
                // come in pairs.
                if (bullet) textes.Add(Marker("</API@BULLET>"));
            }
            return textes;
        }

        /// <summary>
        /// Markers have no font; IsMarker recognises them by their text alone, and FirstTexte and
        /// WriteDoc skip them.
        /// </summary>
        private static Texte Marker(string txt)
        {
            return new Texte("", 0, false, false, false, Color.Black, txt, 0, HorizontalAlignment.Left);
        }

        private static bool SameForm(Texte a, Texte b)
        {
            // Colours are compared by ARGB value, so a named and an unnamed colour with the same
            // components join the same run.
            return a.FontName == b.FontName && a.Fontsize == b.Fontsize && a.Bold == b.Bold && a.Underline == b.Underline
                && a.Italic == b.Italic && a.cColor.ToArgb() == b.cColor.ToArgb() && a.Indent == b.Indent && a.Alignment == b.Alignment;
        }
        #endregion

        #region Ecriture
        private static string ToRgb(Color c)
        {
            // Alpha is masked off: Color.Red, ARGB FFFF0000, becomes "#FF0000".
            return "#" + (c.ToArgb() & 0xFFFFFF).ToString("X6");
        }

        private static bool IsMarker(Texte t)
        {
            return t.Txt == "<API@BULLET>" || t.Txt == "</API@BULLET>";
        }

        private static Texte FirstTexte(Cellule ce)
        {
            // Returns null when the cell has no texts or only markers; its style then has no font
            // and no horizontal alignment.
            return ce.Textes.Find(t => !IsMarker(t));
        }

        // Ce qui distingue le style d'une cellule : police et couleur de son premier texte, fond et bordures
        private static string StyleKey(Cellule ce)
        {
            // Two cells share a style only when this key matches; borders are appended in the
            // order they were added, so the same borders added in another order produce a separate
            // but identical style.
            string key = ce.GetCouleurFond();
            Texte t = FirstTexte(ce);
            if (t != null)
                key += "|" + t.FontName + "|" + t.Fontsize + "|" + t.Bold + t.Italic + t.Underline + "|" + ToRgb(t.cColor) + "|" + t.Alignment;
            foreach (Shape s in ce.Shapes)
                key += "|" + s.ssPosition + ToRgb(s.ssColor);
            return key;
        }

        private static void WriteStyle(SaxWriter writer, string id, Cellule ce)
        {
            Texte t = FirstTexte(ce);
            writer.StartElement("ss:Style");
            writer.AddAttribute("ss:ID", id);
            writer.StartElement("ss:Alignment");
            if (t != null) writer.AddAttribute("ss:Horizontal", t.Alignment.ToString());
            writer.AddAttribute("ss:Vertical", "Center");
            writer.AddAttribute("ss:WrapText", "1");
            writer.EndElement();
            writer.StartElement("ss:Borders");
            foreach (Shape s in ce.Shapes)
            {
                writer.StartElement("ss:Border");
                // 2, 4 and 8 map to Left, Top and Right; anything else, which is 16 from Place,
                // becomes Bottom.
                writer.AddAttribute("ss:Position", s.ssPosition == 2 ? "Left" : s.ssPosition == 4 ? "Top" : s.ssPosition == 8 ? "Right" : "Bottom");
                writer.AddAttribute("ss:LineStyle", "Continuous");
                writer.AddAttribute("ss:Weight", "1");
                writer.AddAttribute("ss:Color", ToRgb(s.ssColor));
                writer.EndElement();
            }
            writer.EndElement();
            if (t != null)
            {
                writer.StartElement("ss:Font");
                writer.AddAttribute("ss:FontName", t.FontName);
                writer.AddAttribute("ss:Size", t.Fontsize.ToString());
                if (t.Bold) writer.AddAttribute("ss:Bold", "1");
                if (t.Italic) writer.AddAttribute("ss:Italic", "1");
                if (t.Underline) writer.AddAttribute("ss:Underline", "Single");
                writer.AddAttribute("ss:Color", ToRgb(t.cColor));
                writer.EndElement();
            }
            // The background makes a round trip through its HTML form: Transparent comes back with
            // alpha 0 and writes no Interior, while any other colour comes back opaque.
            Color fond = ColorTranslator.FromHtml(ce.GetCouleurFond());
            if (fond.A > 0)
            {
                writer.StartElement("ss:Interior");
                writer.AddAttribute("ss:Color", ToRgb(fond));
                writer.AddAttribute("ss:Pattern", "Solid");
                writer.EndElement();
            }
            writer.EndElement();
        }

        /// <summary>
        /// Writes the grids as an Excel 2003 XML spreadsheet, a worksheet per page, then opens it.
        /// </summary>
        public virtual void WriteDoc(string filename)
        {
            // Two passes run over the same cells: the first assigns style numbers and the second
            // writes them, and because no cell changes in between, the key of every non-merged
            // cell is found in styles.
            SaxWriter writer = new SaxWriter();
            // Un style par forme de cellule, dans l'ordre où elles apparaissent
            Dictionary<string, int> styles = new Dictionary<string, int>();
            List<Cellule> modeles = new List<Cellule>();
            foreach (Page Pa in pages)
            {
                for (int i = 1; i <= Pa.Rows; i++)
                {
                    for (int j = 1; j <= Pa.Cols; j++)
                    {
                        Cellule ce = Pa.GetCell(i, j);
                        string key = StyleKey(ce);
                        // Merged cells are skipped here, as in the second pass, so their looks
                        // never create styles.
                        if (!ce.Merged && !styles.ContainsKey(key))
                        {
                            // The value is an index into modeles and is written as "s" plus that
                            // index, so the third distinct look becomes "s2".
                            styles.Add(key, modeles.Count);
                            modeles.Add(ce);
                        }
                    }
                }
            }

            // The mso-application instruction tells Windows to open the file with Excel.
            writer.StartDocument(filename, false, false);
            writer.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
            writer.StartElement("ss:Workbook");
            writer.AddAttribute("xmlns:ss", "urn:schemas-microsoft-com:office:spreadsheet");
            writer.AddAttribute("xmlns:x", "urn:schemas-microsoft-com:office:excel");
            writer.StartElement("ss:Styles");
            for (int k = 0; k < modeles.Count; k++)
                WriteStyle(writer, "s" + k, modeles[k]);
            writer.EndElement();

            for (int p = 0; p < pages.Count; p++)
            {
                Page Pa = pages[p];
                writer.StartElement("ss:Worksheet");
                writer.AddAttribute("ss:Name", "Page " + (p + 1));
                writer.StartElement("ss:Table");
                // Every column of a page gets the same width, Pa.Largeur.
                for (int j = 1; j <= Pa.Cols; j++)
                {
                    writer.StartElement("ss:Column");
                    writer.AddAttribute("ss:Width", Pa.Largeur.ToString());
                    writer.EndElement();
                }
                for (int i = 1; i <= Pa.Rows; i++)
                {
                    // Integer division gives 260 / 20 = 13, since 20 twips make one point.
                    writer.StartElement("ss:Row");
                    // La hauteur des lignes du document Word, en points
                    writer.AddAttribute("ss:Height", (C_HAUTEUR_LIG / 20).ToString());
                    for (int j = 1; j <= Pa.Cols; j++)
                    {
                        Cellule ce = Pa.GetCell(i, j);
                        // Une cellule fusionnée est couverte par la première de sa fusion
                        if (ce.Merged) continue;
                        writer.StartElement("ss:Cell");
                        // Index is written for every cell because merged cells are skipped;
                        // without it, the cell after a merged range would shift left.
                        writer.AddAttribute("ss:Index", j.ToString());
                        if (ce.Width > 0) writer.AddAttribute("ss:MergeAcross", ce.Width.ToString());
                        if (ce.Height > 0) writer.AddAttribute("ss:MergeDown", ce.Height.ToString());
                        writer.AddAttribute("ss:StyleID", "s" + styles[StyleKey(ce)]);
                        string txt = "";
                        // All non-marker runs are joined, line breaks included; the cell's style
                        // takes only the first run's formatting.
                        foreach (Texte t in ce.Textes)
                            if (!IsMarker(t)) txt += t.Txt;
                        // A cell with no text gets no Data element, only its style and merge
                        // attributes.
                        if (txt.Length > 0)
                        {
                            writer.StartElement("ss:Data");
                            writer.AddAttribute("ss:Type", "String");
                            writer.SetValueAsText(txt);
                            writer.EndElement();
                        }
                        writer.EndElement();
                    }
                    writer.EndElement();
                }
                writer.EndElement();
                // Landscape pages get a page-setup orientation, written after the table inside the
                // worksheet.
                if (Paysage)
                {
                    writer.StartElement("x:WorksheetOptions");
                    writer.StartElement("x:PageSetup");
                    writer.StartElement("x:Layout");
                    writer.AddAttribute("x:Orientation", "Landscape");
                    writer.EndElement();
                    writer.EndElement();
                    writer.EndElement();
                }
                writer.EndElement();
            }
            writer.EndElement();
            writer.EndDocument();

            try
            {
                // Ouvre le fichier avec son programme associé, comme WordDocXml
                Process.Start(filename);
            }
            catch
            {
                string fileOutput = "";
                // When no program opens the file, an empty path is passed to the host through the
                // data event.
                SetXmlFileToProcess(ref fileOutput);
            }
        }
        #endregion
    }
}
