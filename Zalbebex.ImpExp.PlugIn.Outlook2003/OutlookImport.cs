/*
 * Reads the cards of Outlook's default Contacts folder over COM and writes them to a temporary XML
 * file of third parties (TIERS), which is then handed on for processing. DoExecute shows progress
 * and calls ImporterFromOutlook. That method opens the Outlook connection, writes the document
 * header and sends each contact card through XML_AddTiersFromContact. Cards that share a CODETIERS
 * value and a company name become one TIERS, with each card written as an INTERLOCUTEUR. The
 * UsedContact collection records written EntryIDs so that no card is written twice. Every COM
 * object obtained is released through NAR, and the Outlook connection is closed in a finally
 * block.
 */
using System;
using System.Reflection;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

using Zalbebex.ImpExp.SDK;

namespace Zalbebex.ImpExp.PlugIn
{
	/// <summary>
	/// Flat record of a third party: identity, one address with its contact person, and bank
	/// details. The constructor calls Clear, so the string fields start as "" rather than null;
	/// Clear leaves Send unchanged.
	/// </summary>
	internal class TiersData
	{
		public bool		Send;
		public string	Code;
		public string	Type;
		public string	Civilite;
		public string	Nom;
		public string	ModeReg;
		public string	SiteWeb;
		public string	Note;

		public string	AdrLib, Adr1, Adr2;
		public string	AdrCP, AdrVille, AdrPays;

		public string	IntCivilite, IntPrenom, IntNom;
		public string	IntTel, IntFax, IntPort, IntEmail;

		public string	Domiciliation;
		public string	RIB1, RIB2, RIB3, RIB4;
		public string	PaysRib;

		public bool		GestionIBAN;
		public string	PaysIBAN, CleIBAN;

		public void ClearInterloc()
		{
			IntCivilite	= "";
			IntNom		= "";
			IntTel		= "";
			IntFax		= "";
			IntPort		= "";
			IntEmail	= "";
		}

		/// <summary>
		/// Clearing the address also clears the contact person, matching the output layout where
		/// INTERLOCUTEUR sits inside ADRESSE.
		/// </summary>
		public void ClearAdresse()
		{
			AdrLib		= "";
			Adr1		= "";
			Adr2		= "";
			AdrCP		= "";
			AdrVille	= "";
			AdrPays		= "";
			ClearInterloc();
		}

		public void ClearRIB()
		{
			Domiciliation= "";
			RIB1		= "";
			RIB2		= "";
			RIB3		= "";
			RIB4		= "";
			PaysRib		= "";
			GestionIBAN	= false;
			PaysIBAN	= "";
			CleIBAN		= "";
		}

		public void Clear()
		{
			Code		= "";
			Type		= "";
			Civilite	= "";
			Nom			= "";
			ModeReg		= "";
			SiteWeb		= "";
			Note		= "";
			ClearAdresse();
			ClearRIB();
		}

		public TiersData()
		{
			this.Clear();
		}
	}

	/// <summary>
	/// Flat record with one detail line. It has no constructor, so its strings stay null and its
	/// numbers stay 0 until Clear or ClearLig is called. Clear leaves Send unchanged.
	/// </summary>
	internal class ModeRegData
	{
		public bool		Send;
		public string	Code;
		public string	Libelle;
		public string	Note;
		public decimal	Jour, Pour, NJ;
		public string	ModeP;
		public string	TypeP;
		public bool		MoisEntier;

		public void ClearLig()
		{
			Jour		= 0;
			Pour		= 0;
			NJ			= 0;
			ModeP		= "";
			TypeP		= "";
			MoisEntier	= false;
		}

		public void Clear()
		{
			Code		= "";
			Libelle		= "";
			Note		= "";
			this.ClearLig();
		}
	}

	class OutlookImport : CustomPlugIn
	{
		//---------------------------------------------
		private ThreadedProgress _fmProgress;

		//-------------------------------------------
		private Microsoft.Office.Interop.Outlook.Application _OutlookApp;
		private Microsoft.Office.Interop.Outlook.NameSpace _MAPI_NameSpace;
		private Microsoft.Office.Interop.Outlook.MAPIFolder _ContactsFolder;

		//------------------------------------------
		private NameValueCollection UsedContact = new NameValueCollection();

		//==========================================
		#region Proprietes specifiques de la classe

		public override string Group
		{
			get{return "Outlook";}
		}

		public override string Name
		{
			get{return "Importer des fiches de contacts depuis Microsoft Outlook 2003";}
		}

		public override string Description
		{
			get{return "Création de tiers depuis les fiches de contacts de Microsoft Outlook 2003.";}
		}

		public override PlugInType Type
		{
			get{return PlugInType.Tiers;}
		}

		public override PlugInMode Mode
		{
			get{return PlugInMode.In;}
		}
		#endregion

		#region Méthodes specifiques de la classe
		/// <summary>
		/// Returns true only when the XML file was fully written. A returned false has already been
		/// reported to the user in a message box. An exception is stored in _LastException and
		/// rethrown.
		/// </summary>
		protected override bool DoExecute()
		{
			bool IsDone = false;
			string sFile = "";

			// Only a file name is taken here, a temp-folder path ending in .api.
			// ImporterFromOutlook creates the file, and on success its path is passed by ref to
			// SetXmlFileToProcess.
			TempFileCollection myCol = new TempFileCollection();
			sFile = myCol.AddExtension("api", false);
			try
			{
				try
				{
					if (_fmProgress == null)
						_fmProgress	= new ThreadedProgress();

					_fmProgress.InfoProgress = "Création des données pivot...";
					_fmProgress.StartProgress(null);

					IsDone	= this.ImporterFromOutlook(sFile);

					_fmProgress.InfoProgress = "Import des fiches contact en cours...";
					_fmProgress.StopProgress();

					if(!IsDone)
						MessageBox.Show(_Concent, "L'import des fiches de contact de Microsoft Outlook 2003 a échoué !",
							"Export vers Outlook", MessageBoxButtons.OK, MessageBoxIcon.Error);
					else
						this.SetXmlFileToProcess(ref sFile);
				}
				catch(Exception ex)
				{
					_LastException = ex;
					throw;
				}
			}
			finally
			{
				// The progress window is stopped and dropped on every path, so the next run
				// creates a new one.
				if (_fmProgress != null)
				{
					_fmProgress.StopProgress();
					_fmProgress	= null;
				}
			}
			return IsDone;
		}

		public override bool CanUsed()
		{
			bool Result = true;

			try
			{
				// The plug-in counts as usable only if the Outlook interop assembly can be
				// resolved. The type is named in a lambda, compiled only when it is called, so a
				// missing assembly fails inside this try rather than when CanUsed is compiled.
				Assembly.GetAssembly(new Func<Type>(() => typeof(Microsoft.Office.Interop.Outlook.ApplicationClass))());
			}
			catch (Exception )
			{
				Result = false;
			}

			return Result;
		}

		#endregion

		#region Constructors
		//_________________________________________________________________________
		//
		public OutlookImport(int XmlVersion, IConcentrator Concentrateur) : base(XmlVersion, Concentrateur)
		{
		}
		//_________________________________________________________________________
		//
		public OutlookImport(int XmlVersion) : base(XmlVersion)
		{
		}
		//_________________________________________________________________________
		//
		public OutlookImport() : base()
		{
		}
		#endregion

		#region Fonctions accessoires

		#endregion

		#region Fonctions outils spécifique

		//==========================================
		private bool ImporterFromOutlook(string sXmlFile)
		{
			// Returns false when Outlook can't be reached or when any COM call throws. The finally
			// block always closes the connection, even after a failure partway through the loop.
			bool				Done	= false;
			SaxWriter			Writer	= new SaxWriter();
			Microsoft.Office.Interop.Outlook.ContactItem Contact	= null;
			Microsoft.Office.Interop.Outlook.DistListItem Group	= null;

			try
			{
				_fmProgress.InfoProgress = "Chargement de Microsoft Outlook en cours...";
				// Throws when Outlook loads without a namespace or contacts folder. That exception
				// lands in the catch below, which makes the import fail.
				Done	= this.StartOleConnexion();

				_fmProgress.DoStep();


				if (Done)
				{
					_fmProgress.InfoProgress = "Création des données pivot en cours...";

					Writer.StartDocument(sXmlFile, true, true);
					Writer.StartElement("CONTACTS", "http://www.zalbebex.com/XMLSchemaTiers.xsd");
						Writer.StartElement("VERSION");
						Writer.SetValueAsNum(1);
						Writer.EndElement(); //VERSION>
						Writer.StartElement("ORIGINE");
						Writer.SetValueAsText("Outlook2003");
						Writer.EndElement();

						// Cleared on each run so that IDs recorded by an earlier run don't
						// suppress cards in this one.
						this.UsedContact.Clear();
						// Outlook collections are 1-based, so the loop runs from 1 to Count
						// inclusive. Count is read again on every pass, from the folder's Items
						// fetched once and released after the loop.
						Microsoft.Office.Interop.Outlook.Items Items = _ContactsFolder.Items;
						for(int i=1; i <= Items.Count; i++)
						{
							// The objects from the previous pass are released before their
							// variables are reused, so each pass holds at most one item.
							this.NAR(Group);
							Group = null;

							this.NAR(Contact);
							Contact = null;

							try
							{
								// An item that isn't a contact fails this cast and is tried as a
								// distribution list. A list is held only to be released and writes
								// nothing. An item that is neither throws, and the import fails.
								Contact	= (Microsoft.Office.Interop.Outlook.ContactItem)Items[i];
							}
							catch (Exception)
							{
								Contact	= null;
								try
								{
									Group	= (Microsoft.Office.Interop.Outlook.DistListItem)Items[i];
								}
								catch (Exception)
								{
									throw;
								}
							}

							// A card already written as an interlocutor of an earlier TIERS is
							// skipped here.
							if (Contact != null)
								if (this.UsedContact.Get(Contact.EntryID) == null)
								{
									this.XML_AddTiersFromContact(Writer, Contact);
									// XML_AddTiersFromContact may already have recorded this ID
									// while writing the card as its own interlocutor. The second
									// check keeps it from being added twice. A card rejected for
									// its category is still recorded.
									if (this.UsedContact.Get(Contact.EntryID) == null)
										this.UsedContact.Add(Contact.EntryID, Contact.EntryID);
								}
						}
						this.NAR(Items);
						Items = null;

					Writer.EndElement(); //CONTACTS>
					Writer.EndDocument();

					this.NAR(Group);
					Group = null;

					this.NAR(Contact);
					Contact = null;
				}
			}
			catch (Exception )
			{
				// The partly written document is not closed here; the caller sees only the false
				// result.
				Done = false;
			}
			finally
			{
				this.StopOleConnexion();
			}

			return Done;
		}

		//==========================================
		private void XML_AddTiersFromContact(SaxWriter writer, Microsoft.Office.Interop.Outlook.ContactItem Contact)
		{
			// Writes one TIERS element, and only for a card whose single category is one of the
			// six accepted ones. ADRESSE is filled from the business address fields, and its
			// interlocutors are nested inside it.
			string sCode = "";
			bool   bUnique = false;
			if (Contact != null)
				if (this.IsCategorieValid(Contact.Categories))
				{
					writer.StartElement("TIERS");

					writer.StartElement("CODE");
					writer.AddAttribute("KEY", "true");
						sCode = this.Outlook_ContactUserFieldValue(Contact, "CODETIERS");
						// With no CODETIERS, the card's EntryID becomes the code, and bUnique
						// marks the card as a TIERS on its own.
						if (sCode.Trim().Length <= 0)
						{
							sCode = Contact.EntryID;
							bUnique = true;
						}

						writer.SetValueAsText(sCode);
					writer.EndElement();

					writer.StartElement("TYPE");
					writer.AddAttribute("KEY", "true");
						writer.SetValueAsText(Contact.Categories);
					writer.EndElement();

					writer.StartElement("CIVILITE");
					writer.SetValueAsText(this.Outlook_ContactUserFieldValue(Contact, "SOCIETECIVILITE"));
					writer.EndElement();

					writer.StartElement("NOM");
					// A blank company name falls back to the person's title, first name and last
					// name joined by GetRSfromInfo.
					if (Contact.CompanyName != null && Contact.CompanyName.Trim().Length > 0)
						writer.SetValueAsText(Contact.CompanyName);
					else
						writer.SetValueAsText(GetRSfromInfo(Contact.Title, Contact.FirstName, Contact.LastName));
					writer.EndElement();

					writer.StartElement("SITEWEB");
					writer.SetValueAsText(Contact.WebPage);
					writer.EndElement();

					writer.StartElement("NOTE");
					writer.SetValueAsText(this.Outlook_ContactUserFieldValue(Contact, "NOTE"));
					writer.EndElement();

					writer.StartElement("ADRESSE");
						writer.StartElement("LIBELLE");
						writer.SetValueAsText("Adresse principale");
						writer.EndElement();

						writer.StartElement("ADR1");
						writer.SetValueAsText(Contact.BusinessAddressStreet);
						writer.EndElement();

						writer.StartElement("CODEPOSTAL");
						writer.SetValueAsText(Contact.BusinessAddressPostalCode);
						writer.EndElement();

						writer.StartElement("VILLE");
						writer.SetValueAsText(Contact.BusinessAddressCity);
						writer.EndElement();

						writer.StartElement("PAYS");
						writer.SetValueAsText(Contact.BusinessAddressCountry);
						writer.EndElement();

						// With a code, every card in the folder that has the same CODETIERS and
						// company name, this card included, is written as an interlocutor. Cards
						// already used are skipped inside XML_AddInterlocFromContact. With no
						// code, the card is its own single interlocutor.
						if (!bUnique)
						{
							Microsoft.Office.Interop.Outlook.Items Items = this._ContactsFolder.Items;
							// Both values go through EscapeFilterValue so that a quote inside a
							// code or name can't end the quoted string in the Restrict filter.
							Microsoft.Office.Interop.Outlook.Items FilteredItems = Items.Restrict("[CODETIERS] = \""  + EscapeFilterValue(this.Outlook_ContactUserFieldValue(Contact, "CODETIERS")) + "\"" + " AND [COMPANYNAME] = \"" + EscapeFilterValue(Contact.CompanyName) + "\"");

							for(int j=1; j <= FilteredItems.Count; j++)
							{
								// Each filtered item is cast to ContactItem. A failed cast throws,
								// and the import fails. The item is released once written.
								Microsoft.Office.Interop.Outlook.ContactItem Interloc =  (Microsoft.Office.Interop.Outlook.ContactItem)FilteredItems[j];
								this.XML_AddInterlocFromContact(writer, Interloc);
								this.NAR(Interloc);
							}

							this.NAR(Items);
							Items = null;

							this.NAR(FilteredItems);
							FilteredItems = null;
						}
						else
							this.XML_AddInterlocFromContact(writer, Contact);

					writer.EndElement();//ADRESSE

					writer.EndElement();//TIERS

					// The progress bar advances once per TIERS written; skipped cards don't
					// advance it.
					_fmProgress.DoStep();
				}
		}

		//==========================================
		private static string EscapeFilterValue(string Value)
		{
			// A null value becomes an empty string, and each double quote is doubled: ab"c becomes
			// ab""c.
			if (Value == null)
				return "";
			return Value.Replace("\"", "\"\"");
		}

		//==========================================
		private bool IsCategorieValid(string p)
		{
			bool Result = false;

			// The match is exact and case-sensitive. A card holding several categories, e.g.
			// "CLIENT, FOURNISSEUR", is not kept, nor one with no category (null).
			if (p == null) return Result;
			Result  = p.Equals("ARCHITECTE");
			Result |= p.Equals("CLIENT");
			Result |= p.Equals("FOURNISSEUR");
			Result |= p.Equals("REPRESENTANT");
			Result |= p.Equals("SALARIE");
			Result |= p.Equals("SOUSTRAITANT");

			return Result;
		}
		//==========================================
		private void XML_AddInterlocFromContact(SaxWriter writer, Microsoft.Office.Interop.Outlook.ContactItem Interloc)
		{
			// Writes the card only once per run. Recording its EntryID afterwards also stops the
			// main loop from turning it into a TIERS of its own later.
			if (Interloc != null)
				if (this.UsedContact.Get(Interloc.EntryID) == null)
				{
					writer.StartElement("INTERLOCUTEUR");

					writer.StartElement("CIVILITE");
					writer.SetValueAsText(Interloc.Title);
					writer.EndElement();

					writer.StartElement("PRENOM");
					writer.SetValueAsText(Interloc.FirstName);
					writer.EndElement();

					writer.StartElement("NOM");
					writer.SetValueAsText(Interloc.LastName);
					writer.EndElement();

					writer.StartElement("TELEPHONE");
					writer.SetValueAsText(Interloc.BusinessTelephoneNumber);
					writer.EndElement();

					writer.StartElement("FAX");
					writer.SetValueAsText(Interloc.BusinessFaxNumber);
					writer.EndElement();

					writer.StartElement("PORTABLE");
					writer.SetValueAsText(Interloc.MobileTelephoneNumber);
					writer.EndElement();

					writer.StartElement("EMAIL");
					writer.SetValueAsText(Interloc.Email1Address);
					writer.EndElement();


					writer.EndElement();//INTERLOCUTEUR

					this.UsedContact.Add(Interloc.EntryID, Interloc.EntryID);
				}
		}

		//==========================================
		private string GetRSfromInfo(string sCiv, string sPrenom, string sNom)
		{
			// Joins the parts with one space, skipping blank leading parts. For example, ("M.",
			// "Paul", "Martin") gives "M. Paul Martin", and (null, null, "Martin") gives "Martin",
			// because concatenating null strings yields "".
			string Result = sCiv;

			if (Result != null && Result.Trim().Length > 0) Result += ' ';
			Result += sPrenom;
			if (Result != null && Result.Trim().Length > 0) Result += ' ';
			Result += sNom;
			if (Result == null) Result = "";

			return Result.Trim();
		}

		//==========================================
		private string Outlook_ContactUserFieldValue(Microsoft.Office.Interop.Outlook.ContactItem Contact, string FieldName)
		{
			// Returns "" when the contact is null, when the property is missing, or when its value
			// is null. A missing property or a null value makes one of these two lines fail or
			// throw, and the catch returns "".
			string			Result = "";
			UserProperty	Prop = null;

			if (Contact != null) 
			{
				try
				{
					Prop = Contact.UserProperties[FieldName];
					Result = Prop.Value.ToString();
				}
				catch (Exception )
				{
					Result = "";
				}
			}
			this.NAR(Prop);
			Prop = null;
			return Result;
		}

		//==========================================
		private bool StartOleConnexion()
		{
			// Does nothing and returns true when a connection is already open. The three checks
			// below throw with a message naming the missing piece, either application, messaging
			// namespace or default Contacts folder.
			bool Result = true;

			if (_OutlookApp == null)
			{
				try
				{
					// Any failure while creating Outlook or reaching the folder is caught here and
					// turned into a false result.
					_OutlookApp = new Microsoft.Office.Interop.Outlook.ApplicationClass();
					_MAPI_NameSpace = _OutlookApp.GetNamespace("MAPI");
					_ContactsFolder = _MAPI_NameSpace.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderContacts);
				}
				catch (Exception )
				{
					Result = false;
				}
				if (Result)
				{
					Result = (_OutlookApp != null) && (_MAPI_NameSpace != null) && (_ContactsFolder != null);
					if (_OutlookApp == null)
						throw new Exception("L'application Outlook n'a pas pu être initialisé.\r\nVeuillez-vous assurer que Microsoft Outlook est bien installé sur la machine!");
					if (_MAPI_NameSpace == null)
						throw new Exception("L'application Outlook n'a pas pu être initialisé.\r\nImpossible de trouver un compte de messagerie valide !");
					if (_ContactsFolder == null)
						throw new Exception("L'application Outlook n'a pas pu être initialisé.\r\nAucun dossier de Contacts par défaut n'a été trouvé !");
				}
			}
			return Result;
		}

		//==========================================
		private void StopOleConnexion()
		{
			// Objects are released in the reverse of the order StartOleConnexion obtained them:
			// folder, then namespace, then application.
			if (_ContactsFolder != null)
				this.NAR(_ContactsFolder);
			_ContactsFolder = null;


			if (_MAPI_NameSpace != null)
				this.NAR(_MAPI_NameSpace);
			_MAPI_NameSpace = null;


			if (_OutlookApp != null)
			{
				// Outlook is quit only when it shows no explorer window. An Outlook the user
				// already has open on screen is left running.
				if(_OutlookApp.ActiveExplorer() == null) 
					_OutlookApp.Quit();

				this.NAR(_OutlookApp);
				_OutlookApp = null;
			}
		}

		//==========================================
		private void NAR(object o)	//NAR = Net.Framework.Release
		{ 
			// Exceptions from ReleaseComObject are swallowed so that cleanup never stops an
			// import. Setting o to null clears only this parameter, so callers null their own
			// variables.
			try
			{ 
				if (o != null)
					Marshal.ReleaseComObject(o); 
			}
			catch
			{
			}
			finally
			{
				o = null; 
			}
		}

		#endregion
	}
}
