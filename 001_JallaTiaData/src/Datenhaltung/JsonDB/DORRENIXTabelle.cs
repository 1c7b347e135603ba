namespace JallaTia.Data.Datenhaltung.JsonDB
{
    /// <summary>
    /// Basis für Tabellen, deren Einträge über einen Schlüssel geladen werden
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class DORRENIXTabelle<T>
    {
        /// <summary>
        /// Implementations load one entry by its key.
        /// </summary>
        public abstract T ausDatenLaden(string Schlüssel);
    }
}
