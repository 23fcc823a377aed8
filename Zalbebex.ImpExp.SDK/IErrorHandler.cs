using System;

namespace Zalbebex.ImpExp.SDK {
	#region "Interface d'accès aux erreurs"

	/// <summary>
	/// Interface des classes de gestion d'erreur
	/// </summary>
	public interface IErrorHandler {
		/// <summary>
		/// Recupère le dernier objet exception
		/// </summary>
		/// <returns>Retourne l'objet exception</returns>
		System.Exception GetLastError();
		/// <summary>
		/// Recupère le dernier message d'erreur
		/// </summary>
		/// <returns>Retourne le message d'erreur</returns>
		string GetLastErrorMessage();
	}
	#endregion
}
