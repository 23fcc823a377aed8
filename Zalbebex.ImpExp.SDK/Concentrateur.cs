/*
 * Loads plug-ins from the DLLs of a folder, keeps those of one requested type that report
 * themselves usable, and lets the host list them by index and run one. Each kept plug-in is built
 * with the concentrator as an argument, and its two data events go through private relays to the
 * concentrator's own events, so a plug-in that asks for or returns the XML data file reaches
 * whatever host handler is subscribed. XmlVersion should be set before EnumPlugIn, because each
 * plug-in receives the version that is current when it is created.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Zalbebex.ImpExp.SDK;

namespace Zalbebex.ImpExp.Concent
{
    /// <summary>
    /// Concentrateur : charge les plugIns d'un dossier, les liste et les exécute pour le
    /// compte de l'hôte
    /// </summary>
    public class Concentrateur : IConcentrator
    {
        /// <summary>
        /// The indexes used by the pi* methods and by ExecutePlugIn point into this list, in the
        /// order set by PlugInComparer.
        /// </summary>
        private ArrayList _PlugIns = new ArrayList();
        private int _XmlVersion = 1;

        /// <summary>Evenement relayé quand un plugIn demande les données à traiter</summary>
        public event EventDataProcess OnGetDataToProcess;
        /// <summary>Evenement relayé quand un plugIn rend les données traitées</summary>
        public event EventDataProcess OnSetDataToProcess;

        /// <summary>
        /// Le handle de la fenêtre hôte, propriétaire des fenêtres des plugIns
        /// </summary>
        public int HandleParent = 0;

        public IntPtr Handle
        {
            get { return new IntPtr(HandleParent); }
        }

        public int XmlVersion
        {
            get { return _XmlVersion; }
            set { _XmlVersion = value; }
        }

        public bool EnumPlugIn(PlugInType PlugInType, string Folder)
        {
            // The list is emptied first, so every call drops the plug-ins already loaded, and a
            // missing folder leaves none.
            _PlugIns.Clear();
            if (!Directory.Exists(Folder)) return false;

            // Files that are not .NET assemblies, or whose types fail to load, are skipped without
            // stopping the scan.
            foreach (string sFile in Directory.GetFiles(Folder, "*.dll"))
            {
                Type[] lstTypes;
                try
                {
                    lstTypes = Assembly.LoadFrom(sFile).GetTypes();
                }
                catch (BadImageFormatException) { continue; }
                catch (ReflectionTypeLoadException) { continue; }

                foreach (Type tPlugIn in lstTypes)
                {
                    // Only concrete subclasses of CustomPlugIn are created, through a constructor
                    // that takes the XML version and an IConcentrator.
                    if (tPlugIn.IsAbstract || !tPlugIn.IsSubclassOf(typeof(CustomPlugIn))) continue;
                    CustomPlugIn oPlugIn;
                    // Un plugIn dont les types (interop Office absente) ne se chargent pas est ignoré
                    try
                    {
                        oPlugIn = (CustomPlugIn)Activator.CreateInstance(tPlugIn, _XmlVersion, this);
                    }
                    catch (TypeLoadException) { continue; }
                    // Plug-ins of another type, or whose CanUsed returns false, are created and
                    // then discarded with no handlers attached.
                    if (oPlugIn.Type == PlugInType && oPlugIn.CanUsed())
                    {
                        oPlugIn.OnGetDataToProcess += new EventDataProcess(GetDataToProcess);
                        oPlugIn.OnSetDataToProcess += new EventDataProcess(SetDataToProcess);
                        _PlugIns.Add(oPlugIn);
                    }
                }
            }
            _PlugIns.Sort(new PlugInComparer());
            return true;
        }

        public bool ExecutePlugIn(int IdPlugIn)
        {
            bool bReturn = false;
            // The index is checked outside the try, so an unknown index raises
            // concentrateurException to the caller instead of showing a message box.
            CustomPlugIn oPlugIn = GetPlugIn(IdPlugIn);
            try
            {
                bReturn = oPlugIn.Execute();
            }
            catch (Exception e)
            {
                // An exception from the plug-in is shown with the plug-in's name as caption, owned
                // by the window given by HandleParent, and the call returns false.
                MessageBox.Show(this, e.Message, oPlugIn.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return bReturn;
        }

        public int piCount
        {
            get { return _PlugIns.Count; }
        }

        public string piName(int index)
        {
            return GetPlugIn(index).Name;
        }

        public string piDescription(int index)
        {
            return GetPlugIn(index).Description;
        }

        public PlugInType piType(int index)
        {
            return GetPlugIn(index).Type;
        }

        public PlugInMode piMode(int index)
        {
            return GetPlugIn(index).Mode;
        }

        private CustomPlugIn GetPlugIn(int index)
        {
            if (index < 0 || index >= _PlugIns.Count)
                throw new concentrateurException("Le plugIn n°" + index + " n'existe pas !");
            return (CustomPlugIn)_PlugIns[index];
        }

        private void GetDataToProcess(ref string XmlDataTempFile)
        {
            // The path travels by reference, so a host handler can replace it and the plug-in sees
            // the new value.
            if (OnGetDataToProcess != null) OnGetDataToProcess(ref XmlDataTempFile);
        }

        private void SetDataToProcess(ref string XmlDataTempFile)
        {
            if (OnSetDataToProcess != null) OnSetDataToProcess(ref XmlDataTempFile);
        }
    }
}
