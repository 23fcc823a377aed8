using System;
using System.Xml.XPath;
using System.Windows.Forms;

namespace Zalbebex.ImpExp.SDK {
	#region "Enum des types de plugins"
	/// <summary>
	/// Les types de flux possibles pour les plugIns
	/// </summary>
	public enum PlugInType { 
		/// <summary>Les clients, les fournisseurs et les sous-traitants</summary>
		Tiers,
		/// <summary>Les listes des référentiels (réglements etc...)</summary>
		Listes,
		/// <summary>Editions (entête/pied de page, ...)</summary>
		Edition,
		/// <summary>Les libellés, ouvrages, fournitures, main d'oeuvres</summary>
		Elements,
		/// <summary>Les devis</summary>
		Devis,
		/// <summary>Les factures</summary>
		Factures,
		/// <summary>Les commandes fournisseurs</summary>
		CdeFour
	};
	#endregion

	#region "Enum des types d'exécutions des plugIns"
	/// <summary>
	/// Les modes d'exécution du plugIn
	/// </summary>
	public enum PlugInMode { 
		/// <summary>Un plugIn d'entrée en ERP</summary>
		In,
		/// <summary>Un plugIn de sortie de l'ERP</summary>
		Out,
		/// <summary>Un plugIn qui influence plusieurs sorties</summary>
		OutListe
	};
	#endregion

	#region "Interface des concentrateurs"

	/// <summary>
	/// Interface d'interconnexion entre le centralisateur et les plugins
	/// </summary>
	public interface IConcentrator : IWin32Window {
		/// <summary>
		/// Méthode qui retourne le nom de la DLL du plug-in.
		/// </summary>
		/// <param name="index">L'index du plugin dans la collection</param>
		/// <returns>Retourne le nom de la DLL du plug-in</returns>
		string piName(int index);
		/// <summary>
		/// La description du plugin
		/// </summary>
		/// <param name="index">L'index du plugin dans la collection</param>
		/// <returns>Retourne la description longue du plugIn</returns>
		string piDescription(int index);
		/// <summary>
		/// Retourne le type du plug-in. La liste des résultats possible pour le type de plug-in se trouve dans l'énumération PlugInType
		/// </summary>
		/// <param name="index">L'index du plugin dans la collection</param>
		/// <returns>Retourne le type du plug-in. La liste des résultats possible pour le type de plug-in se trouve dans l'énumération PlugInType</returns>
		PlugInType piType(int index);
		/// <summary>
		/// Retourne le nombre de plug-ins
		/// </summary>
		int piCount { get; }
		/// <summary>
		/// Retourne le mode de fonctionnement d'un plugin
		/// INPUT, OUTPUT
		/// </summary>
		/// <param name="index">L'index du plugin dans la collection</param>
		/// <returns>Retourne le mode du plugIn: soit d'E/S soit de sortie</returns>
		PlugInMode piMode(int index);

		/// <summary>
		/// La version de l'XML pour le concentrateur
		/// </summary>
		int XmlVersion {get;set;}
		/// <summary>
		/// Charge les dlls de plugIns
		/// </summary>
		/// <param name="PlugInType">Le type de plugin à charger(Clients, articles, editions)</param>
		/// <param name="Folder">Le dossier ou sont les dlls de plugIns</param>
		/// <returns>Retourne faux en cas d'échec</returns>
		bool EnumPlugIn(PlugInType PlugInType, string Folder);
		/// <summary>
		/// Executer un plugIn par son id
		/// </summary>
		/// <param name="IdPlugIn">L'Id du plugin</param>
		/// <returns>Retourne vrai si l'excecution s'est déroulée correctement, sinon retourne faux</returns>
		bool ExecutePlugIn(int IdPlugIn);
	}
	#endregion
}
