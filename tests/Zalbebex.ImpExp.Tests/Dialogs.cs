using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zalbebex.ImpExp.Tests
{
    /// <summary>
    /// Drives the modal windows opened on this thread while it lives: a file or input dialog gets
    /// the next queued path and is confirmed (cancelled when none is left), a message box is
    /// recorded and closed.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        public readonly List<Form> Shown = new List<Form>();
        private readonly Queue<string> _Paths;
        private readonly Timer _Timer = new Timer();

        public Dialogs(params string[] paths)
        {
            _Paths = new Queue<string>(paths);
            _Timer.Interval = 50;
            _Timer.Tick += delegate { Drive(); };
            _Timer.Start();
        }

        private void Drive()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || !f.Visible || Shown.Contains(f)) continue;
                Shown.Add(f);
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null) { Messages.Add((string)text.GetValue(f)); f.Close(); continue; }
                Control input = FindInput(f);
                if (_Paths.Count > 0 && input != null && f.AcceptButton != null)
                {
                    input.Text = _Paths.Dequeue();
                    ((Button)f.AcceptButton).PerformClick();
                }
                else if (f.CancelButton != null) ((Button)f.CancelButton).PerformClick();
                else f.Close();
            }
        }

        private static Control FindInput(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is TextBox || (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)) return c;
            }
            return null;
        }

        public void Dispose()
        {
            _Timer.Stop();
            _Timer.Dispose();
        }

        /// <summary>A fresh folder for one test's files.</summary>
        public static string NewFolder()
        {
            string sDir = Path.Combine(Path.GetTempPath(), "zbx-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            return sDir;
        }

        /// <summary>A data file shipped with the tests.</summary>
        public static string Data(string sName)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(Dialogs).Assembly.Location), "Data", sName);
        }
    }
}
