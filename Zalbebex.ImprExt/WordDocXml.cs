/*
 * Turns the pages held by the base class into one Word 2003 XML document and opens it. CanUsed
 * offers the format only when the registry names a recent enough Word. WriteDoc then streams the
 * whole file through one SaxWriter: the header, a bullet list definition and view options come
 * first. Each page then becomes a table built from the page's grid, and the page setup comes last.
 * Every StartElement is matched by an EndElement in nesting order, so moving a block means moving
 * its closing calls too. WriteDoc also replaces each written cell's Textes with a newline-split
 * copy, and reports one progress step per table row.
 */
using System;
using System.Collections.Generic;
using Zalbebex.ImpExp.SDK;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Win32;

namespace Zalbebex.ImprExt
{
    /// <summary>
    /// Word export built on ExcelDoc, reading the inherited page list, landscape flag, row height
    /// and concentrator.
    /// </summary>
    class WordDocXml : ExcelDoc
    {
        /// <summary>
        /// The constructors only pass their arguments on to the base.
        /// </summary>
        public WordDocXml()
            : base()
        {
        }

        public WordDocXml(int XmlVersion, IConcentrator Concentrateur)
            : base(XmlVersion, Concentrateur)
        {
        }

        public WordDocXml(int XmlVersion)
            : base(XmlVersion)
        {
        }

        override public string Name
        {
            get
            {
                return "Microsoft Word";
            }
        }

        override public string Description
        {
            get
            {
                return "Génère un fichier Microsoft Word (XML). \r\n" +
                    "(Compatible avec les versions 2003 et supérieures)";
            }
        }

        public override bool CanUsed()
        {
            bool canused = false;
            // Word is only offered when the registry's current Word.Application progid ends in a
            // version of 11 or more, the first whose Word reads this XML format.
            // The key is only read, and Word is not offered when it has no CurVer.
            RegistryKey HKClasse = Registry.ClassesRoot.OpenSubKey("Word.Application\\CurVer");
            if (HKClasse != null)
            {
                // Reads the key's default value, its unnamed entry.
                string Ligne = HKClasse.GetValue("").ToString();
                string[] version = Ligne.Split('.');
                // With a value such as Word.Application.11 the split gives three parts and the
                // third, 11, passes; Word.Application.10 fails.
                if (version[0].Equals("Word") && version[1].Equals("Application") && Convert.ToInt32(version[2]) >= 11)
                {
                    canused = true;
                }
            }

            return canused;
        }

        /// <summary>
        /// Builds the file top to bottom in a single pass; the name gains .xml first, so the writer
        /// and the final Process.Start use the same path.
        /// </summary>
        public override void WriteDoc(string filename)
        {
            SaxWriter writer;
            // Started only when pages exist, advanced after each row and stopped after the
            // document is closed.
            ThreadedProgress progressStatus = new ThreadedProgress();

            // The check ignores case, so "Report.Xml" keeps its name while "Report" and
            // "a.xml.bak" get ".xml" added.
            if (!filename.ToUpper().EndsWith(".XML"))
                filename += ".xml";

            writer = new SaxWriter();
            writer.StartDocument(filename, false, false);
            // This processing instruction is the Office marker that makes Windows open the XML
            // file in Word rather than as plain XML.
            writer.WriteProcessingInstruction("mso-application", "progid=\"Word.Document\"");
            writer.StartElement("w:wordDocument");
            writer.AddAttribute("xmlns:w", "http://schemas.microsoft.com/office/word/2003/wordml");
            writer.AddAttribute("xmlns:v", "urn:schemas-microsoft-com:vml");
            writer.AddAttribute("xmlns:wx", "http://schemas.microsoft.com/office/word/2003/auxHint");
            writer.AddAttribute("xmlns:o", "urn:schemas-microsoft-com:office:office");
            // preserve keeps leading, trailing and repeated spaces inside the text runs written
            // below.
            writer.AddAttribute("xml:space", "preserve");
            // Fixed title and company, written into the document properties.
            writer.StartElement("o:DocumentProperties");
            writer.StartElement("o:Title");
            writer.SetValueAsText("Edition Externe ZALBEBEX");
            writer.EndElement();
            writer.StartElement("o:Company");
            writer.SetValueAsText("ZALBEBEX");
            writer.EndElement();
            writer.EndElement();
            //---- Debut Listes
            writer.StartElement("w:lists");
            // Defines list 1: level 0 shows the lvlText character in the Symbol font with a
            // 360-twip, quarter-inch, hanging indent. The w:list with ilfo 1 points to it through
            // ilst 1, and bullet paragraphs refer to ilfo 1, so these ids must stay in step.
            writer.StartElement("w:listDef");
            writer.AddAttribute("w:listDefId", "1");
            writer.StartElement("w:lvl");
            writer.AddAttribute("w:ilvl", "0");
            writer.StartElement("w:lvlText");
            writer.AddAttribute("w:val", "·");
            writer.EndElement();
            writer.StartElement("w:pPr");
            writer.StartElement("w:ind");
            writer.AddAttribute("w:left", "360");
            writer.AddAttribute("w:hanging", "360");
            writer.EndElement();
            writer.EndElement();
            writer.StartElement("w:rPr");
            writer.StartElement("w:rFonts");
            writer.AddAttribute("w:ascii", "Symbol");
            writer.AddAttribute("w:h-ansi", "Symbol");
            writer.AddAttribute("w:hint", "default");
            writer.EndElement();
            writer.EndElement();
            writer.EndElement();
            writer.EndElement();
            writer.StartElement("w:list");
            writer.AddAttribute("w:ilfo", "1");
            writer.StartElement("w:ilst");
            writer.AddAttribute("w:val", "1");
            writer.EndElement();
            writer.EndElement();
            writer.EndElement();
            //---- Fin Listes
            //---- Debut DocOptio
            writer.StartElement("w:docPr");
            // Opens the document in print layout view.
            writer.StartElement("w:view");
            writer.AddAttribute("w:val", "print");
            writer.EndElement();
            writer.EndElement();
            //---- Fin DocOptio
            writer.StartElement("w:body");
            // The w:body and wx:sect elements stay open over all tables and are closed just before
            // the root at the end.
            writer.StartElement("wx:sect");

            // One step per row, sized from the first page: 3 pages of 40 rows give 120 steps. The
            // check avoids reading pages[0] from an empty list.
            if (pages.Count > 0)
                progressStatus.StartProgressWithCount(_Concent, pages[0].Rows * pages.Count);
            
            foreach (Page Pa in pages)
            {
                // Debut Tableau
                writer.StartElement("w:tbl");
                // One table per page; in pct units 5000 means 100 percent, so the table spans the
                // full text width.
                writer.StartElement("w:tblPr");
                writer.StartElement("w:tblW");
                writer.AddAttribute("w:w", "5000");
                writer.AddAttribute("w:type", "pct");
                writer.EndElement();
                writer.EndElement();
                // Debut Grille
                writer.StartElement("w:tblGrid");
                // One grid column per page column, each Largeur points wide: the string builds
                // Largeur times 20 twips, so Largeur 14 gives "28" plus "0", that is 280.
                for (int i = 1; i <= Pa.Cols; i++)
                {
                    writer.StartElement("w:gridCol");
                    writer.AddAttribute("w:w", (Pa.Largeur * 2).ToString() + "0");
                    writer.EndElement();
                }
                writer.EndElement();
                // Debut Lignes tableau
                for (int i = 1; i <= Pa.Rows; i++)
                {
                    writer.StartElement("w:tr");
                    writer.StartElement("w:trPr");
                    writer.StartElement("w:trHeight");
                    // exact keeps the row at this height whatever its content.
                    writer.AddAttribute("w:h-rule", "exact");
                    // Landscape uses the fixed row height from the base; portrait derives it from
                    // the column width minus 20 twips, so Largeur 14 gives 280 - 20 = 260.
                    if (Paysage)
                    {
                        writer.AddAttribute("w:val", C_HAUTEUR_LIG.ToString());
                    }
                    else
                    {
                        writer.AddAttribute("w:val", (Pa.Largeur * 2 * 10 - 20).ToString());
                    }
                    writer.EndElement();
                    writer.EndElement();
                    // Debut Cellules
                    for (int j = 1; j <= Pa.Cols; j++)
                    {
                        // A merged cell is written only when it sits in the same column as its
                        // merge's parent cell, continuing a vertical merge on that row. Merged
                        // cells in other columns are skipped, because the gridSpan of the cell to
                        // their left already covers them. Unmerged cells are always written.
                        bool fusionable = false;
                        if (Pa.GetCell(i, j).Merged == true)
                        {
                            if (Pa.GetCell(i, j).col == Pa.GetCell(i, j).parent.col)
                            {
                                fusionable = true;
                            }
                        }
                        if (Pa.GetCell(i, j).Merged == false || fusionable)
                        {
                            writer.StartElement("w:tc");
                            writer.StartElement("w:tcPr");
                            writer.StartElement("w:tcW");
                            // Cell width matches its grid column, in dxa, twentieths of a point.
                            writer.AddAttribute("w:w", (Pa.Largeur * 2).ToString() + "0");
                            writer.AddAttribute("w:type", "dxa");
                            writer.EndElement();

                            // La couleur de fond
                            Cellule CFT = Pa.GetCell(i, j);
                            // Shading is written only when the HTML color string does not parse to
                            // Color.Transparent; the same string is then written as the fill.
                            if (!Color.Transparent.Equals(ColorTranslator.FromHtml(CFT.GetCouleurFond())))
                            {
                                writer.StartElement("w:shd");
                                writer.AddAttribute("w:val", "clear");
                                writer.AddAttribute("w:color", "auto");
                                writer.AddAttribute("w:fill", CFT.GetCouleurFond());
                                writer.EndElement();
                            }

                            // Merge H
                            if (CFT.Width > 0)
                            {
                                // A cell with Width above 0 starts a horizontal merge over Width +
                                // 1 grid columns, so Width 2 gives gridSpan 3. A merged cell
                                // written here copies its parent's span, so every row of a
                                // vertical merge covers the same columns.
                                writer.StartElement("w:gridSpan");
                                writer.AddAttribute("w:val", (CFT.Width + 1).ToString());
                                writer.EndElement();
                            }
                            else if (CFT.Merged)
                            {
                                writer.StartElement("w:gridSpan");
                                writer.AddAttribute("w:val", (CFT.parent.Width + 1).ToString());
                                writer.EndElement();
                            }
                            // Merge V
                            if (CFT.Height > 0)
                            {
                                // restart opens a vertical merge on a cell with Height above 0; a
                                // bare vmerge without a value continues the merge of the cell
                                // above.
                                writer.StartElement("w:vmerge");
                                writer.AddAttribute("w:val", "restart");
                                writer.EndElement();
                            }
                            else if (CFT.Merged)
                            {
                                writer.StartElement("w:vmerge");
                                writer.EndElement();
                            }

                            // Gestion bordures de au 0 jusqu'au 4cotes
                            if (Pa.GetCell(i, j).Shapes.Count > 0)
                            {
                                // Each entry in Shapes adds one border side, as a single line in
                                // that entry's color; ssPosition values 2, 4, 8 and 16 choose the
                                // side.
                                writer.StartElement("w:tcBorders");
                                for (int k = 0; k < Pa.GetCell(i, j).Shapes.Count; k++)
                                {
                                    switch (Pa.GetCell(i, j).Shapes[k].ssPosition)
                                    {
                                        case 2:
                                            // gauche
                                            writer.StartElement("w:left");
                                            break;
                                        case 4:
                                            // haut
                                            writer.StartElement("w:top");
                                            break;
                                        case 8:
                                            // droite
                                            writer.StartElement("w:right");
                                            break;
                                        case 16:
                                            // bas
                                            writer.StartElement("w:bottom");
                                            break;
                                    }
                                    writer.AddAttribute("w:val", "single");
                                    writer.AddAttribute("w:color", ColorTranslator.ToHtml(Pa.GetCell(i, j).Shapes[k].ssColor));
                                    writer.EndElement();
                                }
                                writer.EndElement();
                            }


                            // Text is centered vertically in every written cell.
                            writer.StartElement("w:vAlign");
                            writer.AddAttribute("w:val", "center");
                            writer.EndElement();

                            // Closes w:tcPr; the cell properties must come before the cell's
                            // paragraph.
                            writer.EndElement();

                            // Each text is split on line feeds into copies with the same
                            // formatting, and every piece after the first is flagged NewLine so a
                            // line break is written before it. For example the text A, line feed,
                            // B becomes A and B, with B flagged.
                            List<Texte> converted = new List<Texte>();
                            foreach (Texte g in CFT.Textes)
                            {
                                string[] lines = g.Txt.Split('\n');
                                for (int f = 0; f < lines.Length; f++)
                                {
                                    Texte nt = new Texte(g.FontName, g.Fontsize, g.Bold, g.Underline, g.Italic, g.cColor, lines[f], g.Indent, g.Alignment);
                                    converted.Add(nt);
                                    if (f > 0)
                                    {
                                        nt.NewLine = true;
                                    }
                                }
                            }
                            // The cell keeps the split list after export, in place of its original
                            // Textes.
                            CFT.Textes = converted;
                            // All texts of the cell go into a single paragraph; an empty cell
                            // still gets an empty w:p, since Word expects each table cell to hold
                            // a paragraph.
                            if (CFT.Textes.Count > 0)
                            {
                                bool bulletMode = false;
                                // A paragraph takes one set of properties, before its runs: those
                                // of its first printed text.
                                bool pPrDone = false;
                                writer.StartElement("w:p");
                                foreach (Texte txt in CFT.Textes)
                                {
                                    // The bullet markers only switch bulletMode and write no run.
                                    // Paragraph properties are written once, so bullets apply only
                                    // when the opening marker comes before the cell's first
                                    // printed text. That paragraph then has no indent and uses
                                    // list 1.
                                    if (txt.Txt.Equals("<API@BULLET>"))
                                    {
                                        bulletMode = true;
                                    }
                                    else if (txt.Txt.Equals("</API@BULLET>"))
                                    {
                                        bulletMode = false;
                                    }
                                    else
                                    {
                                        if (!pPrDone)
                                        {
                                            pPrDone = true;
                                            writer.StartElement("w:pPr");
                                            if (!bulletMode)
                                            {
                                                writer.StartElement("w:ind");
                                                // w:left is in twips, so Indent 10 gives 200.
                                                writer.AddAttribute("w:left", (txt.Indent * 20).ToString());
                                                writer.EndElement();
                                            }
                                            writer.StartElement("w:jc");
                                            // HorizontalAlignment has just these three values, so
                                            // jc always receives a value.
                                            switch (txt.Alignment)
                                            {
                                                case HorizontalAlignment.Center:
                                                    writer.AddAttribute("w:val", "center");
                                                    break;
                                                case HorizontalAlignment.Left:
                                                    writer.AddAttribute("w:val", "left");
                                                    break;
                                                case HorizontalAlignment.Right:
                                                    writer.AddAttribute("w:val", "right");
                                                    break;
                                            }
                                            writer.EndElement();
                                            if (bulletMode)
                                            {
                                                writer.StartElement("w:listPr");
                                                writer.StartElement("w:ilfo");
                                                writer.AddAttribute("w:val", "1");
                                                writer.EndElement();
                                                writer.EndElement();
                                            }
                                            writer.EndElement();
                                        }

                                        // Each printed text becomes one run with its own font,
                                        // size, style and color.
                                        writer.StartElement("w:r");
                                        writer.StartElement("w:rPr");
                                        writer.StartElement("w:rFonts");
                                        writer.AddAttribute("w:ascii", txt.FontName);
                                        writer.AddAttribute("w:h-ansi", txt.FontName);
                                        writer.AddAttribute("w:cs", txt.FontName);
                                        writer.EndElement();
                                        writer.StartElement("w:sz");
                                        // w:sz counts half-points and the size is first reduced by
                                        // one: Fontsize 11 gives (11 - 1) * 2 = 20, that is 10
                                        // points.
                                        writer.AddAttribute("w:val", ((txt.Fontsize - 1) * 2).ToString());
                                        writer.EndElement();
                                        if (txt.Bold)
                                        {
                                            writer.StartElement("w:b");
                                            writer.EndElement();
                                        }
                                        if (txt.Underline)
                                        {
                                            writer.StartElement("w:u");
                                            writer.AddAttribute("w:val", "single");
                                            writer.EndElement();
                                        }
                                        if (txt.Italic)
                                        {
                                            writer.StartElement("w:i");
                                            writer.EndElement();
                                        }

                                        writer.StartElement("w:color");
                                        // The color is written as the string
                                        // ColorTranslator.ToHtml returns for it.
                                        writer.AddAttribute("w:val", ColorTranslator.ToHtml(txt.cColor));
                                        writer.EndElement();
                                        writer.EndElement();
                                        // gestion \n, après les propriétés du run
                                        if (txt.NewLine == true)
                                        {
                                            writer.StartElement("w:br");
                                            writer.EndElement();
                                        }

                                        writer.StartElement("w:t");

                                        writer.SetValueAsText(txt.Txt);
                                        writer.EndElement();

                                        writer.EndElement();
                                    }
                                }
                                // Closes the cell's single paragraph.
                                writer.EndElement();	
                            }
                            else
                            {
                                writer.StartElement("w:p");
                                writer.EndElement();
                            }
                            // Closes w:tc, ending the written cell.
                            writer.EndElement();
                        }
                    }
                    // Closes w:tr, then counts the row as one progress step.
                    writer.EndElement();
                    
                    progressStatus.DoStep();
                }
                // Closes w:tbl. The paragraph after each table keeps consecutive tables apart, and
                // every page but the last also gets a page break there. Page does not override
                // Equals, so the test compares references with the last page.
                writer.EndElement();
                writer.StartElement("w:p");
                writer.StartElement("w:r");
                if (!Pa.Equals(pages[pages.Count - 1]))
                {
                    writer.StartElement("w:br");
                    writer.AddAttribute("w:type", "page");
                    writer.EndElement();
                }
                writer.EndElement();
                writer.EndElement();
            }
            // Page setup at the end of the body. Landscape sets a page size in twips, wider than
            // high, with the landscape flag; portrait writes no size, leaving Word's default.
            writer.StartElement("w:sectPr");
            {
                if (Paysage)
                {
                    int w = 16839, h = 11907;
                    writer.StartElement("w:pgSz");
                    writer.AddAttribute("w:w", w.ToString());
                    writer.AddAttribute("w:h", h.ToString());
                    writer.AddAttribute("w:orient", "landscape");
                    writer.EndElement();
                }
                // Margins of 500 twips, 25 points, on every side.
                writer.StartElement("w:pgMar");
                writer.AddAttribute("w:top", "500");
                writer.AddAttribute("w:right", "500");
                writer.AddAttribute("w:bottom", "500");
                writer.AddAttribute("w:left", "500");
                writer.EndElement();
            }
            writer.EndElement();
            // Closes wx:sect, then w:body, then the root w:wordDocument.
            writer.EndElement();
            writer.EndElement();
            writer.EndElement();
            // Finishes the file before the progress stops and before the file is opened.
            writer.EndDocument();

            progressStatus.StopProgress();

            try
            {
                // Opens the written file with the application the shell associates with it. Any
                // failure is caught after the file already exists, and SetXmlFileToProcess is then
                // called with an empty string passed by reference.
                Process.Start(filename);
            }
            catch
            {
                string fileOutput = "";
                SetXmlFileToProcess(ref fileOutput);
            }
        }
    }
}
