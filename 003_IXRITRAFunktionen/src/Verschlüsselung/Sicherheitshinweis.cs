/*
 * Holds one security finding as an immutable text, severity and weight, built either from a
 * Prüfalgorithmus or from the three values directly.
 */
namespace IXRITRA.Funktionen.Verschlüsselung;
public struct Sicherheitshinweis
{
    public Sicherheitshinweis(Prüfalgorithmus pa)
    {
        Hinweis = pa.Hinweis;
        Schweregrad = pa.Schweregrad;
        Gewichtung = pa.Gewichtung;
    }
    public Sicherheitshinweis(string Hinweis, eSchweregrad schweregrad, int Gewichtung)
    {
        this.Hinweis = Hinweis;
        Schweregrad = schweregrad;
        this.Gewichtung = Gewichtung;
    }

    public string Hinweis { get; }
    public eSchweregrad Schweregrad { get; }
    public int Gewichtung { get; }

    public enum eSchweregrad
    {
        /// <summary>
        /// Severity levels, from ignored through not evaluable to critical.
        /// </summary>
        Ignoriert, Auswertung_nicht_möglich, Hinweis, Kritisch
    }
}
