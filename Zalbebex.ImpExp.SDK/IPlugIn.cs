using System;
using System.Windows.Forms;

namespace Zalbebex.ImpExp.SDK {
	#region "Déclaration des délégués du plugIn"
	/// <summary>
	/// Un délégué pour informer l'utilisateur que le plugIn s'exécute.
	/// </summary>
	public delegate void EventStartExecPlugIn(ref bool Cancel);
	/// <summary>
	/// Un délégué pour informer l'utilisateur que le plugIn est terminé.
	/// </summary>
	public delegate void EventEndExecPlugIn(bool Canceled);
	/// <summary>
	/// Un délégué pour recupérer les données d'un plugIn de sortie
	/// IMPORTANT: Ne pas detruire une fois le traitement terminé, pensez à le faire dans le plugIn.
	/// </summary>
	public delegate void EventDataProcess(ref string XmlDataTempFile);
	/// <summary>
	/// Un délégué pour transferer des éléments au plugIn
	/// </summary>
	public delegate void EventProperties(ref string Properties);
	#endregion

	/// <summary>
	/// Interface des plugIns
	/// </summary>
	public interface IPlugIn {
		#region "Boucle d'entrée"
		/// <summary>
		/// Evenement recupérant les données à traiter
		/// </summary>
		event EventDataProcess OnGetDataToProcess;
		/// <summary>
		/// Evenement sur recupérer en cas de traitement d'entrée
		/// </summary>
		event EventDataProcess OnSetDataToProcess;
		/// <summary>
		/// Evenement avant lancement de l'execution du plugIn
		/// </summary>
		event EventStartExecPlugIn OnBeforeStartExecute;
		/// <summary>
		/// Evenement fin de l'execution du plugIn
		/// </summary>
		event EventEndExecPlugIn OnAfterEndExecute;
		/// <summary>
		/// Evenement recupérant les propriétés modifiée dans le plugIn
		/// </summary>
		event EventProperties OnGetProperties;

		/// <summary>
		/// Retourne le nom du plugIn
		/// </summary>
		/// <returns>Retourne le nom du plugIn</returns>
		string Name {get;}
		/// <summary>
		/// Retourne le sous-groupe du plugIn dans le répertoire Plugins
		/// </summary>
		/// <returns>Retourne le nom du sous-répertoire</returns>
		string Group {get;}
		/// <summary>
		/// Description du plugIn
		/// </summary>
		/// <returns>Retourne la description du plugIn</returns>
		string Description {get;}
		/// <summary>
		/// Retourne le type du plugIn, soit clients, soit articles, soit éditions
		/// </summary>
		/// <returns>Retourne le type du plugIn</returns>
		PlugInType Type {get;}
		/// <summary>
		/// Retourne le mode du plugIn, soit Entrée, soit Sortie
		/// </summary>
		/// <returns>Retourne le mode du plugIn</returns>
		PlugInMode Mode {get;}
		#endregion

		#region "Boucle de sortie"
		/// <summary>
		/// Execution du plugIn avec recherche automatique d'un quelconque données
		/// </summary>
		/// <returns>Retourne vrai en cas d'execution réussie</returns>
		bool Execute();
		#endregion

		#region "Autres"
		/// <summary>
		/// Vérifie que le plugin peut s'exécuter avec vos paramètres en cours (NumProgiciel, Couleurs etc...)
		/// </summary>
		/// <returns>Retourne vrai si le plugIn est exécutable</returns>
		bool CanUsed();
		#endregion
	}
}
