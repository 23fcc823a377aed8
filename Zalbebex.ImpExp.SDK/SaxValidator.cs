using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace Zalbebex.ImpExp.SDK
{
    /// <summary>
    /// Validates a whole XML file against one XSD file. ErrMessValidation holds the message of the
    /// last problem reported.
    /// </summary>
    public class SaxValidator : ISaxValidator
    {

        private XmlReader _xmlReader;

        private bool _bError = false;
        private string _ErrMessValidation = "";

        public bool ValidateXmlFile(string sXmlFile , string sXsdFile , string sNameSpace )
        {
            //vide les anciennes variables
            ClearReader();

            if (File.Exists(sXmlFile))
            {
                //OK on a le fichier XML a valider
                //on verifie le fichier XSD
                if (File.Exists(sXsdFile))
                {
                    //on prépare le XmlReader
                    XmlReaderSettings VSchemaSettings = new XmlReaderSettings();
                    VSchemaSettings.IgnoreComments = true;
                    VSchemaSettings.IgnoreWhitespace = true;
                    VSchemaSettings.IgnoreProcessingInstructions = true;
                    // An unreadable or invalid XSD throws here, before the XML file is opened.
                    VSchemaSettings.Schemas.Add(sNameSpace, sXsdFile);
                    VSchemaSettings.ValidationType = ValidationType.Schema;
                    VSchemaSettings.ValidationFlags |= XmlSchemaValidationFlags.AllowXmlAttributes;
                    VSchemaSettings.ValidationFlags |= XmlSchemaValidationFlags.ProcessIdentityConstraints;
                    // Warnings also reach the callback and set the error flag, so a warning alone
                    // makes the file fail.
                    VSchemaSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                    // With a handler attached, schema errors are reported here instead of being
                    // thrown. XML that is not well-formed still throws XmlException.
                    VSchemaSettings.ValidationEventHandler += new ValidationEventHandler(XsdValidationCallBack);
                    //on créé le lecteur XML avec le Schema XSD
                    _xmlReader = XmlReader.Create(sXmlFile, VSchemaSettings);

                    // Reading stops after the node on which the first problem is reported. Several
                    // messages raised on that node overwrite each other.
                    try
                    {
                        do
                        {
                        } while (_xmlReader.Read() && !_bError);
                    }
                    finally
                    {
                        // The reader is closed even when Read throws on XML that is not well-formed.
                        _xmlReader.Close();
                    }

                }
                else
                {
                    throw new System.Exception("Le fichier XSD spécifié est introuvable !");
                }
            }
            else
            {
                throw new System.Exception("Le fichier XML spécifié est introuvable !");
            }

            //on renvoie la valeur final
            return !(_bError);
        }

        //réinitialise le reader XML !
        private void ClearReader()
        {
            if (_xmlReader != null)
            {
                _xmlReader.Close();
                _xmlReader = null;
            }
            _bError = false;
            _ErrMessValidation = "";
        }

        //fonction de callback
        private void XsdValidationCallBack(object sender, ValidationEventArgs args)
        {
            //récupère le message d'erreur
            _bError = true;
            _ErrMessValidation = args.Message;
        }


        public string ErrMessValidation
        {
            get { return _ErrMessValidation; }
        }
    }
}
