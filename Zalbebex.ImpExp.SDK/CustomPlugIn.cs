using System;

namespace Zalbebex.ImpExp.SDK {
	#region "Classe de base des plugIns"
	/// <summary>
	/// Classe de base dont dérivent tous les plugIns
	/// </summary>
	public abstract class CustomPlugIn : IPlugIn, IErrorHandler {
		/// <summary>Le concentrateur qui a chargé le plugIn</summary>
		protected IConcentrator _Concent = null;
		/// <summary>La dernière exception levée par le plugIn</summary>
		protected Exception _LastException = null;
		/// <summary>La version de l'XML échangé avec le concentrateur</summary>
		protected int _XmlVersion = 0;

		public event EventDataProcess OnGetDataToProcess;
		public event EventDataProcess OnSetDataToProcess;
		public event EventStartExecPlugIn OnBeforeStartExecute;
		public event EventEndExecPlugIn OnAfterEndExecute;
		public event EventProperties OnGetProperties;

		#region "Constructeurs"
		public CustomPlugIn() { }
		public CustomPlugIn(int XmlVersion) { _XmlVersion = XmlVersion; }
		public CustomPlugIn(int XmlVersion, IConcentrator Concentrateur) : this(XmlVersion) { _Concent = Concentrateur; }
		#endregion

		#region "Propriétés"
		public abstract string Name { get; }
		public abstract string Group { get; }
		public abstract string Description { get; }
		public abstract PlugInType Type { get; }
		public abstract PlugInMode Mode { get; }
		#endregion

		#region "Exécution"
		/// <summary>
		/// Demande à l'hôte le fichier Xml à traiter
		/// </summary>
		/// <returns>Le chemin rempli par l'hôte, vide s'il n'a rien donné</returns>
		protected string GetXmlFileToProcess() {
			string sXmlFile = "";
			if (OnGetDataToProcess != null) OnGetDataToProcess(ref sXmlFile);
			return sXmlFile;
		}

		/// <summary>
		/// Transmet à l'hôte le fichier Xml produit par le plugIn
		/// </summary>
		protected void SetXmlFileToProcess(ref string sXmlFile) {
			if (OnSetDataToProcess != null) OnSetDataToProcess(ref sXmlFile);
		}

		/// <summary>
		/// Le traitement propre au plugIn
		/// </summary>
		protected abstract bool DoExecute();

		/// <summary>
		/// Exécute le plugIn, sauf si un abonné annule avant le lancement
		/// </summary>
		public bool Execute() {
			bool bCancel = false;
			bool bReturn = false;
			if (OnBeforeStartExecute != null) OnBeforeStartExecute(ref bCancel);
			if (!bCancel) bReturn = DoExecute();
			if (OnAfterEndExecute != null) OnAfterEndExecute(bCancel);
			return bReturn;
		}

		public virtual bool CanUsed() {
			return true;
		}
		#endregion

		#region "Erreurs"
		public Exception GetLastError() {
			return _LastException;
		}

		public string GetLastErrorMessage() {
			return (_LastException == null) ? "" : _LastException.Message;
		}
		#endregion
	}
	#endregion
}
