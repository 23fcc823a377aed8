/*
 * Tests the SDK's SAX reader, writer and validator, the plug-in hub Concentrateur, and a plug-in's
 * execution events. HostedPlugIn and UnusablePlugIn are compiled into the test assembly, so a hub
 * that scans the test folder finds them. The host and plug-in pass the file name by ref: the hub's
 * OnGetDataToProcess handler supplies it, the plug-in reads and rewrites it, and
 * OnSetDataToProcess receives the result. The reader tests write small XML strings to fresh
 * folders with Load and then walk them node by node. Most failures are expected as plain
 * Exception, with their French messages checked word for word.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zalbebex.ImpExp.Concent;
using Zalbebex.ImpExp.SDK;

namespace Zalbebex.ImpExp.Tests
{
    /// <summary>A plug-in of the tests' own folder: hands back the host's file with ".out".</summary>
    public class HostedPlugIn : CustomPlugIn
    {
        /// <summary>
        /// Set only when DoExecute runs, so the cancel test can show the body was skipped.
        /// </summary>
        public bool Ran;
        public HostedPlugIn(int XmlVersion, IConcentrator Concentrateur) : base(XmlVersion, Concentrateur) { }
        public override string Name { get { return "Hébergé"; } }
        public override string Group { get { return "Tests"; } }
        public override string Description { get { return ""; } }
        public override PlugInType Type { get { return PlugInType.Devis; } }
        public override PlugInMode Mode { get { return PlugInMode.In; } }

        /// <summary>
        /// Reads the file name the host supplied. "erreur" raises a pluginException, which the hub
        /// test expects to be shown. Any other name gets ".out" added and is handed back by ref;
        /// for example, "in.xml" comes back as "in.xml.out".
        /// </summary>
        protected override bool DoExecute()
        {
            Ran = true;
            string sFile = GetXmlFileToProcess();
            if (sFile == "erreur") throw new pluginException("Echec");
            sFile += ".out";
            SetXmlFileToProcess(ref sFile);
            return true;
        }
    }

    /// <summary>Same type, but not usable here: the hub must leave it out.</summary>
    public class UnusablePlugIn : HostedPlugIn
    {
        public UnusablePlugIn(int XmlVersion, IConcentrator Concentrateur) : base(XmlVersion, Concentrateur) { }
        /// <summary>
        /// Returning false here is the only difference from HostedPlugIn, so the Devis enumeration
        /// counts one plug-in, not two.
        /// </summary>
        public override bool CanUsed() { return false; }
    }

    public class SdkTests
    {
        /// <summary>
        /// Writes the XML to f.xml in a fresh folder and returns a reader loaded on it, positioned
        /// before any node.
        /// </summary>
        private static SaxReader Load(string sXml)
        {
            string sFile = Path.Combine(Dialogs.NewFolder(), "f.xml");
            File.WriteAllText(sFile, sXml);
            SaxReader sax = new SaxReader();
            sax.Load(sFile);
            return sax;
        }

        [Fact]
        public void ReaderSeesEmptyElementsAsStartAndEnd()
        {
            SaxReader sax = Load("<R><A/><B>1</B></R>");
            // The first Read lands on R, the second on A.
            sax.Read();
            sax.Read();
            Assert.Equal("A", sax.Name());
            // A self-closing element counts as both start and end, so callers need no separate end
            // node for it.
            Assert.True(sax.IsStartNode() && sax.IsEndNode() && sax.IsEmptyElement());
            sax.Read();
            // B has content, so it is a start node only.
            Assert.True(sax.IsStartNode());
            Assert.False(sax.IsEndNode());
        }

        [Fact]
        public void SubTreeReadsOneElementThenParentGoesOn()
        {
            SaxReader sax = Load("<R><V/><T><C>x</C></T><T><C>y</C></T></R>");
            sax.SelectNodeRoot("R");
            List<string> values = new List<string>();
            // MoveToNode skips V and stops at each T in turn; it returns false once no T is left.
            while (sax.MoveToNode("T"))
            {
                // The subtree reader sees only this T's nodes; after Close the parent moves on to
                // the next T, which gives "x", "|", "y", "|".
                SaxReader sub = sax.GetSubTree();
                while (sub.Read()) if (sub.IsValue()) values.Add(sub.GetNodeValueAsString());
                sub.Close();
                values.Add("|");
            }
            Assert.Equal(new[] { "x", "|", "y", "|" }, values);
        }

        [Fact]
        public void TypedGettersConvertValuesAndRefuseElements()
        {
            SaxReader sax = Load("<R><B>1</B><N>123456789.12</N><D>2001-02-03T04:05:06</D></R>");
            sax.SelectNodeRoot("R");
            // Right after SelectNodeRoot the reader is on an element, so the typed getter refuses
            // it.
            Assert.Equal("Le noeud ne correspond pas à une valeur !", Assert.Throws<Exception>(() => sax.GetNodeValueAsBool()).Message);
            sax.Read();
            // After one Read the value "1" of B converts to true.
            Assert.True(sax.GetNodeValueAsBool());
            sax.MoveToNode("N");
            sax.Read();
            // Expected as a decimal, so 123456789.12 must come back exact, with no float rounding.
            Assert.Equal(123456789.12m, sax.GetNodeValueAsNumber());
            sax.MoveToNode("D");
            sax.Read();
            // The ISO text "2001-02-03T04:05:06" becomes 3 February 2001, 04:05:06.
            Assert.Equal(new DateTime(2001, 2, 3, 4, 5, 6), sax.GetNodeValueAsDate());
        }

        [Fact]
        public void ReaderRefusesMissingFileAndUseBeforeLoad()
        {
            Assert.Equal("Le fichier XML n'a pas été trouvé !", Assert.Throws<Exception>(() => new SaxReader().Load("/absent.xml")).Message);
            // Read on a reader that was never loaded throws.
            Assert.Throws<Exception>(() => new SaxReader().Read());
        }

        [Fact]
        public void WriterWritesEscapedTypedValues()
        {
            string sFile = Path.Combine(Dialogs.NewFolder(), "w.xml");
            SaxWriter sax = new SaxWriter();
            // Elements cannot be started before StartDocument.
            Assert.Throws<Exception>(() => sax.StartElement("R"));
            sax.StartDocument(sFile, false, true);
            sax.StartElement("R", "urn:r");
            // The attribute's & and " must come out as &amp; and &quot;.
            sax.AddAttribute("K", "a&\"b");
            sax.StartElement("N");
            // The float 1.5 is written as "1.5".
            sax.SetValueAsNum(1.5f);
            sax.EndElement();
            sax.StartElement("B");
            sax.SetValueAsBool(true);
            // EndDocument closes B and R, which are still open, and the expected text shows the
            // output has no indentation.
            sax.EndDocument();
            Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?><R K=\"a&amp;&quot;b\" xmlns=\"urn:r\"><N>1.5</N><B>true</B></R>", File.ReadAllText(sFile));
            // A second EndDocument throws, since the document is already ended.
            Assert.Throws<Exception>(() => sax.EndDocument());
        }

        [Fact]
        public void ValidatorReportsInvalidFilesAndMissingSchema()
        {
            string sXsd = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XMLSchemaTiers.xsd");
            string sNs = "http://www.sdkvendor.example/XMLSchemaTiers.xsd";
            string sFile = Path.Combine(Dialogs.NewFolder(), "v.xml");
            File.WriteAllText(sFile, "<CONTACTS xmlns=\"" + sNs + "\"><TIERS><INCONNU/></TIERS></CONTACTS>");
            SaxValidator check = new SaxValidator();
            // The sample contacts.xml is valid against the schema in the test output folder.
            Assert.True(check.ValidateXmlFile(Dialogs.Data("contacts.xml"), sXsd, sNs));
            Assert.False(check.ValidateXmlFile(sFile, sXsd, sNs));
            // After a failure, ErrMessValidation names the offending element.
            Assert.Contains("INCONNU", check.ErrMessValidation);
            // A missing schema file throws rather than returning false.
            Assert.Equal("Le fichier XSD spécifié est introuvable !", Assert.Throws<Exception>(() => check.ValidateXmlFile(sFile, "/absent.xsd", sNs)).Message);
        }

        [Fact]
        public void HubKeepsUsablePlugInsOfTheTypeAndRelaysTheirData()
        {
            Concentrateur concent = new Concentrateur();
            string sBack = null;
            // The get handler supplies the file name the plug-in reads; the set handler keeps what
            // the plug-in hands back.
            concent.OnGetDataToProcess += delegate (ref string s) { s = "in.xml"; };
            concent.OnSetDataToProcess += delegate (ref string s) { sBack = s; };
            Assert.True(concent.EnumPlugIn(PlugInType.Devis, AppDomain.CurrentDomain.BaseDirectory));
            Assert.Equal(1, concent.piCount);
            Assert.Equal("Hébergé", concent.piName(0));
            Assert.Equal(PlugInMode.In, concent.piMode(0));
            // Runs HostedPlugIn, whose DoExecute turns "in.xml" into "in.xml.out".
            Assert.True(concent.ExecutePlugIn(0));
            Assert.Equal("in.xml.out", sBack);
        }

        [Fact]
        public void HubSkipsWhatItCannotLoadAndRefusesBadIndex()
        {
            Concentrateur concent = new Concentrateur();
            // A folder that does not exist makes enumeration return false.
            Assert.False(concent.EnumPlugIn(PlugInType.Tiers, "/absent"));
            string sDir = Dialogs.NewFolder();
            File.WriteAllText(Path.Combine(sDir, "pas-une-dll.dll"), "texte");
            // A .dll that is not an assembly is skipped, and enumeration still succeeds with no
            // plug-ins.
            Assert.True(concent.EnumPlugIn(PlugInType.Tiers, sDir));
            Assert.Equal(0, concent.piCount);
            // With no plug-ins listed, index 0 is out of range and the hub throws its own
            // exception type.
            Assert.Throws<concentrateurException>(() => concent.ExecutePlugIn(0));
        }

        [Fact]
        public void HubShowsPlugInExceptionAndReturnsFalse()
        {
            Concentrateur concent = new Concentrateur();
            concent.OnGetDataToProcess += delegate (ref string s) { s = "erreur"; };
            concent.EnumPlugIn(PlugInType.Devis, AppDomain.CurrentDomain.BaseDirectory);
            using (Window w = new Window())
            using (Dialogs dlg = new Dialogs())
            {
                // The hub gets the window's handle as its parent; the plug-in's "Echec" error then
                // shows up as a message, and execution returns false.
                concent.HandleParent = w.Form.Handle.ToInt32();
                Assert.False(concent.ExecutePlugIn(0));
                Assert.Equal(new[] { "Echec" }, dlg.Messages);
            }
        }

        [Fact]
        public void CancelledExecutionSkipsThePlugIn()
        {
            // Built directly with a null concentrator, so Execute runs without any hub.
            HostedPlugIn plugIn = new HostedPlugIn(1, null);
            bool bEndCanceled = false;
            plugIn.OnBeforeStartExecute += delegate (ref bool Cancel) { Cancel = true; };
            plugIn.OnAfterEndExecute += delegate (bool Canceled) { bEndCanceled = Canceled; };
            // The before handler sets Cancel, so Execute returns false without calling DoExecute,
            // and the after handler still runs with Canceled set to true.
            Assert.False(plugIn.Execute());
            Assert.False(plugIn.Ran);
            Assert.True(bEndCanceled);
        }
    }
}
