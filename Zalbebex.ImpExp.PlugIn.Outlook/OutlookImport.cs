using System;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;

namespace Zalbebex.ImpExp.PlugIn
{
	//==================================================================
	/// <summary>
	/// Classe permettant d'implémenter un plugIn (dérivé de Custom) pour l'import de données
	/// depuis la structure des contact d'Outlook
	/// </summary>
	//==================================================================
	internal class OutlookImport : SDK.CustomPlugIn
	{
		private Microsoft.Office.Interop.Outlook.Application _OutlookApp = null;
		private Microsoft.Office.Interop.Outlook.NameSpace _MAPI_NameSpace = null;
		private Microsoft.Office.Interop.Outlook.MAPIFolder _ContactsFolder = null;
		private System.Collections.Specialized.NameValueCollection UsedContact = new System.Collections.Specialized.NameValueCollection();
		
		private SDK.ThreadedProgress _fmProgress = null;

		//-------------------------------------------------------------
		/// <summary>
		///  Constructeur de la classe
		/// </summary>
		//-------------------------------------------------------------
		public OutlookImport(int XmlVersion, SDK.IConcentrator Concentrateur)
			: base(XmlVersion, Concentrateur)
		{
		}
		//-------------------------------------------------------------
		/// <summary>
		///  Constructeur de la classe
		/// </summary>
		//-------------------------------------------------------------
		public OutlookImport(int XmlVersion)
			: base(XmlVersion)
		{
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Constructeur de la classe
		/// </summary>
		//-------------------------------------------------------------
		public OutlookImport()
		{
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Obtenir le groupe dans lequel sera situé ce plugIn
		/// </summary>
		//-------------------------------------------------------------
		public override string Group
		{
			get
			{
				return "Outlook";
			}
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Obtenir le nom de ce PlugIn
		/// </summary>
		//-------------------------------------------------------------
		public override string Name
		{
			get
			{
				return @"Importer des contacts Microsoft Outlook";
			}
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Obtenir la description de ce PlugIn
		/// </summary>
		//-------------------------------------------------------------
		public override string Description
		{
			get
			{
				return "Importe les données à partir des contacts d'un carnet d'adresses Microsoft Outlook.\r\n" +
					"(Compatible avec les versions 2003 et supérieures)";
			}
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Obtenir le type de Plug-In
		/// </summary>
		//-------------------------------------------------------------
		public override SDK.PlugInType Type
		{
			get
			{
				return SDK.PlugInType.Tiers;
			}
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Obtenir le mode d'exécution du PlugIn
		/// </summary>
		//-------------------------------------------------------------
		public override SDK.PlugInMode Mode
		{
			get
			{
				return SDK.PlugInMode.In;
			}
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Routine appelée lors de l'exécution par le concentrateur du PlugIn
		/// </summary>
		//-------------------------------------------------------------
		protected override bool DoExecute()
		{
			bool retValue = false;
			string sXmlFile = "";
			System.CodeDom.Compiler.TempFileCollection tempFiles = new System.CodeDom.Compiler.TempFileCollection();
			
			// The temporary .api file path is produced by TempFileCollection with keepFile set to
			// false. The path is handed to the host through SetXmlFileToProcess only when the
			// import succeeded.
			sXmlFile = tempFiles.AddExtension("api", false);
			try
			{
				if (_fmProgress == null)
				{
					_fmProgress = new SDK.ThreadedProgress();
				}
				_fmProgress.InfoProgress = "Création des données pivot...";
				// Progress is started before the import, because ImporterFromOutlook writes to
				// _fmProgress and needs it to be non-null.
				_fmProgress.StartProgress(null);
				retValue = ImporterFromOutlook(sXmlFile);
				_fmProgress.InfoProgress = "Import des fiches de contact en cours...";
				_fmProgress.StopProgress();
				if (!retValue)
				{
					MessageBox.Show(_Concent, "L'import des fiches de contact de Microsoft Outlook 2003 a échoué !", "Import depuis Outlook", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					SetXmlFileToProcess(ref sXmlFile);
				}
			}
			catch (Exception e)
			{
				_LastException = e;
				throw;
			}
			finally
			{
				// The progress window is stopped and dropped even when an exception occurs, so the
				// next run creates a new one.
				if (_fmProgress != null)
				{
					_fmProgress.StopProgress();
					_fmProgress = null;
				}
			}
			return retValue;
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Méthode permettant effectuer les tests de prérequi à l'utilisation de ce plugIn
		/// </summary>
		/// <returns>Renvoi True si le plugIn peut être exécuté sinon false</returns>
		//-------------------------------------------------------------
		public override bool CanUsed()
		{
			bool retValue = true;
			try
			{
                // Loading the Outlook interop type throws when the interop assembly is missing,
                // and that case makes the plug-in unavailable. The type is named in a lambda,
                // compiled only when it is called, so the failure happens inside this try.
                Assembly.GetAssembly(new Func<Type>(() => typeof(Microsoft.Office.Interop.Outlook.ApplicationClass))());
			}
			catch (Exception)
			{
				retValue = false;
			}
			return retValue;
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Méthode permettant de générer un fichier Xml au format pivot à partir
		/// des contacts de Microsoft Outlook 2003.
		/// </summary>
		/// <param name="sXmlFile">Fichier temporaire Xml du format pivot à créer</param>
		/// <returns>Renvoi True en cas de réussite sinon false</returns>
		//-------------------------------------------------------------
		private bool ImporterFromOutlook(string sXmlFile)
		{
			bool retValue = false;
			SDK.SaxWriter writer = new SDK.SaxWriter();
			Microsoft.Office.Interop.Outlook.ContactItem Contact = null;
			Microsoft.Office.Interop.Outlook.DistListItem DistList = null;

			try
			{
				_fmProgress.InfoProgress = "Chargement de Microsoft Outlook en cours...";
				retValue = StartOleConnexion();

				_fmProgress.DoStep();

				//on démarre le contement du fichier Xml du format pivot ...
				if (retValue)
				{
					_fmProgress.InfoProgress = "Création des données pivot en cours...";
					//Ouvrir le document Xml
					writer.StartDocument(sXmlFile, true, true);
					//Ajouter les éléments racines et le schéma adéquat ....
					writer.StartElement("CONTACTS", "http://www.zalbebex.com/XMLSchemaTiers.xsd");
					//Ajouter la version du document
					writer.StartElement("VERSION");
					writer.SetValueAsNum(1);
					writer.EndElement();
					//Ajouter l'origine ....
					writer.StartElement("ORIGINE");
					writer.SetValueAsText("Outlook2003");
					writer.EndElement();

					UsedContact.Clear();
                    // Outlook collections are 1-based, so the loop runs from 1 to Count inclusive.
                    // Count is re-read on every pass, so the loop follows any change in the
                    // folder's size.
                    for (int i = 1; i <= _ContactsFolder.Items.Count; i++)
					{
						// The item from the previous pass is released here, before this slot is
						// fetched. Every item fetched through interop is released once, and the
						// last one is released after the loop.
						NAR(DistList);
						DistList = null;
						NAR(Contact);
						Contact = null;
						try
						{
                            // A failed cast is how non-contact items are told apart. Only a
                            // distribution list is tolerated as the other kind; a second failed
                            // cast is rethrown, and the outer catch then turns the whole import
                            // into a false result.
                            Contact = (Microsoft.Office.Interop.Outlook.ContactItem)_ContactsFolder.Items[i];
						}
						catch (Exception)
						{
							Contact = null;
							try
							{
                                DistList = (Microsoft.Office.Interop.Outlook.DistListItem)_ContactsFolder.Items[i];
							}
							catch (Exception)
							{
								throw;
							}
						}
						if (Contact != null)
						{
							// An entry already written, either as a company or as a contact person
							// under another company's address, is skipped, so each Outlook entry
							// appears at most once in the file.
							if (UsedContact.Get(Contact.EntryID) == null)
							{
								XML_AddTiersFromContact(writer, Contact);
								// XML_AddInterlocFromContact may already have recorded this
								// EntryID while writing the addresses. The check avoids a second
								// Add, because NameValueCollection.Add would otherwise append the
								// value again under the same key.
								if (UsedContact.Get(Contact.EntryID) == null)
								{
									UsedContact.Add(Contact.EntryID, Contact.EntryID);
								}
							}
						}
					}

					writer.EndElement();

					//Fermer le Document
					writer.EndDocument();

					NAR(DistList);
					DistList = null;
					NAR(Contact);
					Contact = null;
				}
			}
			catch (Exception)
			{
				retValue = false;
			}
			finally
			{
				StopOleConnexion();
			}
			return retValue;
		}

		private string GetValeurOutlook(string Valeur)
		{
			if (Valeur != null)
			{
				// A null value is returned unchanged. Only double quotes are escaped, to keep the
				// value valid inside a quoted Restrict filter.
				if (Valeur.Contains("\""))
				{
					Valeur = Valeur.Replace("\"", "\"\"");
				}
			}
			return Valeur;
		}

		private void XML_AddTiersFromContact(SDK.SaxWriter writer, Microsoft.Office.Interop.Outlook.ContactItem Contact)
		{
			string sVal = "";
			bool bFromOutlook = false;
			//traiter les contacts normaux ...
			if (Contact != null)
			{
				//si ce n'est pas un type de contact qui nous concerne !
				// => passer au suivant
				if (!IsCategorieValid(Contact.Categories))
				{
					return;
				}
				writer.StartElement("TIERS");
				//utiliser le new GUID de lierp ou sinon la reference Outlook !
				writer.StartElement("CODE");
				writer.AddAttribute("KEY", "true");
				sVal = Outlook_ContactUserFieldValue(Contact, "CODETIERS");
				// With no CODETIERS user field, the Outlook EntryID becomes the key, and the
				// contact is treated as a single entry with no sibling address entries.
				if (sVal.Trim().Length <= 0)
				{
					sVal = Contact.EntryID;
					bFromOutlook = true;
				}
				writer.SetValueAsText(sVal);
				writer.EndElement();
				writer.StartElement("TYPE");
				writer.AddAttribute("KEY", "true");
				writer.SetValueAsText(Contact.Categories);
				writer.EndElement();
				writer.StartElement("CIVILITE");
				writer.SetValueAsText(Outlook_ContactUserFieldValue(Contact, "SOCIETECIVILITE"));
				writer.EndElement();

				writer.StartElement("NOM");
				// When there is no company name, the company name is built from title, first name
				// and last name. For example, "M." with "Jean" and "Dupont" gives "M. Jean
				// Dupont".
				if (Contact.CompanyName != null && Contact.CompanyName.Trim().Length > 0)
				{
					writer.SetValueAsText(Contact.CompanyName);
				}
				else
				{
					writer.SetValueAsText(GetRSfromInfo(Contact.Title, Contact.FirstName, Contact.LastName));
				}
				writer.EndElement();
				
				writer.StartElement("SITEWEB");
				writer.SetValueAsText(Contact.WebPage);
				writer.EndElement();

				writer.StartElement("NOTE");
				writer.SetValueAsText(Outlook_ContactUserFieldValue(Contact, "NOTE"));
				writer.EndElement();

				// Entries that share this contact's CODETIERS and company name are gathered as the
				// company's addresses. This includes the contact itself, so its own address is
				// written through the restricted list.
				if (!bFromOutlook)
				{
                    Microsoft.Office.Interop.Outlook.Items items = _ContactsFolder.Items;
					Microsoft.Office.Interop.Outlook.Items _SubContacts;

					//ajouter les emplacements ....
					_SubContacts = items.Restrict(
						"[" + "CODETIERS" + "] = \"" +
						GetValeurOutlook(Outlook_ContactUserFieldValue(Contact, "CODETIERS")) +
						"\" AND [" + "COMPANYNAME" + "] = \"" +
						GetValeurOutlook(Contact.CompanyName) + "\""
					);
					for (int i = 1; i <= _SubContacts.Count; i++)
					{
						Microsoft.Office.Interop.Outlook.ContactItem _Contact = (Microsoft.Office.Interop.Outlook.ContactItem)_SubContacts[i];
						XML_AddAdresseFromContact(writer, _Contact);
						NAR(_Contact);
					}
					// The Items collection and the restricted result are COM objects and are
					// released explicitly, as is each _Contact taken from the loop.
					NAR(items);
					items = null;
					NAR(_SubContacts);
					_SubContacts = null;
				}
				else
				{
					XML_AddAdresseFromContact(writer, Contact);
				}
				writer.EndElement();
				_fmProgress.DoStep();
			}
		}

		private void XML_AddAdresseFromContact(SDK.SaxWriter writer, Microsoft.Office.Interop.Outlook.ContactItem Contact)
		{
			if (Contact != null)
			{
				//si ce n'est pas un type de contact qui nous concerne !
				// => passer au suivant
				if (!IsCategorieValid(Contact.Categories))
				{
					return;
				}

				writer.StartElement("ADRESSE");
				writer.StartElement("LIBELLE");
				writer.SetValueAsText(Outlook_ContactUserFieldValue(Contact, "LIBADRESSE"));
				writer.EndElement();
				string sAdresse = "";
				string sAdr1 = "";
				string sAdr2 = "";

				sAdresse = Contact.BusinessAddressStreet;
				if (sAdresse != null)
				{
					string[] splittedValues;
					// Multi-line street fields are split on CRLF when present, otherwise on a bare
					// LF. The first line becomes ADR1, and the rest are joined with spaces into
					// ADR2, which keeps a trailing space. For example, "1 rue A\r\nBat B\r\nEtage
					// 2" gives ADR1 "1 rue A" and ADR2 "Bat B Etage 2 ".
					if (sAdresse.Contains("\r\n"))
					{
						splittedValues = sAdresse.Split(new string[] { "\r\n" }, StringSplitOptions.None);
					}
					else
					{
						splittedValues = sAdresse.Split(new string[] { "\n" }, StringSplitOptions.None);
					}
					for (int i = 0; i < splittedValues.Length; i++)
					{
						if (i > 0)
						{
							sAdr2 = sAdr2 + splittedValues[i] + " ";
						}
						else
						{
							sAdr1 = splittedValues[i];
						}
					}
				}
				writer.StartElement("ADR1");
				writer.SetValueAsText(sAdr1);
				writer.EndElement();
				// ADR2 is written only when the street field has more than one line.
				if (sAdr2 != "")
				{
					writer.StartElement("ADR2");
					writer.SetValueAsText(sAdr2);
					writer.EndElement();
				}
				writer.StartElement("CODEPOSTAL");
				writer.SetValueAsText(Contact.BusinessAddressPostalCode);
				writer.EndElement();
				writer.StartElement("VILLE");
				writer.SetValueAsText(Contact.BusinessAddressCity);
				writer.EndElement();
				writer.StartElement("PAYS");
				writer.SetValueAsText(Contact.BusinessAddressCountry);
				writer.EndElement();

				// Each address carries at most the one contact person from the same Outlook entry.
				XML_AddInterlocFromContact(writer, Contact);
				writer.EndElement();
			}

		}

		private bool IsCategorieValid(string p)
		{
			bool retValue = false;

			if (p != null)
			{
				// The comparison is an exact, case-sensitive match of the whole Categories string.
				// A contact with several categories, or with a different letter case, is rejected.
				retValue = p.Equals("ARCHITECTE");
				retValue |= p.Equals("CLIENT");
				retValue |= p.Equals("FOURNISSEUR");
				retValue |= p.Equals("REPRESENTANT");
				retValue |= p.Equals("SALARIE");
				retValue |= p.Equals("SOUSTRAITANT");
			}
			return retValue;
		}

		private void XML_AddInterlocFromContact(SDK.SaxWriter writer, Microsoft.Office.Interop.Outlook.ContactItem Interloc)
		{
			if (Interloc != null)
			{
				// Marking the EntryID as used here means the main loop will not later emit this
				// entry as a separate company.
				if (UsedContact.Get(Interloc.EntryID) == null)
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
					writer.EndElement();
					UsedContact.Add(Interloc.EntryID, Interloc.EntryID);
				}
			}
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Méthode permettant d'obtenir la RS à partir des information Civilité,Nom,Prénom
		/// </summary>
		/// <param name="sCiv">Civilité, Qualité</param>
		/// <param name="sPrenom">Prénom </param>
		/// <param name="sNom">Nom </param>
		/// <returns>La valeur de la raison sociale</returns>
		//-------------------------------------------------------------
		private string GetRSfromInfo(string sCiv, string sPrenom, string sNom)
		{
			// A null or blank part adds no separator, and the final Trim removes any leading
			// spaces. When all three parts are null, the result is an empty string.
			string retValue = sCiv;
			if (retValue != null)
			{
				if (retValue.Trim().Length > 0)
				{
					retValue += " ";
				}
			}
			retValue += sPrenom;
			if (retValue != null)
			{
				if (retValue.Trim().Length > 0)
				{
					retValue += " ";
				}
			}
			retValue += sNom;
			if (retValue == null)
			{
				retValue = "";
			}
			return retValue.Trim();
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Méthode permettant de récupérer la valeur d'un questionnaire
		/// </summary>
		/// <param name="Contact">Objet Contact de Outlook</param>
		/// <param name="FieldName">questionnaire</param>
		/// <returns>La valeur du questionnaire, ou une chaîne vide si elle est introuvable</returns>
		//-------------------------------------------------------------
		private string Outlook_ContactUserFieldValue(Microsoft.Office.Interop.Outlook.ContactItem Contact, string FieldName)
		{
			string retValue = "";
			Microsoft.Office.Interop.Outlook.UserProperty CustomUserField = null;

			if (Contact != null)
			{
				try
				{
					// A missing user property gives null, and reading Value from it throws. That
					// exception is caught, so absent fields come back as an empty string. The ""
					// concatenation also turns a null Value into an empty string.
					CustomUserField = Contact.UserProperties[FieldName];
					retValue = CustomUserField.Value + "";
				}
				catch (Exception)
				{
					retValue = "";
				}
			}
			// The property is released even when the lookup failed; NAR ignores null.
			NAR(CustomUserField);
			CustomUserField = null;
			return retValue;
		}

		//-------------------------------------------------------------
		/// <summary>
		/// Ouvrir la connexion OLE vers Microsoft Outlook
		/// </summary>
		/// <returns>Renvoi True en cas de réussite sinon False</returns>
		//-------------------------------------------------------------
		private bool StartOleConnexion()
		{
			bool retValue = true;
			// The connection is opened only once per session, since StopOleConnexion resets
			// _OutlookApp to null.
			if (_OutlookApp == null)
			{
				try
				{
					_OutlookApp = new Microsoft.Office.Interop.Outlook.ApplicationClass();
					_MAPI_NameSpace = _OutlookApp.GetNamespace("MAPI");
					_ContactsFolder = _MAPI_NameSpace.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderContacts);
				}
				catch (Exception)
				{
					retValue = false;
				}
				//si tout OK alors on vérifie les objets OLE ...
				if (retValue)
				{
					// These null checks run only after all three calls succeeded without throwing.
					// Any exception before that point is reported only as a false result, with no
					// message.
					retValue = (_OutlookApp != null && _MAPI_NameSpace != null && _ContactsFolder != null);
					if (_OutlookApp == null)
					{
						throw new Exception("L'application Outlook n'a pas pu être initialisée.\r\n" +
							"Veuillez-vous assurer que Microsoft Outlook est bien installé sur la machine!");
					}
					if (_MAPI_NameSpace == null)
					{
						throw new Exception("L'application Outlook n'a pas pu être initialisée.\r\n" +
							"Impossible de trouver un compte de messagerie valide !");
					}
					if (_ContactsFolder == null)
					{
						throw new Exception("L'application Outlook n'a pas pu être initialisée.\r\n" +
							"Aucun dossier de Contacts par défaut n'a été trouvé !");
					}
				}
			}
			return retValue;
		}
		//-------------------------------------------------------------
		/// <summary>
		/// Méthode permettant de libérer les ressources OLE
		/// </summary>
		//-------------------------------------------------------------
		private void StopOleConnexion()
		{
			// Objects are released from child to parent: the folder, then the namespace, then the
			// application.
			if (_ContactsFolder != null) NAR(_ContactsFolder);
			_ContactsFolder = null;

			if (_MAPI_NameSpace != null) NAR(_MAPI_NameSpace);
			_MAPI_NameSpace = null;

			if (_OutlookApp != null)
			{
				// Outlook is shut down only when it shows no explorer window, so an Outlook
				// session the user already has open is left running.
				if (_OutlookApp.ActiveExplorer() == null)
				{
					_OutlookApp.Quit();
				}
				NAR(_OutlookApp);
				_OutlookApp = null;
			}
		}
		//-------------------------------------------------------------
		/// <summary>
		///		Routine permetta de libérer un objet COM
		/// </summary>
		/// <param name="o">object COM à libérer</param>
		//-------------------------------------------------------------
		private void NAR(object o)
		{
			try
			{
				if (o != null)
				{
					// ReleaseComObject decrements the runtime-callable wrapper's count, and any
					// error from it is swallowed.
					System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
				}
			}
			catch { }
			finally
			{
				o = null;
			}
		}
	}
}
