namespace Zalbebex.ImpExp.SDK {
	#region "Interface d'écriture d'un XML"
	/// <summary>
	/// Interface d'écriture de fichier Xml style SAX
	/// </summary>
	public interface ISaxWriter {
		/// <summary>
		/// Ajouter un attribut à l'élément courant
		/// </summary>
		/// <param name="Name">Le nom de l'attribut</param>
		/// <param name="Value">Sa valeur</param>
		void AddAttribute(string Name, string Value);
		/// <summary>
		/// Fermer le document Xml
		/// </summary>
		void EndDocument();
		/// <summary>
		/// Sortir d'une ouverture d'élément
		/// </summary>
		void EndElement();
		/// <summary>
		/// Forcer l'écriture du contenu du document
		/// </summary>
		void FlushData();
		/// <summary>
		/// Ecrire une valeur en Binary64
		/// </summary>
		/// <param name="Value">La valeur</param>
		void SetValueAsBinary(string Value);
		/// <summary>
		/// Ecrire une valeur booleenne
		/// </summary>
		/// <param name="Value">La valeur</param>
		void SetValueAsBool(bool Value);
		/// <summary>
		/// Ecrire une date
		/// </summary>
		/// <param name="Date">La valeur</param>
		void SetValueAsDate(string Date);
		/// <summary>
		/// Ecrire un nombre
		/// </summary>
		/// <param name="Value">La valeur</param>
		void SetValueAsNum(float Value);
		/// <summary>
		/// Ecrire un texte
		/// </summary>
		/// <param name="Value">La valeur</param>
		void SetValueAsText(string Value);
		/// <summary>
		/// Démarrage de l'écriture du document
		/// </summary>
		/// <param name="sFileName">Le nom du document à écrire</param>
		void StartDocument(string sFileName, bool Indent, bool Standalone);
		/// <summary>
		/// Ouvrir un élément
		/// </summary>
		/// <param name="Name">Le nom de l'élément</param>
		/// <param name="sNameSpace">Son espace de marquage</param>
		void StartElement(string Name, string sNameSpace);
		/// <summary>
		/// Ouvrir un élément où l'espace de marquage est null
		/// </summary>
		/// <param name="Name">Le nom de l'élément</param>
		void StartElement(string Name);
	}
	#endregion
}
