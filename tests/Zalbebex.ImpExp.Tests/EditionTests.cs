/*
 * Runs the external editions (type 2) through the window on the two-page layout edition.xml and
 * checks what each plug-in writes to sortie.xml. The XML pivot copies the layout text exactly,
 * Word writes Word 2003 XML and Excel writes Excel 2003 XML, and both are searched with the two
 * namespaces below. The constructor registers Word and Excel before every test, because one test
 * removes Word's current version and Word is listed only while that version is present. The last
 * test writes its own layout and reads it with ApiImprExt alone, to check how blocks are split
 * into pages and clipped.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;
using Zalbebex.ImprExt;
using Zalbebex.Stubs;

namespace Zalbebex.ImpExp.Tests
{
    /// <summary>
    /// The external editions (type 2), run from the window on a two-page layout, and the layout
    /// reading they rest on.
    /// </summary>
    public class EditionTests
    {
        /// <summary>
        /// Namespace of Word 2003 XML documents, used to find tables, cells, runs and their
        /// properties.
        /// </summary>
        private static readonly XNamespace W = "http://schemas.microsoft.com/office/word/2003/wordml";
        /// <summary>
        /// Namespace of Excel 2003 XML spreadsheets, used to find worksheets, rows, cells and
        /// styles.
        /// </summary>
        private static readonly XNamespace SS = "urn:schemas-microsoft-com:office:spreadsheet";
        /// <summary>
        /// xUnit builds a new instance for each test, so every test writes into its own folder.
        /// </summary>
        private readonly string _Dir = Dialogs.NewFolder();

        public EditionTests()
        {
            // Restores the Word and Excel registration keys before each test, so the key that
            // WordIsNotOfferedWithoutItsCurrentVersion removes is back for the next test.
            RegisterOffice.Main();
        }

        /// <summary>
        /// Runs the edition of the given plug-in on the layout, with its output at sortie.xml, and
        /// returns that path once the window is disposed. Messages are compared only when some are
        /// expected, so the Word and Excel tests, which pass none, do not check them.
        /// </summary>
        private string Run(string sPlugIn, string sLayout, params string[] expected)
        {
            string sOut = Path.Combine(_Dir, "sortie.xml");
            using (Window w = new Window())
            {
                string[] messages = w.Run(2, sPlugIn, sLayout, sOut).Messages.ToArray();
                if (expected.Length > 0) Assert.Equal(expected, messages);
            }
            return sOut;
        }

        [Fact]
        public void XmlPivotCopiesTheLayout()
        {
            string sOut = Run("XML ZALBEBEX", Dialogs.Data("edition.xml"), "L'export des données au format XML est terminé.");
            // The pivot output must equal the layout file's text exactly.
            Assert.Equal(File.ReadAllText(Dialogs.Data("edition.xml")), File.ReadAllText(sOut));
        }

        [Fact]
        public void WordWritesATablePerPageWithMergesBordersAndTexts()
        {
            XDocument doc = XDocument.Load(Run("Microsoft Word", Dialogs.Data("edition.xml")));
            XElement[] tables = doc.Descendants(W + "tbl").ToArray();
            // Two pages give two tables with exactly one page break between them, and the page is
            // landscape.
            Assert.Equal(2, tables.Length);
            Assert.Single(doc.Descendants(W + "br").Where(b => (string)b.Attribute(W + "type") == "page"));
            Assert.Equal("landscape", (string)doc.Descendants(W + "pgSz").Single().Attribute(W + "orient"));

            // The first cell of page one is the title: it spans four grid columns, starts a
            // vertical merge, is centred and bold, and holds FACTURE alone.
            XElement facture = tables[0].Descendants(W + "tc").First();
            Assert.Equal("4", (string)facture.Descendants(W + "gridSpan").Single().Attribute(W + "val"));
            Assert.Equal("restart", (string)facture.Descendants(W + "vmerge").Single().Attribute(W + "val"));
            Assert.Equal("center", (string)facture.Descendants(W + "jc").Single().Attribute(W + "val"));
            Assert.Single(facture.Descendants(W + "b"));
            Assert.Equal("FACTURE", facture.Descendants(W + "t").Single().Value);

            // The cell holding Trois is a formatted text in three pieces. Empty runs are dropped
            // before comparing; the second piece is underlined and the third starts with a line
            // break ahead of its text.
            XElement rtf = tables[0].Descendants(W + "tc").Single(tc => tc.Descendants(W + "t").Any(t => t.Value == "Trois"));
            XElement[] runs = rtf.Descendants(W + "r").Where(r => r.Element(W + "t").Value != "").ToArray();
            Assert.Equal(new[] { "Un ", "deux", "Trois" }, runs.Select(r => r.Element(W + "t").Value));
            Assert.Single(runs[1].Descendants(W + "u"));
            Assert.Single(runs[2].Elements(W + "br"));
            // a paragraph has one set of properties, before its runs; a run's properties come first
            Assert.All(doc.Descendants(W + "p"), p => Assert.DoesNotContain(p.Elements().Skip(1), e => e.Name == W + "pPr"));
            Assert.Equal(W + "rPr", runs[2].Elements().First().Name);

            // On page two, the only border kept on any cell is a left edge.
            Assert.Equal(new[] { "left" }, tables[1].Descendants(W + "tcBorders").Elements().Select(e => e.Name.LocalName));
        }

        private static XElement Style(XDocument doc, XElement cell)
        {
            // Finds the style a cell names by StyleID. Single throws, and so fails the test, when
            // no style has that ID or more than one does.
            return doc.Descendants(SS + "Style").Single(s => (string)s.Attribute(SS + "ID") == (string)cell.Attribute(SS + "StyleID"));
        }

        private static XElement Cell(XElement sheet, int iRow, int iCol)
        {
            // iRow counts Row elements in document order from 1 and ignores any ss:Index on rows.
            // iCol is matched against each cell's ss:Index, so every cell of that row must carry
            // the attribute, because casting a missing one to int throws.
            return sheet.Descendants(SS + "Row").ElementAt(iRow - 1).Elements(SS + "Cell").Single(c => (int)c.Attribute(SS + "Index") == iCol);
        }

        [Fact]
        public void ExcelWritesAWorksheetPerPageWithMergesBordersAndTexts()
        {
            XDocument doc = XDocument.Load(Run("Microsoft Excel", Dialogs.Data("edition.xml")));
            XElement[] sheets = doc.Descendants(SS + "Worksheet").ToArray();
            Assert.Equal(2, sheets.Length);
            // Page one fills 20 rows and 9 columns.
            Assert.Equal(20, sheets[0].Descendants(SS + "Row").Count());
            Assert.Equal(9, sheets[0].Descendants(SS + "Column").Count());

            XElement facture = Cell(sheets[0], 1, 1);
            // MergeAcross 3 and MergeDown 1 make the title four columns by two rows, the same
            // block that Word gets from gridSpan 4 with a vertical merge.
            Assert.Equal("3", (string)facture.Attribute(SS + "MergeAcross"));
            Assert.Equal("1", (string)facture.Attribute(SS + "MergeDown"));
            Assert.Equal("FACTURE", facture.Value);
            XElement style = Style(doc, facture);
            Assert.Equal("Center", (string)style.Element(SS + "Alignment").Attribute(SS + "Horizontal"));
            Assert.Equal("#FF0000", (string)style.Element(SS + "Font").Attribute(SS + "Color"));
            Assert.Equal("#FFFF00", (string)style.Element(SS + "Interior").Attribute(SS + "Color"));
            Assert.Equal("Right", (string)Style(doc, Cell(sheets[0], 1, 6)).Element(SS + "Alignment").Attribute(SS + "Horizontal"));

            // a text over a cell that already holds one is not merged: both stand in that cell
            Assert.Equal("Réf 2024", Cell(sheets[0], 1, 8).Value);
            Assert.Null(Cell(sheets[0], 1, 8).Attribute(SS + "MergeAcross"));
            // The three pieces of the formatted text are joined into one value, with a line feed
            // before the piece that starts a new line.
            Assert.Equal("Un deux\nTrois", Cell(sheets[0], 8, 1).Value);

            // Lists a cell's border positions in the order its style gives them; Assert.Equal
            // compares that order too.
            string[] Borders(int iRow, int iCol) => Style(doc, Cell(sheets[0], iRow, iCol)).Descendants(SS + "Border").Select(b => (string)b.Attribute(SS + "Position")).ToArray();
            Assert.Equal(new[] { "Top" }, Borders(4, 5));
            Assert.Empty(Borders(4, 6));
            // Row 5, column 7 carries top and left borders and row 6, column 9 bottom and right,
            // while row 4, column 6 carries none.
            Assert.Equal(new[] { "Top", "Left" }, Borders(5, 7));
            Assert.Equal(new[] { "Bottom", "Right" }, Borders(6, 9));
            Assert.Equal("#C0C0C0", (string)Style(doc, Cell(sheets[0], 6, 8)).Element(SS + "Interior").Attribute(SS + "Color"));

            XElement line = Style(doc, Cell(sheets[1], 1, 3)).Descendants(SS + "Border").Single();
            Assert.Equal("Left", (string)line.Attribute(SS + "Position"));
            Assert.Equal("#0000FF", (string)line.Attribute(SS + "Color"));
            // Each of the two worksheets has a layout element set to Landscape.
            Assert.Equal(2, doc.Descendants().Count(e => e.Name.LocalName == "Layout" && e.Attributes().Any(a => a.Value == "Landscape")));
        }

        [Fact]
        public void WordIsNotOfferedWithoutItsCurrentVersion()
        {
            // Removes Word's CurVer key. The finally block restores the keys even when the
            // assertion fails, because the registry outlives the test.
            Registry.ClassesRoot.OpenSubKey("Word.Application", true).DeleteSubKey("CurVer");
            try
            {
                using (Window w = new Window())
                    Assert.Equal(new[] { "XML ZALBEBEX", "Microsoft Excel" }, w.List(2).Items.Cast<string>());
            }
            finally { RegisterOffice.Main(); }
        }

        [Fact]
        public void EditionsEndInTheirErrorWithoutALayout()
        {
            foreach (string sPlugIn in new[] { "Microsoft Word", "Microsoft Excel" })
            {
                // For both editions, an empty path and a missing file end in the same message.
                Run(sPlugIn, "", "Le fichier XML n'a pas été trouvé !");
                Run(sPlugIn, Path.Combine(_Dir, "absent.xml"), "Le fichier XML n'a pas été trouvé !");
            }
        }

        [Fact]
        public void ReadSplitsPagesAtABlockRestartAndClipsToBlocks()
        {
            string sLayout = Path.Combine(_Dir, "decoupe.xml");
            // One page of three blocks. The third starts at Y 200, above the 500 of the block
            // before it, so reading breaks the page there.
            File.WriteAllText(sLayout, "<Edition Titre=\"T\" Mode_Paysage=\"0\"><Page>" +
                "<Bloc Y=\"0\"><Control Type=\"SHAPE\" X=\"0\" Y=\"100\" W=\"560\" H=\"600\" LargStylo=\"1\" FgColor=\"0\" BgColor=\"0\" /></Bloc>" +
                "<Bloc Y=\"500\"><Control Type=\"LINE\" X=\"0\" Y=\"400\" W=\"0\" H=\"300\" LargStylo=\"1\" FgColor=\"0\" /></Bloc>" +
                "<Bloc Y=\"200\"><Control Type=\"LABEL\" X=\"0\" Y=\"300\" W=\"280\" H=\"260\" Texte=\"B\" FontBold=\"0\" FontUnderline=\"0\" FgColor=\"0\" BgColor=\"0\" FontName=\"Arial\" FontSize=\"10\" Cadrage=\"0\" Format=\"\" />" +
                "<Control Type=\"LINE\" X=\"10\" Y=\"250\" W=\"0\" H=\"40\" LargStylo=\"1\" FgColor=\"0\" />" +
                "<Control Type=\"SHAPE\" X=\"0\" Y=\"220\" W=\"100\" H=\"50\" LargStylo=\"1\" FgColor=\"0\" BgColor=\"0\" /></Bloc>" +
                "</Page></Edition>");
            ApiImprExt api = new ApiImprExt();
            api.Read(sLayout);
            Assert.False(api.Paysage);
            Assert.Equal(2, api.Pages.Count);
            // Page one keeps the first two blocks, with MinHeight equal to their Y of 0 and 500.
            Assert.Equal(new[] { 0, 500 }, api.Pages[0].Blocs.Select(b => b.MinHeight));
            // the moved block starts at 0 and keeps MaxHeight 0: its line and shape are left whole
            Assert.Equal(new[] { "Text 0 100 280 260", "Line 10 50 0 40", "Shape 0 20 100 50" },
                api.Pages[1].Blocs.Single().Controls.Select(c => c.Type + " " + c.X + " " + c.Y + " " + c.W + " " + c.H));

            // the shape overrunning its block keeps its top edge, with its sides down to the block's end
            Control[] shape = api.Pages[0].Blocs[0].Controls.ToArray();
            Assert.Equal(new[] { "Line 0 100 560 0", "Line 0 100 0 400", "Line 560 100 0 400" },
                shape.Select(c => c.Type + " " + c.X + " " + c.Y + " " + c.W + " " + c.H));
            Control line = api.Pages[0].Blocs[1].Controls.Single();
            // The line in the block at 500 runs from 400 to 700. Clipped to the block's top, it
            // starts at 500 and keeps its end, so its height drops from 300 to 200.
            Assert.Equal(new[] { 500, 200 }, new[] { line.Y, line.H });
        }
    }
}
