/*
 * Holds one record as public mutable fields in three groups: header, address with a contact, and
 * bank details with IBAN settings. The Clear methods nest: Clear resets the header and calls
 * ClearAdresse and ClearRIB, and ClearAdresse calls ClearInterloc. This lets each group be reset
 * on its own or all at once. The constructor calls Clear, so every string field starts empty
 * rather than null. None of the Clear methods touches Send.
 */
using System;

namespace Zalbebex.ImpExp.PlugIn
{
    class TiersData
    {
        public bool Send;
        public string Code;
        public string Type;
        public string Civilite;
        public string Nom;
        public string ModeReg;
        public string SiteWeb;
        public string Note;

        public string AdrLib;
        public string Adr1;
        public string Adr2;
        public string AdrCP;
        public string AdrVille;
        public string AdrPays;
        public string IntCivilite;
        public string IntPrenom;
        public string IntNom;
        public string IntTel;
        public string IntFax;
        public string IntPort;
        public string IntEmail;

        public string Domiciliation;
        public string RIB1;
        public string RIB2;
        public string RIB3;
        public string RIB4;
        public string PaysRib;

        public bool GestionIBAN;
        public string PaysIBAN;
        public string CleIBAN;

        /// <summary>
        /// Resets only the contact fields and leaves the address lines as they are.
        /// </summary>
        public void ClearInterloc()
        {
            IntCivilite = "";
            IntPrenom = "";
            IntNom = "";
            IntTel = "";
            IntFax = "";
            IntPort = "";
            IntEmail = "";
        }

        /// <summary>
        /// Also clears the contact through ClearInterloc, so a new address never keeps the previous
        /// contact.
        /// </summary>
        public void ClearAdresse()
        {
            AdrLib = "";
            Adr1 = "";
            Adr2 = "";
            AdrCP = "";
            AdrVille = "";
            AdrPays = "";

            ClearInterloc();
        }

        /// <summary>
        /// Resets the bank details and also switches GestionIBAN off, so the IBAN strings and the
        /// flag always start out empty together.
        /// </summary>
        public void ClearRIB()
        {
            Domiciliation = "";
            RIB1 = "";
            RIB2 = "";
            RIB3 = "";
            RIB4 = "";
            PaysRib = "";

            GestionIBAN = false;
            PaysIBAN = "";
            CleIBAN = "";
        }

        public void Clear()
        {
            Code = "";
            Type = "";
            Civilite = "";
            Nom = "";
            ModeReg = "";
            SiteWeb = "";
            Note = "";

            ClearAdresse();
            ClearRIB();
        }

        public TiersData()
        {
            Clear();
        }
    }
}
