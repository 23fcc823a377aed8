/*
 * Writes an XML file front to back through a UTF-8 XmlTextWriter held in _SaxWriter. StartDocument
 * must come first, because every other method throws while the field is null. An element is opened
 * with StartElement, given attributes with AddAttribute straight after, filled with a SetValueAs
 * method and closed with EndElement. EndDocument then finishes, flushes and closes the file and
 * clears the field.
 */
using System;
using System.Xml;
using System.Text;

namespace Zalbebex.ImpExp.SDK
{
    public class SaxWriter : ISaxWriter
    {
        XmlTextWriter _SaxWriter;

        public void StartDocument(string sFileName, bool Indent, bool Standalone)
        {
            // Creates the file, or overwrites an existing one.
            _SaxWriter = new XmlTextWriter(sFileName, Encoding.UTF8);
            if (Indent)
                _SaxWriter.Formatting = Formatting.Indented;
            else
                _SaxWriter.Formatting = Formatting.None;

            // Writes the XML declaration with standalone set to yes or no from the flag; it has to
            // be the first output, before any element.
            _SaxWriter.WriteStartDocument(Standalone);
        }

        public void EndDocument()
        {
            if (_SaxWriter != null)
            {
                try
                {
                    // WriteEndDocument closes any elements still open, so an EndElement call left
                    // out still produces closed tags.
                    _SaxWriter.WriteEndDocument();
                    FlushData();
                }
                finally
                {
                    // The file is closed even when WriteEndDocument throws, e.g. with no root
                    // element. Clearing the field makes later calls throw, until StartDocument
                    // opens a new file.
                    _SaxWriter.Close();
                    _SaxWriter = null;
                }
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }

        public void StartElement(string sName)
        {
            if (_SaxWriter != null)
            {
                _SaxWriter.WriteStartElement(sName);
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }

        public void StartElement(string sName , string sNameSpace)
        {
            if (_SaxWriter != null)
            {
                _SaxWriter.WriteStartElement(sName, sNameSpace);
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }

        public void EndElement()
        {
            if (_SaxWriter != null)
            {
                _SaxWriter.WriteEndElement();
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }

        public void WriteProcessingInstruction(string sEntete, string sValue)
        {
            if (_SaxWriter != null)
            {
                _SaxWriter.WriteProcessingInstruction(sEntete, sValue);
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }

        public void AddAttribute(string Name, string Value)
        {
            if (_SaxWriter != null)
            {
                // Attributes can only be written while the start tag is open, right after
                // StartElement and before any value or child; the value is escaped, so "a<b" is
                // written as "a&lt;b".
                _SaxWriter.WriteStartAttribute(Name);
                _SaxWriter.WriteString(Value);
                _SaxWriter.WriteEndAttribute();
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }

        public void SetValueAsText(string Value)
        {
            if (_SaxWriter != null)
            {
                _SaxWriter.WriteString(Value);
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }

        public void SetValueAsDate(string Date)
        {
            if (_SaxWriter != null)
            {
                // Convert.ToDateTime reads the string in the current culture's format; the result
                // is written in XML Schema dateTime form.
                _SaxWriter.WriteValue(Convert.ToDateTime(Date));
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }

        public void SetValueAsNum(float Value)
        {
            if (_SaxWriter != null)
            {
                // Written in XML Schema float form with a dot as the decimal separator in any
                // culture; a float holds about seven significant digits, so 123456789.12 does not
                // keep all its digits.
                _SaxWriter.WriteValue(Value);
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }

        public void SetValueAsBinary(string Value)
        {
            if (_SaxWriter != null)
            {
                // The string goes inside a CDATA section without escaping, and XmlTextWriter
                // rejects text that contains "]]>".
                _SaxWriter.WriteCData(Value);
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }

        public void SetValueAsBool(bool Value)
        {
            if (_SaxWriter != null)
            {
                _SaxWriter.WriteValue(Value);
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }

        public void FlushData()
        {
            if (_SaxWriter != null)
            {
                // Pushes buffered output to the file without closing it.
                _SaxWriter.Flush();
            }
            else
                throw new Exception("L'appel à StartDocument() n'a pas été réalisé :");
        }
    }
}
