/*
 * Drives the Excel and Outlook plug-ins through the window against the classes under stubs and
 * checks what they leave behind. The constructor points both at files in the test's own folder.
 * Workbook then reads the tab-separated dump of the last shown workbook, and Contacts reads the
 * CONTACT elements of the store. The environment variables are process-wide, which works because
 * the assembly turns off parallel tests. The export tests compare whole dump lines or contact
 * attributes. The import tests seed the store from the shipped outlook.xml and read back the TIERS
 * written. One test loads the plug-ins in a separate AppDomain that holds no Office interop
 * assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using Zalbebex.ImpExp.Concent;
using Zalbebex.ImpExp.SDK;

namespace Zalbebex.ImpExp.Tests
{
    /// <summary>
    /// The Excel and Outlook plug-ins, run from the window against the Office stand-ins: Excel's
    /// workbook is read from the text file it writes when shown, Outlook's contacts from its store.
    /// </summary>
    public class OfficeTests
    {
        /// <summary>
        /// A new folder per test instance keeps each test's workbook dump and contact store apart.
        /// </summary>
        private readonly string _Dir = Dialogs.NewFolder();

        public OfficeTests()
        {
            // Must be set before any run: the Excel ApplicationClass reads its variable when the
            // workbook is shown, and the Outlook folder reads its own when the namespace opens.
            Environment.SetEnvironmentVariable("ZALBEBEX_EXCEL_FILE", Path.Combine(_Dir, "excel.txt"));
            Environment.SetEnvironmentVariable("ZALBEBEX_OUTLOOK_CONTACTS", Path.Combine(_Dir, "outlook.xml"));
        }

        private string[] Run(int iType, string sPlugIn, string sFile, params string[] paths)
        {
            // Returns the messages the run recorded, taken before the window is disposed.
            using (Window w = new Window()) return w.Run(iType, sPlugIn, sFile, paths).Messages.ToArray();
        }

        private string[] Workbook()
        {
            // File.ReadAllLines throws when no workbook has been shown during the test, since then
            // nothing was written in this folder.
            return File.ReadAllLines(Path.Combine(_Dir, "excel.txt"));
        }

        private XElement[] Contacts()
        {
            // Returns only CONTACT elements; DISTLIST entries are left out.
            return XDocument.Load(Path.Combine(_Dir, "outlook.xml")).Root.Elements("CONTACT").ToArray();
        }

        private static string User(XElement contact, string sName)
        {
            // Single fails the test when the contact lacks that user property or has it twice.
            return contact.Elements("USERPROPERTY").Single(p => (string)p.Attribute("Name") == sName).Value;
        }

        [Fact]
        public void ExcelExportFillsTiersRibAndPaymentSheets()
        {
            string sFile = Path.Combine(_Dir, "contacts.xml");
            // Adds to the shipped contacts a client B003, whose RIB has only a bank domicile, and
            // a one-line payment mode CHQ30, both placed before the closing CONTACTS tag.
            File.WriteAllText(sFile, File.ReadAllText(Dialogs.Data("contacts.xml")).Replace("</CONTACTS>",
                "<TIERS><CODE KEY=\"true\">B003</CODE><TYPE KEY=\"true\">CLIENT</TYPE><NOM>Banque seule</NOM><RIB><DOMICILIATION>Crédit Sud</DOMICILIATION></RIB></TIERS>" +
                "<MODEREGLEMENTS><CODE>CHQ30</CODE><LIBELLE>Chèque à 30 jours</LIBELLE><LIGNE><POUR>100</POUR><JOUR>0</JOUR><NJ>30</NJ><MODEP>CHQ</MODEP><MOISENTIER>1</MOISENTIER></LIGNE></MODEREGLEMENTS></CONTACTS>"));
            // The tiers export shows no message when it succeeds.
            Assert.Empty(Run(0, "Exporter vers un fichier Microsoft Excel", sFile));
            string[] book = Workbook();
            // Three sheets, named in workbook order.
            Assert.Equal(new[] { "Liste des tiers", "Relevés d'identité bancaire", "Modes de règlement" },
                book.Where(l => l.StartsWith("sheet")).Select(l => l.Split('\t')[1]));
            // Each dump line gives row, column, value, number format, bold and size. The title
            // sits on row 1 as text (@), bold, size 18, merged over columns 1 to 20. Headers on
            // row 3 are bold at size 10. Data rows are at size 8 with bold never set, which the
            // dump writes as an empty field.
            Assert.Contains("cell\t1\t1\tListe des tiers\t@\tTrue\t18", book);
            Assert.Contains("merge\t1\t1\t1\t20", book);
            Assert.Contains("cell\t3\t16\tNom Inter.\t@\tTrue\t10", book);
            Assert.Contains("cell\t5\t16\tMartin\t@\t\t8", book);
            Assert.Contains("cell\t6\t16\tDurand\t@\t\t8", book);
            // Quotes in a name reach the cell unchanged.
            Assert.Contains("cell\t7\t4\tMatériaux \"Sud\"\t@\t\t8", book);
            Assert.Contains("cell\t8\t4\tBanque seule\t@\t\t8", book);
            // No sheet writes a row 9, so the tiers list ends on row 8 with B003.
            Assert.DoesNotContain(book, l => l.StartsWith("cell\t9\t"));
            // The dump holds all sheets, so these checks do not say which sheet a line is on. Row
            // 5, column 6 appears both as Banque du Centre and as 30 with format 0.00.
            Assert.Contains("cell\t6\t6\tCrédit Sud\t@\t\t8", book);
            Assert.Contains("cell\t5\t6\tBanque du Centre\t@\t\t8", book);
            // A boolean reaches the cell as True.
            Assert.Contains("cell\t5\t12\tTrue\t@\t\t8", book);
            Assert.Contains("cell\t5\t2\tChèque à 30 jours\t@\t\t8", book);
            Assert.Contains("cell\t5\t6\t30\t0.00\t\t8", book);
        }

        [Fact]
        public void ListExportWritesTitleColumnsAndFormattedRows()
        {
            // List export (type 1): the title is on row 1, merged over the two columns, headers
            // are on row 3 and data starts on row 4.
            Assert.Empty(Run(1, "Microsoft Excel", Dialogs.Data("liste.xml")));
            string[] book = Workbook();
            Assert.Contains("cell\t1\t1\tArticles\t@\tTrue\t18", book);
            Assert.Contains("merge\t1\t1\t1\t2", book);
            // Headers are at size 11.5 and bold, data at 9.5 with bold off, and the price column
            // uses the format # ##0,00.
            Assert.Contains("cell\t3\t1\tCODE\t@\tTrue\t11.5", book);
            Assert.Contains("cell\t3\t2\tPrix\t@\tTrue\t11.5", book);
            Assert.Contains("cell\t4\t1\tA1\t@\tFalse\t9.5", book);
            Assert.Contains("cell\t4\t2\t12.5\t# ##0,00\tFalse\t9.5", book);
            Assert.Contains("cell\t5\t2\t3\t# ##0,00\tFalse\t9.5", book);
            // Row 5, column 1 is empty, and the dump leaves empty cells out.
            Assert.DoesNotContain(book, l => l.StartsWith("cell\t5\t1\t"));

            string sSizes = Path.Combine(_Dir, "tailles.xml");
            // Turning FONTSIZE 9.5 into 12 lifts the Prix header from 11.5 to 14, staying 2 above
            // its column's size, while the CODE header stays at 11.5.
            File.WriteAllText(sSizes, File.ReadAllText(Dialogs.Data("liste.xml")).Replace("<FONTSIZE>9.5</FONTSIZE>", "<FONTSIZE>12</FONTSIZE>"));
            Assert.Empty(Run(1, "Microsoft Excel", sSizes));
            book = Workbook();
            Assert.Contains("cell\t3\t1\tCODE\t@\tTrue\t11.5", book);
            Assert.Contains("cell\t3\t2\tPrix\t@\tTrue\t14", book);

            string sFile = Path.Combine(_Dir, "trop.xml");
            // A column given as x makes the export fail with its error message.
            File.WriteAllText(sFile, File.ReadAllText(Dialogs.Data("liste.xml")).Replace("<COL>3</COL>", "<COL>3</COL><COL>x</COL>"));
            Assert.Equal(new[] { "L'export des données au format Excel a échoué !" }, Run(1, "Microsoft Excel", sFile));
        }

        [Fact]
        public void OfficePlugInsStepAsideWithoutTheirInterop()
        {
            // Copies every assembly from the test folder except the Office interop ones, so the
            // Office plug-ins cannot load them in the new domain based on that folder.
            foreach (string sFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                if (!Path.GetFileName(sFile).StartsWith("Microsoft.Office.Interop.")) File.Copy(sFile, Path.Combine(_Dir, Path.GetFileName(sFile)));
            AppDomain domain = AppDomain.CreateDomain("SansOffice", null, new AppDomainSetup { ApplicationBase = _Dir });
            try
            {
                // The callback must be static and runs inside the other domain. Its result comes
                // back through the domain's data slot, because the two domains share no statics.
                domain.DoCallBack(ListTiers);
                // Only the two Tiers plug-ins that need no Office remain, in this order.
                Assert.Equal(new[] { "Importer un fichier XML ZALBEBEX", "Exporter vers un fichier CSV" }, (string[])domain.GetData("Tiers"));
            }
            finally { AppDomain.Unload(domain); }
        }

        private static void ListTiers()
        {
            Concentrateur concent = new Concentrateur();
            concent.EnumPlugIn(PlugInType.Tiers, AppDomain.CurrentDomain.BaseDirectory);
            // Lists each plug-in name from index 0 to piCount - 1. A string array crosses the
            // domain boundary as a copy.
            AppDomain.CurrentDomain.SetData("Tiers", Enumerable.Range(0, concent.piCount).Select(concent.piName).ToArray());
        }

        [Fact]
        public void ExcelExportRefusesAnEmptyFile()
        {
            // An empty file name is refused before any export.
            Assert.Equal(new[] { "Aucun fichier à traiter n'a été envoyé au plug-in !" }, Run(0, "Exporter vers un fichier Microsoft Excel", ""));
        }

        [Fact]
        public void OutlookExportCreatesOneContactPerInterlocutorThenUpdatesThem()
        {
            string[] done = { "L'export des données vers Microsoft Outlook est terminé." };
            // The first export creates one contact per interlocutor, three in all, the third filed
            // as a supplier.
            Assert.Equal(done, Run(0, "Exporter comme contacts Microsoft Outlook", Dialogs.Data("contacts.xml")));
            XElement[] contacts = Contacts();
            Assert.Equal(new[] { "Martin", "Durand", "Roux" }, contacts.Select(c => (string)c.Attribute("LastName")));
            Assert.Equal("C001", User(contacts[0], "CODETIERS"));
            Assert.Equal("CLIENT", (string)contacts[0].Attribute("Categories"));
            Assert.Equal("Dupont & Fils", (string)contacts[0].Attribute("CompanyName"));
            // The street keeps its two lines, joined by CR LF.
            Assert.Equal("12 rue Haute\r\nBât B", (string)contacts[0].Attribute("BusinessAddressStreet"));
            Assert.Equal("0102030405", (string)contacts[0].Attribute("BusinessTelephoneNumber"));
            // Values the second contact lacks are written as empty attributes, not left out.
            Assert.Equal(new[] { "0102030407", "", "", "" }, new[] { "BusinessTelephoneNumber", "BusinessFaxNumber", "MobileTelephoneNumber", "Email1Address" }.Select(a => (string)contacts[1].Attribute(a)));
            Assert.Equal("FOURNISSEUR", (string)contacts[2].Attribute("Categories"));

            // The store is edited to Lille and a second export is run. There are still three
            // contacts and the city is Paris again, so the export finds each earlier contact and
            // overwrites it instead of adding one.
            contacts[0].Attribute("BusinessAddressCity").Value = "Lille";
            contacts[0].Document.Save(Path.Combine(_Dir, "outlook.xml"));
            Assert.Equal(done, Run(0, "Exporter comme contacts Microsoft Outlook", Dialogs.Data("contacts.xml")));
            contacts = Contacts();
            Assert.Equal(3, contacts.Length);
            Assert.Equal("Paris", (string)contacts[0].Attribute("BusinessAddressCity"));
        }

        [Fact]
        public void OutlookExportKeepsAContactOfAnotherCategoryApart()
        {
            // Seeds the store with a contact that shares Martin's name and company but is filed
            // under ARCHITECTE.
            new XElement("CONTACTS", new XElement("CONTACT", new XAttribute("EntryID", "7"), new XAttribute("Categories", "ARCHITECTE"),
                new XAttribute("LastName", "Martin"), new XAttribute("CompanyName", "Dupont & Fils"))).Save(Path.Combine(_Dir, "outlook.xml"));
            Run(0, "Exporter comme contacts Microsoft Outlook", Dialogs.Data("contacts.xml"));
            XElement[] contacts = Contacts();
            // The seeded contact is not taken for Martin. The export adds all three as new
            // contacts, four in all, and leaves it as it was, with FirstName still empty.
            Assert.Equal(4, contacts.Length);
            Assert.Equal("ARCHITECTE", (string)contacts[0].Attribute("Categories"));
            Assert.Equal("", (string)contacts[0].Attribute("FirstName"));
            Assert.Equal("CLIENT", (string)contacts[1].Attribute("Categories"));
        }

        private XElement[] Import(string sPlugIn)
        {
            // File.Copy throws if the store already exists, so this runs once per test. The import
            // writes import.xml, which must name Outlook2003 as its origin.
            File.Copy(Dialogs.Data("outlook.xml"), Path.Combine(_Dir, "outlook.xml"));
            string sCopy = Path.Combine(_Dir, "import.xml");
            Assert.Empty(Run(0, sPlugIn, sCopy));
            XElement root = XDocument.Load(sCopy).Root;
            Assert.Equal("Outlook2003", root.Elements().Single(e => e.Name.LocalName == "ORIGINE").Value);
            // Elements are matched by local name, whatever namespace the import writes.
            return root.Elements().Where(e => e.Name.LocalName == "TIERS").ToArray();
        }

        private static string[] Values(XElement e, string sName)
        {
            // Returns all descendants with that name, in document order.
            return e.Descendants().Where(d => d.Name.LocalName == sName).Select(d => d.Value).ToArray();
        }

        [Fact]
        public void OutlookImportGroupsAddressesOfAccountedCategories()
        {
            XElement[] tiers = Import("Importer des contacts Microsoft Outlook");
            // Two tiers come out, coded C001 and 5.
            Assert.Equal(new[] { "C001", "5" }, tiers.Select(t => Values(t, "CODE")[0]));
            // Contacts of one tier are grouped: the first tier gets two addresses, with the extra
            // street lines going to ADR2, and three names.
            Assert.Equal(new[] { "12 rue Haute", "5 place Neuve" }, Values(tiers[0], "ADR1"));
            Assert.Equal(new[] { "Bât B Etage 2 " }, Values(tiers[0], "ADR2"));
            Assert.Equal(new[] { "Siège", "" }, Values(tiers[0], "LIBELLE"));
            Assert.Equal(new[] { "Dupont & Fils", "Martin", "Durand" }, Values(tiers[0], "NOM"));
            Assert.Equal(new[] { "Mme Lise Roux", "Roux" }, Values(tiers[1], "NOM"));
        }

        [Fact]
        public void OutlookImport2003PutsInterlocutorsUnderOneAddress()
        {
            XElement[] tiers = Import("Importer des fiches de contacts depuis Microsoft Outlook 2003");
            Assert.Equal(new[] { "C001", "5" }, tiers.Select(t => Values(t, "CODE")[0]));
            // The 2003 plug-in keeps the whole street in ADR1, split by line feeds, under a single
            // address, Adresse principale, that holds every interlocutor.
            Assert.Equal(new[] { "12 rue Haute\nBât B\nEtage 2" }, Values(tiers[0], "ADR1"));
            Assert.Equal(new[] { "Adresse principale" }, Values(tiers[0], "LIBELLE"));
            Assert.Equal(new[] { "Dupont & Fils", "Martin", "Durand" }, Values(tiers[0], "NOM"));
            Assert.Equal(new[] { "Mme Lise Roux", "Roux" }, Values(tiers[1], "NOM"));
        }
    }
}
