namespace GEOwert.Projekt.Vergleichswert
{
    /// <summary>
    /// How the comparison values are combined: added up or averaged.
    /// </summary>
    public enum eBerechnungsverfahrenVergleichswert
    {
        Summe,
        Mittelwert
    }
}
