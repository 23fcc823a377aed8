// Stand-in for the registration that installing Microsoft Word and Excel 2003 leaves: neither is on
// this machine, so this tool writes "Word.Application" and "Excel.Application" with their CurVer
// ("Word.Application.11", "Excel.Application.11") into Mono's registry, which is what the external
// editions "Microsoft Word" and "Microsoft Excel" check before offering themselves.
using Microsoft.Win32;

namespace Zalbebex.Stubs
{
    public static class RegisterOffice
    {
        public static void Main()
        {
            foreach (string sProgram in new[] { "Word", "Excel" })
            {
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(sProgram + ".Application\\CurVer"))
                    key.SetValue("", sProgram + ".Application.11");
            }
        }
    }
}
