using System;
using System.Reflection;
using System.Windows.Forms;
using Zalbebex.ImpExp.Concent;
using Zalbebex.ImpExp.Test;

namespace Zalbebex.ImpExp.Tests
{
    /// <summary>
    /// The test program's window, shown, with its controls reached by name.
    /// </summary>
    internal sealed class Window : IDisposable
    {
        public readonly fmTest Form = new fmTest();

        public Window()
        {
            Form.Show();
            Application.DoEvents();
        }

        public T Get<T>(string sName) where T : Control
        {
            return (T)Form.Controls.Find(sName, true)[0];
        }

        public void Click(string sName)
        {
            Get<Button>(sName).PerformClick();
        }

        /// <summary>
        /// Chooses the plug-in type. Under the test host the window's own folder is the runner's,
        /// so the list is then filled, as the window does, from the tests' folder, which holds
        /// the plug-ins.
        /// </summary>
        public ListBox List(int iType)
        {
            Get<NumericUpDown>("nTypePlugIn").Value = iType;
            Concentrateur concent = (Concentrateur)typeof(fmTest).GetField("_Concent", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
            concent.EnumPlugIn((ImpExp.SDK.PlugInType)iType, AppDomain.CurrentDomain.BaseDirectory);
            ListBox lst = Get<ListBox>("lstPlugIn");
            lst.Items.Clear();
            for (int ind = 0; ind < concent.piCount; ind++) lst.Items.Add(concent.piName(ind));
            return lst;
        }

        /// <summary>
        /// Lists the plug-ins of a type, selects one by name, puts sFile in "Fichier à traiter" and
        /// runs it; the dialogs it opens get the given paths.
        /// </summary>
        public Dialogs Run(int iType, string sPlugIn, string sFile, params string[] paths)
        {
            ListBox lst = List(iType);
            lst.SelectedIndex = lst.Items.IndexOf(sPlugIn);
            Get<TextBox>("saiFile").Text = sFile;
            using (Dialogs dlg = new Dialogs(paths))
            {
                Click("btExecPlugIn");
                return dlg;
            }
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }
}
