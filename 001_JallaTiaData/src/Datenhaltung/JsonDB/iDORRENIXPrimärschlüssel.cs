namespace JallaTia.Data.Datenhaltung.JsonDB
{
    /// <summary>
    /// Für die Datensätze die einen Primärschlüssel vergeben dürfen.
    /// </summary>
    public interface iDORRENIXPrimärschlüssel
    {
        /// <summary>
        /// Key under which a record is stored.
        /// </summary>
        string Primärschlüssel { get; }
    }

}
