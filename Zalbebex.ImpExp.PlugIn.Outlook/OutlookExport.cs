/*
 * Exports third-party (tiers) records from an XML file supplied by the host into the default
 * Outlook contacts folder. Each INTERLOCUTEUR element becomes one contact. DoExecute shows
 * progress, fetches the XML and calls ExporterToOutlook. ExporterToOutlook opens the COM
 * connection through StartOleConnexion and streams each TIERS element into an XMLDataTiers buffer.
 * Each time a contact person is complete, the buffer goes to UpdateContact, which finds a matching
 * Outlook contact or creates one, overwrites its fields and saves it. The Outlook application,
 * namespace and folder fields are set by StartOleConnexion and cleared by StopOleConnexion, so
 * UpdateContact and GetFormatedTelephoneNumber only work between those two calls.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Zalbebex.ImpExp.SDK;

namespace Zalbebex.ImpExp.PlugIn
{
    internal class OutlookExport : CustomPlugIn
    {
        #region Private members = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
        /// <summary>
        /// Progress window used by DoExecute, ExporterToOutlook and UpdateContact. Those methods
        /// call it without a null check, so they depend on DoExecute having created it first;
        /// DoExecute resets it to null afterwards, so each run gets a new one.
        /// </summary>
        private ThreadedProgress _fmProgress = null;
        /// <summary>
        /// The three COM references are set together by StartOleConnexion and released together by
        /// StopOleConnexion. A non-null _OutlookApp makes StartOleConnexion skip connecting.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Application _OutlookApp = null;
        private NameSpace _MAPI_NameSpace = null;
        private MAPIFolder _ContactsFolder = null;
        #endregion

        #region Properties = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
        public override string Group
        {
            get { return "Outlook"; }
        }

        public override string Name
        {
            get { return "Exporter comme contacts Microsoft Outlook"; }
        }

        public override string Description
        {
            get
            {
                return "Exporte les données vers un carnet d'adresses Microsoft Outlook.\r\n" +
                       "(Compatible avec les versions 2003 et supérieures) \r\n" +
                       "A chaque interlocuteur d'un tiers de Batigest correspondra un contact dans Outlook.";
            }
        }

        /// <summary>
        /// Declares a plug-in that handles third-party records (Tiers) in the outgoing direction
        /// (Out), meaning an export.
        /// </summary>
        public override PlugInType Type
        {
            get { return PlugInType.Tiers; }
        }
        
        public override PlugInMode Mode
        {
            get { return PlugInMode.Out; }
        }

        #endregion

        #region Methods = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =

        /// <summary>
        /// Returns true only when ExporterToOutlook reports success, and shows the user a success
        /// or failure box. An empty input file or any other exception is recorded in _LastException
        /// and rethrown to the caller.
        /// </summary>
        protected override bool DoExecute()
        {
            bool bReturnValue = false;
            string sFileData  = "";

            try
            {
                if (_fmProgress == null) _fmProgress = new ThreadedProgress();

                // Progress starts before the XML is fetched, so the user sees activity during the
                // whole run.
                _fmProgress.InfoProgress = "Création des données pivot...";
                _fmProgress.StartProgress(null);

                sFileData = this.GetXmlFileToProcess();
                // Whitespace-only content counts as empty. The resulting pluginException goes
                // through the catch below like any other error.
                if (sFileData.Trim().Length <= 0 )  throw new pluginException("Aucun fichier à traiter n'a été envoyé au plug-in !");

                bReturnValue = this.ExporterToOutlook(sFileData);

                // Progress is stopped before the modal message box appears; the finally block
                // stops it again on every path.
                _fmProgress.StopProgress();
                if (!bReturnValue)
                    MessageBox.Show(this._Concent, "L'export des données vers Microsoft Outlook a échoué !", 
                                    "Export vers Outlook", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show(this._Concent, "L'export des données vers Microsoft Outlook est terminé.", 
                                    "Export vers Outlook", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (System.Exception ex)
            {
                // The bare throw keeps the original stack trace while the exception is also stored
                // for the host.
                this._LastException = ex;
                throw;
            }
            finally
            {
                if (_fmProgress != null)
                {
                    _fmProgress.StopProgress();
                    // Clearing the field makes the next DoExecute call create a new progress
                    // window.
                    _fmProgress = null;
                }
            }
            return bReturnValue;
        }

        /// <summary>
        /// Le plug-in Export to Outlook utilise la classe "Microsoft.Office.Interop.Outlook"
        /// celle ci peut être inexistante si Outlook n'est pas installer sur la machine
        /// Donc en JIT (JUst In Time) on va rechercher cet objet dans le GAC pour savoir si 
        /// il peut etre utilisé.
        /// </summary>
        /// <returns></returns>
        public override bool CanUsed()
        {
            // On commence par explicitement positionner la valeur a true
            bool bCanUsed = true;  

            // Resolving the interop type fails when the assembly cannot be loaded. In that case
            // the plug-in reports itself as unusable instead of throwing. The type is named in a
            // lambda, compiled only when it is called, so that failure happens inside the try.
            try
            {
                // on cherche l'entrée de son objet
                Assembly.GetAssembly(new Func<Type>(() => typeof(ApplicationClass))());
            }
            catch (System.Exception)
            {
                bCanUsed = false;
            }
            return bCanUsed;
        }


        #endregion

        #region Constructeurs = = = = = = = = = = = = = = = = = = = = = = = = = = = = = =
        /// <summary>
        /// Each constructor forwards its XML format version, and optionally the concentrator, to
        /// CustomPlugIn; the parameterless one relies on the base defaults.
        /// </summary>
        public OutlookExport(int XmlVersion): base(XmlVersion)  
        {}
        public OutlookExport() 
        { }

        public OutlookExport(int XmlVersion, IConcentrator Concentrateur) : 
                            base(XmlVersion, Concentrateur)
        { }
        #endregion

        /// <summary>
        /// Returns false when Outlook could not be reached or any exception was raised, and true
        /// otherwise, even when the file held no contacts. The exception itself is kept in
        /// _LastException.
        /// </summary>
        private bool ExporterToOutlook(string sXmlDataFile)
        {
            // Holds the name of the most recent start or end element; each text value is assigned
            // by this name and not by its own node.
            string Qname   = "";
            bool bConnexion= false;
            // Names such as CIVILITE and NOM appear in several sections, so these flags tell which
            // section a value comes from.
            bool bInAdresse= false;
            bool bInInterloc = false;
            // Decided once, before any contact is written: when the folder starts empty,
            // UpdateContact skips every search and creates each contact directly. Contacts added
            // during this run do not change it.
            bool EmptyFolder = false;

            SaxReader fileReader = null;
            XMLDataTiers XmlData = new XMLDataTiers();
            // Used only to turn RTF notes into plain text; disposed in the finally block.
            System.Windows.Forms.RichTextBox rTxtConv = new System.Windows.Forms.RichTextBox();

            try
            {
                
                _fmProgress.InfoProgress = "Chargement de Microsoft Outlook en cours...";
                // StartOleConnexion returns false when Outlook cannot be created, and throws when
                // the namespace or folder is missing; that exception lands in the catch below.
                bConnexion = StartOleConnexion();

                _fmProgress.DoStep();
                // Without a connection nothing is read and the method returns false.
                if (bConnexion)
                {
                    EmptyFolder = (_ContactsFolder.Items.Count == 0);

                    fileReader = new SaxReader();
                    fileReader.Load(sXmlDataFile);
                    _fmProgress.InfoProgress = "Création des fiches de contacts en cours...";
                    _fmProgress.DoStep();            


                    fileReader.SelectNodeRoot("CONTACTS");
                    while (fileReader.MoveToNode("TIERS"))
                    {
                        SaxReader subRdr = fileReader.GetSubTree();
                        // Resets the whole buffer, so company and address values of the previous
                        // TIERS do not carry over.
                        XmlData.Clear();


                        while (subRdr.Read())
                        {
                            if (subRdr.IsStartNode())
                            {
                                Qname = subRdr.Name();
                                if (Qname == "ADRESSE") bInAdresse = true;
                                // Only the person fields are reset here. Company and address
                                // values already read stay in the buffer and are shared by every
                                // contact person of the same TIERS.
                                if (Qname == "INTERLOCUTEUR") { bInInterloc = true; XmlData.ClearInterloc(); }
                            }
                            else if (subRdr.IsEndNode())
                            {
                                Qname = subRdr.Name();
                                if (Qname == "ADRESSE") bInAdresse = false;
                                if (Qname == "INTERLOCUTEUR")
                                {
                                    bInInterloc = false;
                                    // The end of an INTERLOCUTEUR is the only point where a
                                    // contact is written. A TIERS without one produces no contact,
                                    // and only company or address values read before this point
                                    // reach Outlook.
                                    UpdateContact(XmlData, EmptyFolder);
                                }
                            }
                            else if (subRdr.IsValue())
                            {
                                // The branches are tested in order and the first matching pair of
                                // name and flags wins, so their order decides where a value is
                                // stored.
                                if (Qname == "CODE" && !bInAdresse)
                                    XmlData.Code = subRdr.GetNodeValueAsString();
                                else if (Qname == "TYPE" && !bInAdresse)
                                    XmlData.Type = subRdr.GetNodeValueAsString();

                                else if (Qname == "CIVILITE" && !bInAdresse)
                                    XmlData.Civilite = subRdr.GetNodeValueAsString();
                                else if (Qname == "NOM" && !bInAdresse)
                                    XmlData.Nom = subRdr.GetNodeValueAsString();
                                else if (Qname == "SITEWEB" && !bInAdresse)
                                    XmlData.Web = subRdr.GetNodeValueAsString();
                                else if (Qname == "NOTE" && !bInAdresse)
                                {
                                    // Values that begin with an RTF header are loaded into the
                                    // RichTextBox and read back through Text, which keeps only the
                                    // plain text; other values are copied as they are.
                                    if (subRdr.GetNodeValueAsString().StartsWith("{\\rtf"))
                                    {
                                        rTxtConv.Rtf = subRdr.GetNodeValueAsString();
                                        XmlData.Note = rTxtConv.Text;
                                    }
                                    else
                                        XmlData.Note = subRdr.GetNodeValueAsString();
                                }
                                else if (Qname == "LIBELLE" && bInAdresse != false)
                                    XmlData.AdrLib = subRdr.GetNodeValueAsString();
                                else if (Qname == "ADR1" && bInAdresse != false)
                                    XmlData.Adr1 = subRdr.GetNodeValueAsString();
                                else if (Qname == "ADR2" && bInAdresse != false)
                                    XmlData.Adr2 = subRdr.GetNodeValueAsString();
                                else if (Qname == "CODEPOSTAL" && bInAdresse != false)
                                    XmlData.CP = subRdr.GetNodeValueAsString();
                                else if (Qname == "VILLE" && bInAdresse != false)
                                    XmlData.Ville = subRdr.GetNodeValueAsString();
                                else if (Qname == "PAYS" && bInAdresse != false)
                                    XmlData.Pays = subRdr.GetNodeValueAsString();

                                else if (Qname == "CIVILITE" && bInInterloc != false)
                                    XmlData.CiviliteInterloc = subRdr.GetNodeValueAsString();
                                else if (Qname == "PRENOM" && bInInterloc != false)
                                    XmlData.PrenomInterloc = subRdr.GetNodeValueAsString();
                                else if (Qname == "NOM" && bInInterloc != false)
                                    XmlData.NomInterloc = subRdr.GetNodeValueAsString();
                                else if (Qname == "TELEPHONE" && bInInterloc != false)
                                    XmlData.Tel = subRdr.GetNodeValueAsString();
                                else if (Qname == "FAX" && bInInterloc != false)
                                    XmlData.Fax = subRdr.GetNodeValueAsString();
                                else if (Qname == "PORTABLE" && bInInterloc != false)
                                    XmlData.Portable = subRdr.GetNodeValueAsString();
                                else if (Qname == "EMAIL")
                                {
                                    // An EMAIL outside an INTERLOCUTEUR is ignored.
                                    if (bInInterloc)
                                        XmlData.Email = subRdr.GetNodeValueAsString();
                                }
                            }
                        }
                    }


                }

            }
            catch (System.Exception ex)
            {
                // Any failure while connecting, reading or writing makes the export report false;
                // its cause is kept for the host. Contacts already saved stay in Outlook.
                this._LastException = ex;
                bConnexion = false;
            }
            finally
            {
                // Runs on every path, so the reader is closed, the converter disposed and the
                // Outlook connection released even after an error.
                if (fileReader != null) fileReader.Close();
                fileReader = null;
                rTxtConv.Dispose();
                StopOleConnexion();
            }

            return bConnexion;
        }


        /// <summary>
        /// Permet de démarrer une connexion vers l'application OUTLOOK et autoriser
        /// l'utilisateur à voir la fenêtre principale de l'application.
        /// </summary>
        private bool StartOleConnexion()
        {
            // Returns true without doing anything when already connected. Returns false when
            // creating the COM objects threw. Throws a descriptive exception when creation
            // succeeded but the application, namespace or folder is still null.
            bool bInstanciate = true;
            if (_OutlookApp == null)
            {
                try
                {
                    // Creating ApplicationClass starts Outlook or attaches to a running instance
                    // through COM.
                    _OutlookApp = new ApplicationClass();

                    _MAPI_NameSpace = _OutlookApp.GetNamespace("MAPI");
                    _ContactsFolder = _MAPI_NameSpace.GetDefaultFolder(OlDefaultFolders.olFolderContacts);

                    // Création d'un schéma de contact
                    ContactItem oContact = (ContactItem)_OutlookApp.CreateItem(OlItemType.olContactItem);
                    // A throwaway contact registers the four custom fields; passing true for
                    // AddToFolderFields also defines them on the folder, so filters naming
                    // [CODETIERS] can be resolved later. The item is discarded, never saved.
                    oContact.UserProperties.Add("CODETIERS", OlUserPropertyType.olText,true,1);
                    oContact.UserProperties.Add("NOTE", OlUserPropertyType.olText, true, 1);
                    oContact.UserProperties.Add("SOCIETECIVILITE", OlUserPropertyType.olText, true, 1);
                    oContact.UserProperties.Add("LIBADRESSE", OlUserPropertyType.olText, true, 1);
                    oContact.Close(OlInspectorClose.olDiscard);
                    NAR(oContact);
                    oContact = null;

                }
                catch (System.Exception)
                {
                    // Any fields assigned before the failure stay set and are released by
                    // StopOleConnexion.
                    bInstanciate = false;
                }
                
                if (bInstanciate)
                {
                    // Recomputed so that a null object reported by Outlook without an exception
                    // still counts as a failure, before the matching exception is thrown.
                    bInstanciate = (_OutlookApp != null && _MAPI_NameSpace != null && _ContactsFolder != null);
                    if (_OutlookApp == null )
                        throw new System.Exception("L'application Outlook n'a pas pu être initialisée.\r\n" +
                                            "Veuillez-vous assurer que Microsoft Outlook est bien installé sur la machine!");

                    if (_MAPI_NameSpace == null)
                        throw new System.Exception("L'application Outlook n'a pas pu être initialisée.\r\n" +
                                            "Impossible de trouver un compte de messagerie valide !");

                    if (_ContactsFolder == null)
                        throw new System.Exception("L'application Outlook n'a pas pu être initialisée.\r\n" +
                                            "Aucun dossier de Contacts par défaut n'a été trouvé !");
                }
            }
            return bInstanciate;
        }

        /// <summary>
        /// Mets fin a la connexion sur Outlook.
        /// </summary>
        private void StopOleConnexion()
        {
            // On l'arrête proprement !!!
            if (_ContactsFolder != null) NAR(_ContactsFolder);
            // References are released in the reverse order of acquisition: folder, then namespace,
            // then application. Fields that are already null are skipped.
            _ContactsFolder = null;

            if (_MAPI_NameSpace != null) NAR(_MAPI_NameSpace);
            _MAPI_NameSpace = null;

            if (_OutlookApp != null)
            {
                // Outlook is told to quit only when no explorer window is open; when the user has
                // one open, Outlook keeps running and only this reference is released.
                if (_OutlookApp.ActiveExplorer() == null)
                {
                    _OutlookApp.Quit();
                }
                NAR(_OutlookApp);
                _OutlookApp = null;
            }

        }


        /// <summary>
        /// Permet de formater une chaine de caracteres avant d'être utilisée dans 
        /// un filtre de recherche Outlook. 
        /// Il faut doubler les caractères guillements
        /// </summary>
        /// <param name="Valeur"></param>
        /// <returns></returns>
        private string GetValeurOutlook(string Valeur)
        {
            // Doubles each quote so the value stays inside the quoted literal of an Items.Find
            // filter; for example Le "Coin" becomes Le ""Coin"". Null is returned unchanged.
            if (Valeur != null)
            {
                if (Valeur.Contains("\""))
                {
                    Valeur = Valeur.Replace("\"", "\"\"");
                }
            }
            return Valeur;
        }

        /// <summary>
        /// Met à jour une fiche de contact
        /// </summary>
        /// <param name="DataTiers"></param>
        private void UpdateContact(XMLDataTiers DataTiers, bool ForceCreated)
        {
            // Each contact advances progress twice, here and at the end.
            _fmProgress.DoStep();

            ContactItem findContact = null;
            // Searches from the strictest match to looser ones. The first search requires the same
            // tiers code, last name and company.
            findContact = (ContactItem)_ContactsFolder.Items.Find("[CODETIERS] = \"" + GetValeurOutlook(DataTiers.Code) + 
                                                           "\" AND [LASTNAME] = \"" + GetValeurOutlook(DataTiers.NomInterloc) +
                                                           "\" AND [COMPANYNAME] = \"" + GetValeurOutlook(DataTiers.Nom) + "\"");

            // The looser searches run only when the folder was not empty at the start. The first
            // of them matches by last name and company.
            if (findContact == null && !ForceCreated)
                findContact = (ContactItem)_ContactsFolder.Items.Find("[LASTNAME] = \"" + GetValeurOutlook(DataTiers.NomInterloc) +
                                                               "\" AND [COMPANYNAME] = \"" + GetValeurOutlook(DataTiers.Nom) + "\"");

            if (findContact == null && !ForceCreated)
            {
                // Next, last name plus business phone. The phone goes through Outlook's formatting
                // first, so it can match the formatted number Outlook stores.
                findContact = (ContactItem)_ContactsFolder.Items.Find("[LASTNAME] = \"" + GetValeurOutlook(DataTiers.NomInterloc) +
                                                               "\" AND [BusinessTelephoneNumber] = \"" + GetValeurOutlook(GetFormatedTelephoneNumber(DataTiers.Tel)) + "\"");
            }

            // A contact returned by the first three searches is rejected when its Categories
            // differ from the tiers type, so the search goes on.
            if (findContact != null)
            {
                // Si c'en est pas un du bon type on annule
                if (findContact.Categories != DataTiers.Type) findContact = null; 
            }

            if (findContact == null && !ForceCreated)
            {
                // Last fallback: business phone plus company, with no category check afterwards.
                findContact = (ContactItem)_ContactsFolder.Items.Find("[BusinessTelephoneNumber] = \"" + GetValeurOutlook(GetFormatedTelephoneNumber(DataTiers.Tel)) + 
                                                               "\" AND [COMPANYNAME] = \"" + GetValeurOutlook(DataTiers.Nom) + "\"");
            }

            // When nothing matched, or when the folder started empty, a new contact item is
            // created.
            if (findContact == null || ForceCreated)
            {
                findContact = (ContactItem)_OutlookApp.CreateItem(OlItemType.olContactItem);
            }

            // On rajoute les informations propres à BG
            // pour faciliter le retour réequilibrage
            findContact.UserProperties.Add("CODETIERS", OlUserPropertyType.olText, true, 1);
            findContact.UserProperties.Add("NOTE", OlUserPropertyType.olText, true, 1);
            findContact.UserProperties.Add("SOCIETECIVILITE", OlUserPropertyType.olText, true, 1);
            findContact.UserProperties.Add("LIBADRESSE", OlUserPropertyType.olText, true, 1);

            // Every field is overwritten from the buffer, so an empty value in the XML clears the
            // matching field of an existing contact.
            findContact.UserProperties["CODETIERS"].Value = DataTiers.Code;
            findContact.Categories = DataTiers.Type;
            findContact.UserProperties["SOCIETECIVILITE"].Value = DataTiers.Civilite;
            findContact.CompanyName = DataTiers.Nom;
            findContact.UserProperties["NOTE"].Value = DataTiers.Note;
            findContact.UserProperties["LIBADRESSE"].Value = DataTiers.AdrLib;
            // Both address lines are joined with CRLF into one street field; an empty Adr2 still
            // leaves the line break.
            findContact.BusinessAddressStreet = DataTiers.Adr1 + "\r\n" + DataTiers.Adr2;
            findContact.BusinessAddressPostalCode = DataTiers.CP;
            findContact.BusinessAddressCity = DataTiers.Ville;
            findContact.BusinessAddressCountry = DataTiers.Pays;
            findContact.WebPage = DataTiers.Web;
            findContact.Title = DataTiers.CiviliteInterloc;
            findContact.FirstName = DataTiers.PrenomInterloc;
            findContact.LastName = DataTiers.NomInterloc;
            findContact.BusinessTelephoneNumber = DataTiers.Tel;
            findContact.BusinessFaxNumber = DataTiers.Fax;
            findContact.MobileTelephoneNumber = DataTiers.Portable;
            findContact.Email1Address = DataTiers.Email;
            // Closing with olSave writes the contact to the folder before its COM reference is
            // released.
            findContact.Close(OlInspectorClose.olSave);
            NAR(findContact);
            findContact = null;
            _fmProgress.DoStep();
        }

        /// <summary>
        /// Permet d'obtenir automatiquement la convention d'écriture de Microsoft
        /// pour un numéro de téléphone.
        /// </summary>
        /// <param name="sTel"></param>
        /// <returns></returns>
        private string GetFormatedTelephoneNumber(string sTel)
        {
            // Needs an open connection, since it creates an item through _OutlookApp.
            string sFormatedTel = "";

            // A temporary contact is used only to let Outlook apply its own phone formatting. It
            // is never saved: it is closed without saving and released.
            ContactItem refContact = (ContactItem)_OutlookApp.CreateItem(OlItemType.olContactItem);
            refContact.BusinessTelephoneNumber = sTel;
            sFormatedTel = refContact.BusinessTelephoneNumber;
            refContact.Close(OlInspectorClose.olDiscard);
            NAR(refContact);
            refContact = null;

            return sFormatedTel;
        }

        /// <summary>
        /// ReleaseComObject lowers the COM reference count held by the runtime wrapper. Any
        /// exception, such as a non-COM argument, is swallowed. Nulling o only clears the local
        /// parameter, so callers clear their own references.
        /// </summary>
        private void NAR(Object o)
        {
            try
            {
                if (o != null)
                {
                    Marshal.ReleaseComObject(o);
                }
            }
            catch { }
            finally
            {
                o = null;
            }
        }

    }

    /// <summary>
    /// Voici la structure en mémoire des informations nécessaires pour ce plug-in Outlook
    /// </summary>
    struct XMLDataTiers
    {
        /// <summary>
        /// Buffer for one TIERS and its current contact person: company fields, then address
        /// fields, then person fields. Being a struct, it is passed to UpdateContact as a copy.
        /// </summary>
        public string Code;
        public string Type;
        public string Civilite;
        public string Nom;
        public string Web;
        public string Note;
        public string AdrLib;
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
        /// Sets every field to an empty string rather than null, so filters and string joins see
        /// empty text.
        /// </summary>
        public void Clear()
        {
            Code = "";
            Type = "";
            Civilite = "";
            Nom = "";
            Web = "";
            Note = "";

            AdrLib = "";
            Adr1 = "";
            Adr2 = "";
            CP = "";
            Ville = "";
            Pays = "";

            this.ClearInterloc();
        }

        /// <summary>
        /// Resets only the contact-person fields, leaving company and address data in place for the
        /// next INTERLOCUTEUR of the same TIERS.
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


}
