/*
 * Drives the test program's window the way a user would, through the Window helper, and checks
 * what each button does. Window shows the form and reaches controls by name. Dialogs, used
 * directly or through Window.Run, feeds paths to the dialogs that open and collects the messages
 * shown. Tests that write files work in a fresh folder from Dialogs.NewFolder, so leftovers from
 * earlier runs cannot change the result. Console output and the current directory are
 * process-wide, so the tests that change them restore them in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using Zalbebex.ImpExp.SDK.UI;

namespace Zalbebex.ImpExp.Tests
{
    /// <summary>
    /// The jobs of the test program's window, run as a user would.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void ProgressStartOpensOwnedWindowAndStopClosesIt()
        {
            using (Window w = new Window())
            {
                w.Click("btStartProgress");
                // Single fails if no progress window is open or if more than one is, so this also
                // proves the start button opens exactly one.
                ProgressGUI fm = Application.OpenForms.OfType<ProgressGUI>().Single();
                Assert.Same(w.Form, fm.Owner);
                w.Click("btStopProgress");
                Assert.Empty(Application.OpenForms.OfType<ProgressGUI>());
            }
        }

        [Fact]
        public void PlugInListIsSortedByTypeAndShowsDescription()
        {
            using (Window w = new Window())
            {
                ListBox lst = w.List(0);
                string[] names = lst.Items.Cast<string>().ToArray();
                Assert.Contains("Importer un fichier XML ZALBEBEX", names);
                Assert.Contains("Exporter vers un fichier CSV", names);
                Assert.Equal(names.OrderByDescending(n => n, StringComparer.OrdinalIgnoreCase), names);
                lst.SelectedIndex = lst.Items.IndexOf("Exporter vers un fichier CSV");
                Assert.Equal("Exporte les données vers un fichier de valeurs séparées par une virgule.", w.Get<TextBox>("tbDescription").Text);

                // Type 6 lists nothing; the label still shows a type name.
                Assert.Empty(w.List(6).Items);
                Assert.Equal("CdeFour", w.Get<Label>("piTypeName").Text);
            }
        }

        [Fact]
        public void CsvExportWritesOneRowPerInterlocutor()
        {
            // The failed export's target sits in the same fresh folder, so the File.Exists check
            // below cannot see a file left by another test.
            string sCsv = Path.Combine(Dialogs.NewFolder(), "tiers.csv");
            string sFailed = Path.Combine(Path.GetDirectoryName(sCsv), "echec.csv");
            using (Window w = new Window())
            {
                // contacts.xml goes in "Fichier à traiter" and sCsv is the path the export's
                // dialog receives.
                Dialogs dlg = w.Run(0, "Exporter vers un fichier CSV", Dialogs.Data("contacts.xml"), sCsv);
                Assert.Equal(new[] { "L'export des données est terminé." }, dlg.Messages);
                Assert.Equal(new[] { "L'export des données a échoué !" }, w.Run(0, "Exporter vers un fichier CSV", Dialogs.Data("absent.xml"), sFailed).Messages);
            }
            // The run on a missing input must stop before it creates its output file.
            Assert.False(File.Exists(sFailed));
            // The expected rows contain accented text such as "Bât" and "Prénom", so they only
            // match if the file decodes under Encoding.Default.
            string[] lines = File.ReadAllLines(sCsv, Encoding.Default);
            Assert.Equal(4, lines.Length);
            Assert.StartsWith("\"Titre\",\"Prénom\",\"Nom\"", lines[0]);
            // The third field, "Martin, M. Jean", keeps its comma inside quotes, so the row has a
            // single name column; the sixth field is left bare and the row ends with a comma.
            Assert.Equal("\"M.\",\"Jean\",\"Martin, M. Jean\",\"12 rue Haute\",\"Bât B\",,\"Paris\",\"75001\",\"France\",\"0102030406\",\"0102030405\",\"0601020304\",\"jean.martin@dupont.example\",\"Dupont & Fils\",", lines[1]);
            // Fields with no value here are written as "" and not left bare, unlike the sixth
            // column.
            Assert.Equal("\"Mme\",\"Anne\",\"Durand, Mme Anne\",\"12 rue Haute\",\"Bât B\",,\"Paris\",\"75001\",\"France\",\"\",\"0102030407\",\"\",\"\",\"Dupont & Fils\",", lines[2]);
            Assert.StartsWith("\"M.\",\"Paul\",\"Roux, M. Paul\",\"3 avenue du Port\",\"\",,\"Marseille\"", lines[3]);
        }

        [Fact]
        public void PlugInErrorsAreShownByTheHub()
        {
            string sDir = Dialogs.NewFolder();
            using (Window w = new Window())
            {
                Assert.Equal(new[] { "Aucun fichier à traiter n'a été envoyé au plug-in !" },
                    w.Run(0, "Exporter vers un fichier CSV", "").Messages);
                // copie.xml in the text box does not matter; absent.xml, handed to the import's
                // file dialog, triggers the not-found message.
                Assert.Equal(new[] { "Le fichier à importer n'a pas été trouvé !" },
                    w.Run(0, "Importer un fichier XML ZALBEBEX", Path.Combine(sDir, "copie.xml"), Path.Combine(sDir, "absent.xml")).Messages);
            }
        }

        [Fact]
        public void XmlImportHandsTheChosenFileToTheHost()
        {
            string sCopy = Path.Combine(Dialogs.NewFolder(), "copie.xml");
            using (Window w = new Window())
            {
                // An import that works shows no message; the file picked in the dialog ends up,
                // unchanged, under the name typed in the text box.
                Assert.Empty(w.Run(0, "Importer un fichier XML ZALBEBEX", sCopy, Dialogs.Data("contacts.xml")).Messages);
            }
            Assert.Equal(File.ReadAllText(Dialogs.Data("contacts.xml")), File.ReadAllText(sCopy));
        }

        [Fact]
        public void ReadXmlPrintsTiersOfValidFilesOnly()
        {
            string sInvalid = Path.Combine(Dialogs.NewFolder(), "invalide.xml");
            File.WriteAllText(sInvalid, "<CONTACTS><TIERS><CODE>X</CODE></TIERS></CONTACTS>");
            using (Window w = new Window())
            {
                // The schema is taken from the folder that holds the window's assembly.
                w.Get<TextBox>("saiXsd").Text = Path.Combine(Path.GetDirectoryName(typeof(Window).Assembly.Location), "XMLSchemaTiers.xsd");
                // Removing "\r" lets the expected "\n" text match whatever line endings the output
                // uses.
                Assert.Contains("Node name => CODE\nNode value => C001\n", ReadXml(w, Dialogs.Data("contacts.xml")).Replace("\r", ""));
                // invalide.xml is missing fields the schema requires, so the program prints
                // nothing for it.
                Assert.Equal("", ReadXml(w, sInvalid));
                // The Dialogs created here collects the message that reading an empty file name
                // shows.
                using (Dialogs dlg = new Dialogs())
                {
                    ReadXml(w, "");
                    Assert.Equal(new[] { "Aucun fichier à lire !!!!" }, dlg.Messages);
                }
            }
        }

        /// <summary>
        /// Clicks the SAX read button and returns everything written to the console meanwhile. The
        /// file name goes into the text box before the redirect, and the finally restores the old
        /// writer even if the click throws, so later output is not lost.
        /// </summary>
        private static string ReadXml(Window w, string sFile)
        {
            TextWriter old = Console.Out;
            StringWriter sw = new StringWriter();
            w.Get<TextBox>("saiFile").Text = sFile;
            Console.SetOut(sw);
            try { w.Click("btReadSax"); }
            finally { Console.SetOut(old); }
            return sw.ToString();
        }

        [Fact]
        public void WriteXmlWritesTheSampleFile()
        {
            string sOld = Environment.CurrentDirectory;
            // The write button puts its file in the current directory, so a fresh folder makes the
            // file written here the only one there.
            Environment.CurrentDirectory = Dialogs.NewFolder();
            try
            {
                // Disposing right after the click closes the window before the file is read.
                using (Window w = new Window()) w.Click("btWriteSax");
                // Single checks that the click wrote exactly one file.
                string sXml = File.ReadAllText(Directory.GetFiles(Environment.CurrentDirectory).Single());
                Assert.Contains("<CONTACTS xmlns=\"http://www.sdkvendor.example\">", sXml);
                Assert.Contains("<CODE />", sXml);
            }
            finally { Environment.CurrentDirectory = sOld; }
        }
    }
}
