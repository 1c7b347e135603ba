/*
 * Describes a suggested set of comparative value factors and keeps every loaded suggestion in the
 * static lstListen. Add checks a file's path and name, deserializes it through Serialisierer.Laden
 * and appends the result. Speichern writes one instance back as XML. Both log failures instead of
 * throwing.
 */
using IXRITRA.Funktionen.MVVM;
using System.IO;
using System.Text.RegularExpressions;

namespace GEOwert.Vergleichswertfaktoren
{
    public class VergleichswertVorschlag : gsBindableBase
    {
        /// <summary>
        /// Shared by the whole process; Add appends without checking for duplicates, so adding the
        /// same path twice lists it twice.
        /// </summary>
        public static System.Collections.Generic.List<VergleichswertVorschlag> lstListen { get; } = new System.Collections.Generic.List<VergleichswertVorschlag>();

        public string Bezeichnung { get; set; }
        public decimal StandardWert { get; set; }
        public VergleichswertVorschlagItems VergleichswertVorschlagItems { get; set; }

        public VergleichswertVorschlag()
        {
            // Ensures that a new or deserialized instance has a non-null item container.
            this.VergleichswertVorschlagItems = new VergleichswertVorschlagItems();
        }

        public static bool Add(string Pfad)
        {
            var logger = Log.Standard.ForContext<VergleichswertVorschlag>();
            logger.Information("Lade Vergleichswert-Vorschlag Datei: {Pfad}", Pfad);
            if (System.IO.File.Exists(Pfad) == true)
            {
                logger.Information("Datei gefunden");
                var Match = Regex.Match(Path.GetFileNameWithoutExtension(Pfad), GEOwert.Konstanten.Konstanten.RegexPatternDateinameSWLZ);
                // The file name without extension must match the SWLZ pattern, with group typ
                // equal to VF and a non-blank group kreis. Other files are rejected before any
                // read.
                if (Match.Success == false || Match.Groups["typ"].Value != "VF" || string.IsNullOrWhiteSpace(Match.Groups["kreis"].Value) == true)
                {
                    logger.Error("keine gültige Vergleichswert-Vorschlag Datei: " + Pfad);
                    return false;
                }
                logger.Information("deserialisiere Datei");

                try
                {
                    using (var fsStream = new FileStream(Pfad, FileMode.Open, FileAccess.Read))
                    {
                        lstListen.Add(GEOwert.Serialisierer.Serialisierer.Laden<VergleichswertVorschlag>(fsStream));
                    }
                }
                catch (System.Exception ex)
                {
                    // A load error, including the incompatibility exception from the serializer
                    // handlers, is logged and the file is skipped.
                    logger.Error(ex, "Laden von Vergleichswert-Vorschlag Datei: " + Pfad);
                }


            }
            else
            {
                logger.Debug("Datei nicht gefunden");
            }
            return false;
        }

        public bool Speichern(string Ziel)
        {
            try
            {
                var data = GEOwert.Serialisierer.Serialisierer.getBytes(this);
                System.IO.File.WriteAllBytes(Ziel, data);
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Standard.ForContext<VergleichswertVorschlag>().Error(ex, "");
            }
            return false;
        }
    }
}
