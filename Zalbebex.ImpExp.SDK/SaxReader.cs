/*
 * Wraps an XmlReader in a forward-only, pull-style reader that walks an XML file one node at a
 * time. Load opens a file and stores the reader in _SaxReader, which every other method shares.
 * Until Load succeeds, or the XmlReader constructor is used, that field is null and the other
 * methods throw. Callers loop on Read, test the node kind with IsStartNode, IsEndNode or IsValue,
 * and then read the current node's name, attributes or typed value. GetSubTree returns a new
 * SaxReader limited to the current element, so nested blocks can be handled recursively with the
 * same methods.
 */
using System;
using System.Xml;
using System.IO;

namespace Zalbebex.ImpExp.SDK
{
    public class SaxReader : ISaxReader
    {
        //xml reader courant
        protected XmlReader _SaxReader;

        /// <summary>
        /// charge un fichier XML dans le lecteur SAX du composant
        /// </summary>
        /// <param name="sXmlFile">Fichier à charger</param>
        /// <returns>
        /// TRUE    : le fichier a été correctement chargé
        /// FALSE   : le fichier n'a pas été chargé
        /// </returns>
        public virtual bool Load (string sXmlFile)
        {
            // A missing file takes the exception branch, so the method either returns true or
            // throws.
            bool bReturn = false;

            if (File.Exists(sXmlFile))
            {
                // Closing the previous reader first lets one SaxReader load several files in turn
                // without leaving the earlier file open.
                if (_SaxReader != null)
                {
                    _SaxReader.Close();
                    _SaxReader = null;
                }
                XmlReaderSettings XmlSettings = new XmlReaderSettings();
                // With comments, insignificant whitespace and processing instructions skipped,
                // "<a><!-- x -->5</a>" yields just three nodes: element a, text "5", then the end
                // of a.
                XmlSettings.IgnoreComments = true;
                XmlSettings.IgnoreWhitespace = true;
                XmlSettings.IgnoreProcessingInstructions = true;

                // The new reader starts before the first node, so Read, SelectNodeRoot or
                // MoveToNode must be called before any node can be queried.
                _SaxReader = XmlReader.Create(sXmlFile, XmlSettings);

                bReturn = true;
            }
            else
                throw new System.Exception("Le fichier XML n'a pas été trouvé !");

            return bReturn;
        }
        
        /// <summary>
        /// Ferme le fichier courant
        /// </summary>
        public virtual void Close()
        {
            // The field is left set after closing, so later calls act on the closed reader instead
            // of throwing the not-loaded exception.
            if (_SaxReader != null)
            {
                _SaxReader.Close();
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

        }

        /// <summary>
        /// Lit le fichier XML de façon séquentielle
        /// Charge le n-ième noeud du fichier XML
        /// </summary>
        /// <returns>
        /// TRUE    : noeud chargé
        /// FALSE   : plus de noeud
        /// </returns>
        public virtual bool Read()
        {
            bool bReturn = false;

            if (_SaxReader != null)
            {
                // Each true result moves the current node forward by one, and all the query
                // methods describe that node; false means the end of the file was reached.
                bReturn = _SaxReader.Read();
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return bReturn;
        }

        /// <summary>
        /// Renvoie le nom du noeud courant
        /// </summary>
        /// <returns>Nom du scoeud courant</returns>
        public virtual string Name()
        {
            string sReturn = "";

            if (_SaxReader != null)
            {
                // This is the qualified name, so "<ns:item>" gives "ns:item"; text nodes have an
                // empty name.
                sReturn = _SaxReader.Name;
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return sReturn;
        }

        /// <summary>
        /// Indique si le noeud courant est le début d'un noeud
        /// </summary>
        /// <returns>
        /// TRUE correspond à <maBalise>
        /// FALSE dans les autres cas
        /// </returns>
        public virtual bool IsStartNode()
        {
            bool bReturn = false;

            if (_SaxReader != null)
            {
                // An empty element "<a/>" also counts as a start here, so a caller that also tests
                // IsEndNode sees it open and close on the same node.
                bReturn = (_SaxReader.NodeType == XmlNodeType.Element);
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return bReturn;
        }



        /// <summary>
        /// Indique si le noeud courant est la fin d'un noeud
        /// </summary>
        /// <returns>
        /// TRUE correspond à </maBalise>, balise vide <maBalise/>
        /// FALSE dans les autres cas
        /// </returns>
        public virtual bool IsEndNode()
        {
            bool bReturn = false;

            if (_SaxReader != null)
            {
                // "<a></a>" produces two nodes, Element then EndElement, while "<a/>" produces a
                // single Element with IsEmptyElement set and no EndElement; the second test makes
                // both forms report a close.
                bReturn = (_SaxReader.NodeType == XmlNodeType.EndElement);
                bReturn |= (_SaxReader.NodeType == XmlNodeType.Element && _SaxReader.IsEmptyElement);
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return bReturn;
        }

        /// <summary>
        /// Indique si le noeud courant est une balise vide
        /// </summary>
        /// <returns>
        /// TRUE    : balise vide <Mabalise />
        /// FALSE   : dans les autres cas
        /// </returns>
        public virtual bool IsEmptyElement()
        {
            bool bReturn = false;

            if (_SaxReader != null)
            {
                bReturn = (_SaxReader.NodeType == XmlNodeType.Element && _SaxReader.IsEmptyElement );
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return bReturn;
        }

        /// <summary>
        /// True for nodes that carry a value, such as text, CDATA or attribute nodes; an element
        /// node has no value, and its text is the next node after Read.
        /// </summary>
        public virtual bool IsValue()
        {
            bool bReturn = false;

            if (_SaxReader != null)
            {
                bReturn = _SaxReader.HasValue;
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return bReturn;
        }

        /// <summary>
        /// Returns "" instead of throwing when the node has no value, so a call made while still on
        /// the element's start tag gives "" rather than the element's text.
        /// </summary>
        public virtual string GetNodeValueAsString()
        {
            string sReturn = "";

            if (_SaxReader != null)
            {
                if (IsValue())
                {
                    sReturn = _SaxReader.Value;
                }
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return sReturn;
        }

        public virtual bool GetNodeValueAsBool()
        {
            bool bReturn = false;
            if (_SaxReader != null)
            {
                if (IsValue())
                {
                    // Accepts the XML Schema forms "true", "false", "1" and "0", and throws on any
                    // other text.
                    bReturn = _SaxReader.ReadContentAsBoolean();
                }
                else
                {
                    throw new System.Exception("Le noeud ne correspond pas à une valeur !");
                }
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return bReturn;
        }

        public virtual decimal GetNodeValueAsNumber()
        {
            decimal sReturn = 0;

            if (_SaxReader != null)
            {
                if (IsValue())
                {
                    // The text is read as xs:decimal, so every digit is kept: "123456789.12"
                    // gives 123456789.12. Like the other ReadContentAs calls, this moves the
                    // reader past the text.
                    sReturn = _SaxReader.ReadContentAsDecimal();
                }
                else
                {
                    throw new System.Exception("Le noeud ne correspond pas à une valeur !");
                }
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return sReturn; 
        }

        public virtual DateTime GetNodeValueAsDate()
        {
            DateTime sReturn;
            
            if (_SaxReader != null)
            {
                if (IsValue())
                {
                    // The text must be in the XML Schema dateTime form, not the current culture's
                    // date format.
                    sReturn = _SaxReader.ReadContentAsDateTime();
                }
                else
                {
                    throw new System.Exception("Le noeud ne correspond pas à une valeur !");
                }
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return sReturn; 
        }

        public virtual void SelectNodeRoot(string sNodeName)
        {
            if (_SaxReader != null)
            {
                // A null name throws from Trim before this check is reached; a blank name such as
                // "  " takes the exception branch.
                if (sNodeName.Trim().Length > 0)
                {
                    // ReadStartElement checks that the next content node is an element with this
                    // name and throws XmlException if it is not; it then steps past the start tag,
                    // leaving the reader on the root's first child.
                    _SaxReader.ReadStartElement(sNodeName);
                }
                else
                {
                    throw new System.Exception("Le nom de la balise ROOT n'a pas été précisé !");
                }
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargée par la méthode Load !");
        }
    
        public virtual bool MoveToNode(string sNodeName)
        {
            bool bReturn = false;

            if (_SaxReader != null)
            {
                if (sNodeName.Trim().Length > 0)
                {
                    // The search runs forward in document order, not only among children; if no
                    // later element has this name, the result is false and the reader is left at
                    // the end of the file.
                    bReturn = _SaxReader.ReadToFollowing(sNodeName);
                }
                else
                {
                    throw new System.Exception("Le nom de la balise ROOT n'a pas été précisé !");
                }
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargée par la méthode Load !");

            return bReturn;
        }

        public virtual SaxReader GetSubTree()
        {
            // ReadSubtree needs the reader on an element; the new reader covers only that element
            // and its descendants, and once it is finished the outer reader sits on that element's
            // end tag.
            SaxReader SubTree = new SaxReader(_SaxReader.ReadSubtree());
            return SubTree;
        }

        public virtual int AttributeCount()
        {
            int iReturn = 0;

            if (_SaxReader != null)
            {
                iReturn = _SaxReader.AttributeCount;
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return iReturn;
        }


        public virtual string GetAttribute (string sAttName , string sNamespace)
        {
            string sReturn = "";

            if (_SaxReader != null)
            {
                // A node without any attributes throws here, while a node that has attributes but
                // not the one requested returns null from XmlReader.GetAttribute.
                if (_SaxReader.HasAttributes)
                {
                    // sAttName is the local name and sNamespace the namespace URI, not a prefix.
                    sReturn = _SaxReader.GetAttribute(sAttName, sNamespace);
                }
                else
                {
                    throw new System.Exception("Le noeud ne possède pas d'attributs !");
                }
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return sReturn;
        }

        public virtual string GetAttribute(string sAttName)
        {
            string sReturn = "";

            if (_SaxReader != null)
            {
                if (_SaxReader.HasAttributes)
                {
                    sReturn = _SaxReader.GetAttribute(sAttName);
                }
                else
                {
                    throw new System.Exception("Le noeud ne possède pas d'attributs !");
                }
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return sReturn;
        }
    
        public virtual string GetAttribute(int index)
        {
            string sReturn = "";

            if (_SaxReader != null)
            {
                if (_SaxReader.HasAttributes)
                {
                    // Valid indexes run from 0 to AttributeCount - 1, so with two attributes 0 and
                    // 1 work and 2 throws.
                    if (index < _SaxReader.AttributeCount && index >= 0)
                    {
                        sReturn = _SaxReader.GetAttribute(index);
                    }
                    else
                    {
                        throw new System.Exception("L'index de l'attribut est invalide!");
                    }
                }
                else
                {
                    throw new System.Exception("Le noeud ne possède pas d'attributs !");
                }
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return sReturn;
        }

        public virtual bool HasAttributes()
        {
            bool bReturn = false;

            if (_SaxReader != null)
            {
                bReturn = _SaxReader.HasAttributes;
            }
            else
                throw new System.Exception("Aucun fichier n'a été chargé par la méthode Load !");

            return bReturn;
        }

        /// <summary>
        /// Constructeur permettant la récursivité
        /// </summary>
        /// <param name="AReader">XmlReader</param>
        public SaxReader(XmlReader AReader)
        {
            // Wraps a reader already positioned inside a document, as GetSubTree does, so no file
            // check is made and Load is not needed.
            _SaxReader = AReader;
        }
    
        /// <summary>
        /// Constructeur standard PUBLIC !
        /// </summary>
        public SaxReader()
        {
        }
    }
}
