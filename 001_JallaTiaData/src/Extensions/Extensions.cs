using System;

namespace JallaTia.Data.Extensions
{
    /// <summary>
    /// Allgemeine Erweiterungsmethoden
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Führt die Aktion mit dem Objekt aus und gibt das Objekt zurück, so dass Aufrufe verkettet werden können.
        /// </summary>
        public static T Do<T>(this T obj, Action<T> a)
        {
            a(obj);
            return obj;
        }
    }
}
