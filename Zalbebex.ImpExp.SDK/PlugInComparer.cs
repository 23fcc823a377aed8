using System.Collections.Generic;
using System.Collections;

namespace Zalbebex.ImpExp.SDK
{
    public class PlugInComparer : IComparer
    {
		// comparateur permettant de trier d'une l'autre la liste des filtres
		public int Compare(object x, object y)
		{
			// y is compared before x, so plug-ins sort by name in descending order, ignoring case.
			// Any item that is not a CustomPlugIn throws InvalidCastException.
			return new CaseInsensitiveComparer().Compare(((CustomPlugIn)y).Name, ((CustomPlugIn)x).Name);
		}
    }
}
