using System;
using System.Text;
using GEOwert.VerbraucherpreisIndex;
using GEOwert;

namespace ValmeLix.ImmowertV2021
{
    /// <summary>
    /// Builds CSV lists of cost rates. Base amounts are scaled by the index factor for the given
    /// date.
    /// </summary>
    public class ImmowertV2021
    {
        /// <summary>
        /// Listet zur Betrachung die Werte des Instandhaltungskostenansatzes für die Verwaltungskosten als Csv auf.
        /// Erste Zeile Überschrift wird übersprungen
        /// </summary>
        public static string GetCsvVerwaltungsKosten(DateTime dt)
        {
            StringBuilder csv = new StringBuilder();
            // The index factor for dt scales every base amount below. Example: a factor of 1.2
            // turns 230 into 276, 275 into 330 and 30 into 36.
            var kostenAnpassung = GEOwert.VerbraucherpreisIndex.VerbraucherpreisIndex.Instanz.GetInstandhaltungsKostenAnpassungsfaktor(dt);

            // Header der CSV Datei
            csv.AppendLine("Erste Zeile der Überschrift wird übersrprungen");
            // Each row gets a new Guid, so row ids differ on every call. The fields are
            // id;1;1;text;amount. The amount is rounded to whole units, and the year in the text
            // comes from dt.
            csv.AppendLine($"{Guid.NewGuid().ToString()};{1};{1};jährlich je Wohnung bzw. je Wohngebäude bei Ein- und Zweifamilienhäusern (Stand {dt.Year});{(230M * kostenAnpassung).KaufmännischRunden(0)}");
            csv.AppendLine($"{Guid.NewGuid().ToString()};{1};{1};jährlich je Eigentumswohnung (Stand {dt.Year});{(275M * kostenAnpassung).KaufmännischRunden(0)}");
            csv.AppendLine($"{Guid.NewGuid().ToString()};{1};{1};jährlich je Garage oder ähnlichem Einstellplatz (Stand {dt.Year});{(30M * kostenAnpassung).KaufmännischRunden(0)}");     

            //Ausgabe
            return csv.ToString();
        }

        /// <summary>
        /// Listet zur Betrachung die Werte des Instandhaltungskostenansatzes für den Ansatz des Instandhaltungskosten je m²2 als Csv auf.
        /// Erste Zeile Überschrift wird übersrprungen
        /// </summary>
        public static string GetCsvInstandhaltungskostenJeWohnfläche(DateTime dt)
        {
            StringBuilder csv = new StringBuilder();
            var kostenAnpassung = GEOwert.VerbraucherpreisIndex.VerbraucherpreisIndex.Instanz.GetInstandhaltungsKostenAnpassungsfaktor(dt);

            // Header der CSV Datei
            csv.AppendLine("Erste Zeile der Überschrift wird übersrprungen");
            // Rounded to one decimal, unlike the rows of the other lists. Example: 9 * 1.2 = 10.8.
            csv.AppendLine($"{Guid.NewGuid().ToString()};{1};{1};jährlich je Quadratmeter Wohnfläche, wenn die Schönheitsreparaturen von den Mietern getragen werden (Stand {dt.Year});{(9M * kostenAnpassung).KaufmännischRunden(1)}");

            //Ausgabe
            return csv.ToString();
        }

        /// <summary>
        /// Listet zur Betrachung die Werte des Instandhaltungskostenansatzes für den Ansatz mit Pauschale je Nutzeinheit inklusive der Schönheitsreparaturkosten als Csv auf.
        /// Erste Zeile Überschrift wird übersrprungen
        /// </summary>
        public static string GetCsvInstandhaltungskostenPauschal(DateTime dt)
        {
            StringBuilder csv = new StringBuilder();
            var kostenAnpassung = GEOwert.VerbraucherpreisIndex.VerbraucherpreisIndex.Instanz.GetInstandhaltungsKostenAnpassungsfaktor(dt);

            // Header der CSV Datei
            csv.AppendLine("Erste Zeile der Überschrift wird übersrprungen");
            // Rounded to whole units. Example: 68 * 1.2 = 81.6, which gives 82.
            csv.AppendLine($"{Guid.NewGuid().ToString()};{1};{1};pauschal, jährlich je Garage oder ähnlichem Einstellplatz einschließlich der Kosten für Schönheitsreparaturen (Stand {dt.Year});{(68M * kostenAnpassung).KaufmännischRunden(0)}");

            //Ausgabe
            return csv.ToString();
        }
    }
}
