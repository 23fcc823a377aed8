using System;

namespace Zalbebex.ImpExp.SDK {
	#region "Interface de lecture d'un XML"
	/// <summary>
	/// Interface de lecture d'un Xml
	/// </summary>
	public interface ISaxReader {
		/// <summary>
		/// Fermer le reader
		/// </summary>
		void Close();
		/// <summary>
		/// Lire un boolean
		/// </summary>
		/// <returns>Retourne la valeur</returns>
		bool GetNodeValueAsBool();
		/// <summary>
		/// Lire une date
		/// </summary>
		/// <returns>Retourne la date en cours</returns>
		DateTime GetNodeValueAsDate();
		/// <summary>
		/// Lire un nombre
		/// </summary>
		/// <returns>Retourne le nombre en cours</returns>
		decimal GetNodeValueAsNumber();
		/// <summary>
		/// Lire un texte
		/// </summary>
		/// <returns>Retourne le texte en cours</returns>
		string GetNodeValueAsString();
		/// <summary>
		/// Est-on sur la balise fermante
		/// </summary>
		/// <returns>Retourne vrai si on est sur la balise fermante</returns>
		bool IsEndNode();
		/// <summary>
		/// Est-on sur la balise ouvrante
		/// </summary>
		/// <returns>Retourne vrai si on est sur la balise ouvrante</returns>
		bool IsStartNode();
		/// <summary>
		/// Est-on sur une valeure ?
		/// </summary>
		/// <returns>Retourne si vrai si est sur la valeur d'une balise</returns>
		bool IsValue();
		/// <summary>
		/// Charger un document XML à traiter
		/// </summary>
		/// <param name="sXmlFile">Le chemin contenant le document Xml à lire</param>
		/// <returns>Retourne faux en cas d'échec</returns>
		bool Load(string sXmlFile);
		/// <summary>
		/// Se positionner sur un node
		/// </summary>
		/// <param name="sNodeName">Le nom du node dans le document</param>
		/// <returns>Retourne vrai si le node vient d'être trouvé</returns>
		bool MoveToNode(string sNodeName);
		/// <summary>
		/// Lire le nom d'un node
		/// </summary>
		/// <returns>Le nom du node snas les préfixes</returns>
		string Name();
		/// <summary>
		/// Lit un node
		/// </summary>
		/// <returns>Retourne vrai si on arrive à lire le node sans toucher une balise de fin</returns>
		bool Read();
		/// <summary>
		/// Selectionner le node racine à lire
		/// </summary>
		/// <param name="sNodeName">Le nom du node</param>
		void SelectNodeRoot(string sNodeName);
	}
	#endregion

	#region "Interface de validation des XMLS"
	/// <summary>
	/// Interface de validation d'un Xml
	/// </summary>
	public interface ISaxValidator {
		/// <summary>
		/// La description de la derniere erreur
		/// </summary>
		string ErrMessValidation { get;}
		/// <summary>
		/// Valider l'Xml par rapport à son Xsd
		/// </summary>
		/// <param name="sXmlFile">Le nom du document Xml</param>
		/// <param name="sXsdFile">Le nom du document Xsd</param>
		/// <param name="sNameSpace">Le nom de l'espace de marquage</param>
		/// <returns>Retourne vrai si le fichier Xml est valide</returns>
		bool ValidateXmlFile(string sXmlFile, string sXsdFile, string sNameSpace);
	}
	#endregion
}
