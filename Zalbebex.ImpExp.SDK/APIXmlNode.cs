namespace Zalbebex.ImpExp.SDK {
	#region "Class des noeuds XML"

	/// <summary>
	/// Liste des noeuds XML utilisés par les plugins
	/// </summary>
	public sealed class APIXmlNode {
		#region "Définition des noeuds pour les contacts"
		/// <summary>Le niveau racine des contacts</summary>
		public const string C_XNODE_CONTACT			= "CONTACTS";
		/// <summary>Version de l'XML contact</summary>
		public const string C_XNODE_CONTACT_VERSION	= "VERSION";
		/// <summary>Origine des données</summary>
		public const string C_XNODE_CONTACT_ORIGINE = "ORIGINE";
		/// <summary>Dernière date de mise à jour</summary>
		public const string C_XNODE_CONTACT_DATEDERNMAJ = "DATEDERNMAJ";
		/// <summary>Le niveau d'un contact</summary>
		public const string C_XNODE_CONTACT_TIERS		= "TIERS";
		/// <summary>Code unique du contact</summary>
		public const string C_XNODE_CONTACT_TIERS_CODE	= "CODE";
		/// <summary>Le type du contact, Client/Fournisseur/Sous-traitant</summary>
		public const string C_XNODE_CONTACT_TIERS_TYPE	= "TYPE";
		/// <summary>Surnom et/ou intitule du contact</summary>
		public const string C_XNODE_CONTACT_TIERS_NOM	= "NOM";
		/// <summary>Le nom du mode de règlement du contact</summary>
		public const string C_XNODE_CONTACT_TIERS_MODEREG	= "MODEREG";
		/// <summary>Le site web du contact</summary>
		public const string C_XNODE_CONTACT_TIERS_WEB = "SITEWEB";
		/// <summary>La note libre du contact</summary>
		public const string C_XNODE_CONTACT_TIERS_NOTE = "NOTE";
		/// <summary>Le code de suppression du contact</summary>
		public const string C_XNODE_CONTACT_TIERS_REMOVE = "REMOVE";
		/// <summary>La date de mise à jour</summary>
		public const string C_XNODE_CONTACT_TIERS_DATEMAJ = "DATEMAJ";
		/// <summary>Le code de civilité du contact</summary>
		public const string C_XNODE_CONTACT_TIERS_CIVILITE = "CIVILITE";

		/// <summary>Le sous-noeud des adresses</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE	= "ADRESSE";
		/// <summary>Le libellé de la fiche</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_LIBELLE		= "LIBELLE";
		/// <summary>Ligne 1 adresse</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_ADR1	= "ADR1";
		/// <summary>Ligne 2 adresse</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_ADR2	= "ADR2";
		/// <summary>Le code postal</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_CODEPOSTAL = "CODEPOSTAL";		
		/// <summary>La ville</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_VILLE = "VILLE";
		/// <summary>Le pays</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_PAYS	= "PAYS";
		/// <summary>Interlocuteurs</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_INTERLOC	= "INTERLOCUTEUR";
		/// <summary>Le nom de l'interlocuteur</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_INTERLOC_NOM = "NOM";
		/// <summary>Le prénom de l'interlocuteur</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_INTERLOC_PRENOM = "PRENOM";
		/// <summary>Telephone</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_INTERLOC_TEL	= "TELEPHONE";
		/// <summary>Fax</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_INTERLOC_FAX	= "FAX";
		/// <summary>Portable</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_INTERLOC_PORT	= "PORTABLE";
		/// <summary>Mail</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_INTERLOC_MAIL	= "EMAIL";
		/// <summary>Information</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_INTERLOC_INFO	= "INFORMATION";
		/// <summary>Le code civilité</summary>
		public const string C_XNODE_CONTACT_TIERS_ADRESSE_INTERLOC_CIV = "CIVILITE";

		/// <summary>Le sous noeud du RIB</summary>
		public const string C_XNODE_CONTACT_TIERS_RIB		= "RIB";
		/// <summary>Le nom de la domiciliation</summary>
		public const string C_XNODE_CONTACT_TIERS_RIB_DOMICILIATION		= "DOMICILIATION";
		/// <summary>RIB1</summary>
		public const string C_XNODE_CONTACT_TIERS_RIB_RIB1				= "RIB1";
		/// <summary>RIB2</summary>
		public const string C_XNODE_CONTACT_TIERS_RIB_RIB2				= "RIB2";
		/// <summary>RIB3</summary>
		public const string C_XNODE_CONTACT_TIERS_RIB_RIB3				= "RIB3";
		/// <summary>RIB4</summary>
		public const string C_XNODE_CONTACT_TIERS_RIB_RIB4				= "RIB4";
		/// <summary>Le pays de la banque</summary>
		public const string C_XNODE_CONTACT_TIERS_RIB_PAYS				= "PAYSRIB";
		/// <summary>La flag Gestion du RIB</summary>
		public const string C_XNODE_CONTACT_TIERS_RIB_GESTIBAN			= "GESTIONIBAN";
		/// <summary>Le 2 premier caracteres du RIB international</summary>
		public const string C_XNODE_CONTACT_TIERS_RIB_PAYSIBAN			= "PAYSIBAN";
		/// <summary>Le clé RIB internationale</summary>
		public const string C_XNODE_CONTACT_TIERS_RIB_CLEIBAN			= "CLEIBAN";
		#endregion

		#region "Définition des noeuds pour les modes de règlements"

		/// <summary>Le niveau racine des mode de réglements</summary>
		public const string C_XNODE_CONTACT_MODEREG			= "MODEREGLEMENTS";
		/// <summary>Le code du mode de réglement</summary>
		public const string C_XNODE_CONTACT_MODEREG_CODE	= "CODE";
		/// <summary>Le libellé du mode de réglement</summary>
		public const string C_XNODE_CONTACT_MODEREG_LIBELLE	= "LIBELLE";
		/// <summary>A petit caractère mais utile dans le plugIn Dolibarr</summary>
		public const string C_XNODE_CONTACT_MODEREG_NOTE	= "NOTE";
		/// <summary>Le conteneur des règlements</summary>
		public const string C_XNODE_CONTACT_MODEREG_LIGNE	= "LIGNE";
		/// <summary>Le pourcentage du montant à régler</summary>
		public const string C_XNODE_CONTACT_MODEREG_LIGNE_POUR	= "POUR";
		/// <summary>Le jour du reglement</summary>
		public const string C_XNODE_CONTACT_MODEREG_LIGNE_JOUR	= "JOUR";
		/// <summary>Le nombre de jours avant la date de la facture pour le reglement</summary>
		public const string C_XNODE_CONTACT_MODEREG_LIGNE_NJ	= "NJ";
		/// <summary>Le mode de paiement</summary>
		public const string C_XNODE_CONTACT_MODEREG_LIGNE_MODEP	= "MODEP";
		/// <summary>Le type de paiement</summary>
		public const string C_XNODE_CONTACT_MODEREG_LIGNE_TYPEP	= "TYPEP";
		/// <summary>Le mois le nombre de jours sera ajouté</summary>
		public const string C_XNODE_CONTACT_MODEREG_LIGNE_MOISENTIER= "MOISENTIER";

		#endregion 

		
		#region "Définition des noeuds pour les éléments (libellés, main d'oeuvres, fournitures et ouvrages)"
		
		#region "Définition des noeuds racines des éléments"

		/// <summary>Le niveau racine des éléments</summary>
		public const string C_XNODE_ELEMENTS				= "ELEMENTS";
		/// <summary>Version de l'XML éléments</summary>
		public const string C_XNODE_ELEMENTS_VERSION		= "VERSION";
		/// <summary>Origine des données</summary>
		public const string C_XNODE_ELEMENTS_ORIGINE		= "ORIGINE";
		/// <summary>Dernière date de mise à jour</summary>
		public const string C_XNODE_ELEMENTS_DATEDERNMAJ	= "DATEDERNMAJ";
		/// <summary>Le level d'un élément</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT		= "ELEMENT";
		#endregion

		/// <summary>Le code unique de l'élément</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT_CODE			= "CODE";
		/// <summary>Le type de l'élément(fourniture,ouvrage,article...)</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT_TYPE			= "TYPE";
		/// <summary>Le code de reference du fabriquant</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT_REFCONSTRUCTEUR= "REFCONSTRUCTEUR";
		/// <summary>La marque de l'élément</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT_MARQUE			= "MARQUE";
		/// <summary>La description courte de l'élément</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT_DESCRIPTION	= "DESCRIPTION";
		/// <summary>Le prix HT</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT_PRIX			= "PRIX";
		/// <summary>L'unité de mesure/vente</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT_UNITE			= "UNITE";
		/// <summary>La famille de l'élément</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT_FAMILLE		= "FAMILLE";
		/// <summary>La composition d'un ouvrage</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT_OUVRAGE		= "OUVRAGE";
		/// <summary>Le code de suppression de l'élément</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT_REMOVE			= "REMOVE";
		/// <summary>La date de dernière mise à jour de l'élément</summary>
		public const string C_XNODE_ELEMENTS_ELEMENT_DATEMAJ		= "DATEMAJ";

		#endregion
		
		#region "Définition des noeuds pour les documents"
		#region "Définition du noeud racine des documents"

		/// <summary>Le node racine, ici les documents</summary>
		public const string C_XNODE_DOCUMENT = "DOCUMENTS";
		/// <summary>Le noeud version du document</summary>
		public const string C_XNODE_DOCUMENT_VERSION = "VERSION";
		/// <summary>Le noeud origine du document</summary>
		public const string C_XNODE_DOCUMENT_ORIGINE = "ORIGINE";
		/// <summary>Le noeud de départ du devis</summary>
		public const string C_XNODE_DOCUMENT_DOCDEVIS = "DEVIS";
		/// <summary>Le noeud de départ de la facture</summary>
		public const string C_XNODE_DOCUMENT_DOCFACTURE = "FACTURE";
		#endregion

		/// <summary>Le code unique du document</summary>
		public const string C_XNODE_DOCUMENT_DOC_CODE = "CODE";
		/// <summary>Le type du document</summary>
		public const string C_XNODE_DOCUMENT_DOC_TYPE = "TYPE";

		#region "Définition des sous-noeuds du client du document"
		/// <summary>Le client</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT = "CLIENT";
		/// <summary>Le code du client</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CODE = "CODE";
		/// <summary>Le nom du client</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_NOM = "NOM";
		/// <summary>Le prénom du client</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_PRENOM = "PRENOM";
		/// <summary>Téléphone 1</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_TEL1 = "TEL1";
		/// <summary>Téléphone 2</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_TEL2 = "TEL2";
		/// <summary>Email</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_EMAIL = "EMAIL";
		/// <summary>Adresse 1</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_ADRESSE1 = "ADRESSE1";
		/// <summary>Adresse 2</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_ADRESSE2 = "ADRESSE2";
		/// <summary>Code postal</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CODEPOSTAL = "CODEPOSTAL";
		/// <summary>La ville</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_VILLE = "VILLE";
		/// <summary>Le pays</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_PAYS = "PAYS";
		/// <summary>La note</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_NOTE = "NOTE";
		#endregion

		#region "Définition des sous-noeuds du contact du document"
		/// <summary>Le contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT = "CONTACT";
		/// <summary>Le code du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_CODE = "CODE";
		/// <summary>Le nom du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_NOM = "NOM";
		/// <summary>Le prénom du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_PRENOM = "PRENOM";
		/// <summary>Le type du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_TYPE = "TYPE";
		/// <summary>Téléphone 1 du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_TEL1 = "TEL1";
		/// <summary>Téléphone 2 du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_TEL2 = "TEL2";
		/// <summary>Email du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_EMAIL = "EMAIL";
		/// <summary>Adresse 1 du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_ADRESSE1 = "ADRESSE1";
		/// <summary>Adresse 2 du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_ADRESSE2 = "ADRESSE2";
		/// <summary>Code postal du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_CODEPOSTAL = "CODEPOSTAL";
		/// <summary>La ville du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_VILLE = "VILLE";
		/// <summary>Le pays du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_PAYS = "PAYS";
		/// <summary>La note du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_NOTE = "NOTE";
		/// <summary>Le code civilité du contact</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CONTACT_CIVILITE = "CIVILITE";
		/// <summary>Le code civilité du client</summary>
		public const string C_XNODE_DOCUMENT_DOC_CLIENT_CIVILITE = "CIVILITE";
		#endregion

		/// <summary>La date du document</summary>
		public const string C_XNODE_DOCUMENT_DOC_DATE = "DATE";
		/// <summary>La date de validité du document</summary>
		public const string C_XNODE_DOCUMENT_DOC_DATEVALIDITE = "DATEVALIDITE";
		/// <summary>Le sujet du document</summary>
		public const string C_XNODE_DOCUMENT_DOC_SUJET = "SUJET";
		/// <summary>Le nom du représentant</summary>
		public const string C_XNODE_DOCUMENT_DOC_REPRESENTANT = "REPRESENTANT";
		/// <summary>Le montant HT</summary>
		public const string C_XNODE_DOCUMENT_DOC_MONTANTHT = "MONTANTHT";
		/// <summary>Le montant HT apres remise</summary>
		public const string C_XNODE_DOCUMENT_DOC_MONTANTHTFIN = "MONTANTHTFIN";
		/// <summary>Le montant de la TVA</summary>
		public const string C_XNODE_DOCUMENT_DOC_MONTANTTVA = "MONTANTTVA";
		/// <summary>Le montant TTC</summary>
		public const string C_XNODE_DOCUMENT_DOC_MONTANTTTC = "MONTANTTTC";
		/// <summary>Les infos supplémentaires</summary>
		public const string C_XNODE_DOCUMENT_DOC_INFO = "INFO";
		/// <summary>La note</summary>
		public const string C_XNODE_DOCUMENT_DOC_NOTE = "NOTE";
		
		#region "Définition des sous-noeuds de ligne"
		/// <summary>La ligne du document</summary>
		public const string C_XNODE_DOCUMENT_DOC_LIGNE = "LIGNE";
		/// <summary>Le code de la ligne</summary>
		public const string C_XNODE_DOCUMENT_DOC_LIGNE_CODE = "CODE";
		/// <summary>Le libellé</summary>
		public const string C_XNODE_DOCUMENT_DOC_LIGNE_DESCRIPTION = "DESCRIPTION";
		/// <summary>L'unité</summary>
		public const string C_XNODE_DOCUMENT_DOC_LIGNE_UNITE = "UNITE";
		/// <summary>La quantité</summary>
		public const string C_XNODE_DOCUMENT_DOC_LIGNE_QUANTITE = "QUANTITE";
		/// <summary>Le prix unitaire</summary>
		public const string C_XNODE_DOCUMENT_DOC_LIGNE_PRIXHT = "PRIXHT";
		/// <summary>Le montant total</summary>
		public const string C_XNODE_DOCUMENT_DOC_LIGNE_MONTANTHT = "MONTANTHT";
		/// <summary>Le pourcentage de TVA de la ligne</summary>
		public const string C_XNODE_DOCUMENT_DOC_LIGNE_TVA = "TVA";
		/// <summary>Le pourcentage de remise de la ligne</summary>
		public const string C_XNODE_DOCUMENT_DOC_LIGNE_REMISE = "REMISE";
		#endregion
		#endregion

		#region "Définition des noeuds pour l'acquisition des articles"

		#region "Noeud Racine"

		/// <summary>The root node</summary>
		public const string C_XNODE_ITEMS = "ITEMS";

		#endregion

		#region "Noeud Item"

		/// <summary>The item node</summary>
		public const string C_XNODE_ITEMS_ITEM = "ITEM";
		/// <summary>The subnode company</summary>
		public const string C_XNODE_ITEMS_ITEM_PNCOMPANY = "PNCOMPANY";
		/// <summary>The item type</summary>
		public const string C_XNODE_ITEMS_ITEM_ITEMTYPE = "ITEMTYPE";
		/// <summary>The maker part number</summary>
		public const string C_XNODE_ITEMS_ITEM_PNMAKER = "PNMAKER";
		/// <summary>The brand of maker</summary>
		public const string C_XNODE_ITEMS_ITEM_BRAND = "BRAND";
		/// <summary>The item short description</summary>
		public const string C_XNODE_ITEMS_ITEM_DESCRIPTION = "DESCRIPTION";
		/// <summary>The item unit</summary>
		public const string C_XNODE_ITEMS_ITEM_UNIT = "UNIT";
		/// <summary>The item price</summary>
		public const string C_XNODE_ITEMS_ITEM_PRICE = "PRICE";
		/// <summary>The item family</summary>
		public const string C_XNODE_ITEMS_ITEM_FAMILY = "FAMILY";
		/// <summary>The item set</summary>
		public const string C_XNODE_ITEMS_ITEM_ITEMSET = "ITEMSET";		
		#endregion

		#endregion

		#region "Définition des noeuds pour l'acquisition des clients"
		#region "Noeud racine"
		/// <summary>The root node</summary>
		public const string C_XNODE_CUSTOMERS = "CUSTOMERS";	
		#endregion
		#region "Noeud Customer"
		/// <summary>The node customer</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER						= "CUSTOMER";
		/// <summary>The subnode idcustomertype</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_IDCUSTOMERTYPE		= "IDCUSTOMERTYPE";
		/// <summary>The subnode customeraccountid</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CUSTOMERACCOUNTID	= "CUSTOMERACCOUNTID";
		/// <summary>The subnode civility</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CIVILITY				= "CIVILITY";
		/// <summary>The subnode lastname</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_LASTNAME				= "LASTNAME";
		/// <summary>The subnode firstname</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_FIRSTNAME			= "FIRSTNAME";
		/// <summary>The subnode phonenumber1</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_PHONENUMBER1			= "PHONENUMBER1";
		/// <summary>The subnode phonenumber2</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_PHONENUMBER2			= "PHONENUMBER2";
		/// <summary>The subnode email</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_EMAIL				= "EMAIL";
		/// <summary>The subnode streetaddress1</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_STREETADDRESS1		= "STREETADDRESS1";
		/// <summary>The subnode streetaddress2</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_STREETADDRESS2		= "STREETADDRESS2";
		/// <summary>The subnode addrcomplement1</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_ADDRCOMPLEMENT1		= "ADDRCOMPLEMENT1";
		/// <summary>The subnode addrcomplement2</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_ADDRCOMPLEMENT2		= "ADDRCOMPLEMENT2";
		/// <summary>The subnode zipcode</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_ZIPCODE				= "ZIPCODE";
		/// <summary>The subnode city</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CITY					= "CITY";
		/// <summary>The subnode country</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_COUNTRY				= "COUNTRY";
		/// <summary>The subnode comment</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_COMMENT				= "COMMENT";
		/// <summary>The subnode billingconditions</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_BILLINGCONDITIONS	= "BILLINGCONDITIONS";
		/// <summary>The subnode additionnalinfos</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_ADDITIONNALINFOS		= "ADDITIONNALINFOS";
		#endregion


		#region "Noeud Contact"
		/// <summary>The node contact</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT						= "CONTACT";
		/// <summary>The subnode contactid</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_CONTACTID			= "CONTACTID";
		/// <summary>The subnode civility</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_CIVILITY				= "CIVILITY";
		/// <summary>The subnode lastname</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_LASTNAME				= "LASTNAME";
		/// <summary>The subnode firstname</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_FIRSTNAME			= "FIRSTNAME";
		/// <summary>The subnode type contact</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_TYPECONTACT			= "TYPECONTACT";
		/// <summary>The subnode phonenumber1</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_PHONENUMBER1			= "PHONENUMBER1";
		/// <summary>The subnode phonenumber2</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_PHONENUMBER2			= "PHONENUMBER2";
		/// <summary>The subnode email</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_EMAIL				= "EMAIL";
		/// <summary>The subnode streetaddress1</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_STREETADRESS1		= "STREETADRESS1";
		/// <summary>The subnode streetaddress2</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_STREETADRESS2		= "STREETADRESS2";
		/// <summary>The subnode addrcomplement1</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_ADDRCOMPLEMENT1		= "ADDRCOMPLEMENT1";
		/// <summary>The subnode addrcomplement2</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_ADDRCOMPLEMENT2		= "ADDRCOMPLEMENT2";
		/// <summary>The subnode zipcode</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_ZIPCODE				= "ZIPCODE";
		/// <summary>The subnode city</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_CITY					= "CITY";
		/// <summary>The subnode country</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_COUNTRY				= "COUNTRY";
		/// <summary>The subnode comment</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_CONTACT_COMMENT				= "COMMENT";
		#endregion


		#region "Noeud Device"
		/// <summary>The node device</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_DEVICE						= "DEVICE";
		/// <summary>The subnode deviceid</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_DEVICE_DEVICEID				= "DEVICEID";
		/// <summary>The subnode iddevicetype</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_DEVICE_IDDEVICETYPE			= "IDDEVICETYPE";
		/// <summary>The subnode brand</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_DEVICE_BRAND					= "BRAND";
		/// <summary>The subnode serialnumber</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_DEVICE_SERIALNUMBER			= "SERIALNUMBER";
		/// <summary>The subnode startdate</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_DEVICE_DATESTARTOFOPERATION	= "DATESTARTOFOPERATION";
		/// <summary>The subnode warantyduration</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_DEVICE_WARANTYDURATION		= "WARANTYDURATION";
		/// <summary>The subnode description</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_DEVICE_DESCRIPTION			= "DESCRIPTION";
		/// <summary>The subnode comment</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_DEVICE_COMMENT				= "COMMENT";
		/// <summary>The subnode additionalinfo</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_DEVICE_ADDITIONALINFOS		= "ADDITIONALINFOS";
		/// <summary>The subnode typeservicecontract</summary>
		public const string C_XNODE_CUSTOMERS_CUSTOMER_DEVICE_TYPESERVICECONTRACT	= "TYPESERVICECONTRACT";
		#endregion
		#endregion
	}

	#endregion
}
