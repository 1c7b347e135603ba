/*
 * Reports development-environment facts. IsDebug is true while a debugger is attached, and
 * IsSebastian is true when the lower-cased machine name contains a fixed substring.
 */
using System;
using System.Diagnostics;

namespace IXRITRA
{
    public static class IxritraEntwicklungsumgebung
    {

        public static bool IsDebug
        {
            get
            {
                return Debugger.IsAttached;
            }
        }

        public static bool IsSebastian
        {
            get
            {
                if (Environment.MachineName.ToLower().Contains("mustermann"))
                    return true;
                return false;
            }
        }
    }
}
