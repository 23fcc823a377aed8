// Stand-in for Microsoft Outlook, which does not exist on this machine: only the members that the
// Outlook plug-ins (Zalbebex.ImpExp.PlugIn.Outlook2003 and .Outlook) call. The default contacts
// folder is kept in an XML file, ZALBEBEX_OUTLOOK_CONTACTS, or outlook-contacts.xml in the temp
// folder, read when the namespace opens and written again each time a contact is saved:
//   <CONTACTS>
//     <CONTACT EntryID="1" Categories="CLIENT" CompanyName="..." LastName="..." ...>
//       <USERPROPERTY Name="CODETIERS">C001</USERPROPERTY>
//     </CONTACT>
//     <DISTLIST EntryID="2" />
//   </CONTACTS>
// A CONTACT's attributes are ContactItem's text properties, by name; Categories is null when the
// contact has none, as in Outlook. No explorer window is ever open, so ActiveExplorer() is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders { olFolderContacts = 10 }
    public enum OlItemType { olContactItem = 2 }
    public enum OlUserPropertyType { olText = 1 }
    public enum OlInspectorClose { olSave = 0, olDiscard = 1 }

    public interface Application
    {
        NameSpace GetNamespace(string Type);
        object CreateItem(OlItemType ItemType);
        Explorer ActiveExplorer();
        void Quit();
    }

    public class ApplicationClass : Application
    {
        private MAPIFolder _Contacts;

        /// <summary>
        /// Type is ignored, and every call creates a new folder that reloads the contacts file,
        /// losing items that were never saved; in Outlook, every call reaches the same store.
        /// </summary>
        public NameSpace GetNamespace(string Type)
        {
            _Contacts = new MAPIFolder();
            return new NameSpace(_Contacts);
        }

        /// <summary>
        /// ItemType is ignored, and the contact is tied to the folder of the last GetNamespace
        /// call, so saving it throws if no such call was made; Outlook needs no namespace first.
        /// </summary>
        public object CreateItem(OlItemType ItemType)
        {
            return new ContactItem(_Contacts);
        }

        public Explorer ActiveExplorer()
        {
            return null;
        }

        /// <summary>
        /// Does nothing here, unlike Outlook, which closes the application.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Explorer
    {
    }

    public class NameSpace
    {
        private readonly MAPIFolder _Contacts;
        internal NameSpace(MAPIFolder contacts) { _Contacts = contacts; }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            return _Contacts;
        }
    }

    public class MAPIFolder
    {
        private readonly string _File;
        internal readonly List<object> All = new List<object>();

        internal MAPIFolder()
        {
            _File = Environment.GetEnvironmentVariable("ZALBEBEX_OUTLOOK_CONTACTS");
            if (string.IsNullOrEmpty(_File)) _File = Path.Combine(Path.GetTempPath(), "outlook-contacts.xml");
            if (!File.Exists(_File)) return;
            foreach (XElement e in XDocument.Load(_File).Root.Elements())
            {
                // A distribution list keeps none of its content here, so the next Save writes it
                // back as an empty DISTLIST.
                if (e.Name == "DISTLIST") { All.Add(new DistListItem()); continue; }
                ContactItem c = new ContactItem(this);
                foreach (XAttribute a in e.Attributes()) ContactItem.Field(a.Name.LocalName).SetValue(c, a.Value);
                foreach (XElement p in e.Elements("USERPROPERTY")) c.UserProperties.Add((string)p.Attribute("Name"), OlUserPropertyType.olText, true, 1).Value = p.Value;
                All.Add(c);
            }
        }

        public Items Items { get { return new Items(All); } }

        internal void Save(ContactItem contact)
        {
            if (contact.EntryID == "")
            {
                contact.EntryID = (All.OfType<ContactItem>().Select(c => Convert.ToInt32(c.EntryID)).DefaultIfEmpty(0).Max() + 1).ToString();
                All.Add(contact);
            }
            new XElement("CONTACTS", All.Select(o => o is ContactItem ? ((ContactItem)o).ToXml() : new XElement("DISTLIST"))).Save(_File);
        }
    }

    public class Items
    {
        private readonly List<object> _Items;
        internal Items(IEnumerable<object> items) { _Items = items.ToList(); }

        public int Count { get { return _Items.Count; } }

        public object this[object Index] { get { return _Items[Convert.ToInt32(Index) - 1]; } }

        /// <summary>The first contact matching the filter, or null.</summary>
        public object Find(string Filter)
        {
            return Restrict(Filter)._Items.FirstOrDefault();
        }

        /// <summary>
        /// The contacts matching every condition [FIELD] = "value" of the filter (quotes inside a
        /// value doubled); FIELD is a contact property, case ignored, or else a user property.
        /// </summary>
        public Items Restrict(string Filter)
        {
            // Only equality conditions of this form are read, and all must hold; Outlook filters
            // also allow other comparisons and OR.
            MatchCollection conditions = Regex.Matches(Filter, "\\[([^\\]]+)\\]\\s*=\\s*\"((?:[^\"]|\"\")*)\"");
            return new Items(_Items.OfType<ContactItem>().Where(c => conditions.Cast<Match>().All(m =>
                string.Equals(c.Get(m.Groups[1].Value), m.Groups[2].Value.Replace("\"\"", "\""), StringComparison.OrdinalIgnoreCase))));
        }
    }

    public class DistListItem
    {
    }

    public class ContactItem
    {
        private readonly MAPIFolder _Folder;
        internal ContactItem(MAPIFolder folder) { _Folder = folder; }

        public string EntryID { get; internal set; } = "";
        public string Categories { get; set; }
        public string CompanyName { get; set; } = "";
        public string Title { get; set; } = "";
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string WebPage { get; set; } = "";
        public string BusinessAddressStreet { get; set; } = "";
        public string BusinessAddressPostalCode { get; set; } = "";
        public string BusinessAddressCity { get; set; } = "";
        public string BusinessAddressCountry { get; set; } = "";
        public string BusinessTelephoneNumber { get; set; } = "";
        public string BusinessFaxNumber { get; set; } = "";
        public string MobileTelephoneNumber { get; set; } = "";
        public string Email1Address { get; set; } = "";
        public UserProperties UserProperties { get; } = new UserProperties();

        public void Close(OlInspectorClose SaveMode)
        {
            if (SaveMode == OlInspectorClose.olSave) _Folder.Save(this);
        }

        internal static PropertyInfo Field(string sName)
        {
            return typeof(ContactItem).GetProperty(sName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        internal string Get(string sField)
        {
            PropertyInfo p = Field(sField);
            object value = p != null && p.PropertyType == typeof(string) ? p.GetValue(this) : (UserProperties[sField] == null ? null : UserProperties[sField].Value);
            return value == null ? "" : value.ToString();
        }

        internal XElement ToXml()
        {
            return new XElement("CONTACT",
                typeof(ContactItem).GetProperties().Where(p => p.PropertyType == typeof(string)).Select(p => new XAttribute(p.Name, p.GetValue(this) ?? "")),
                UserProperties.All.Select(u => new XElement("USERPROPERTY", new XAttribute("Name", u.Name), u.Value == null ? "" : u.Value.ToString())));
        }
    }

    public class UserProperties
    {
        internal readonly List<UserProperty> All = new List<UserProperty>();

        /// <summary>
        /// Type, AddToFolderFields and DisplayFormat are ignored here, so a property accepts a
        /// value of any type.
        /// </summary>
        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields, object DisplayFormat)
        {
            UserProperty p = this[Name];
            if (p == null) All.Add(p = new UserProperty(Name));
            return p;
        }

        public UserProperty this[string Name]
        {
            get { return All.FirstOrDefault(u => string.Equals(u.Name, Name, StringComparison.OrdinalIgnoreCase)); }
        }
    }

    public class UserProperty
    {
        internal UserProperty(string sName) { Name = sName; }
        public string Name { get; private set; }
        public object Value { get; set; }
    }
}
