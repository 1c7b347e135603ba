/*
 * Opens Windows Explorer with the given path selected, passing it quoted after the /select switch.
 */
using System.Diagnostics;

namespace IXRITRA.Funktionen
{
    public class WindowsExplorer
    {
        public static void DateiSystemEintragSelektieren(string Ziel)
        {
            Process.Start("explorer.exe", @"/select, """ + Ziel + @"""");
        }
    }
}
