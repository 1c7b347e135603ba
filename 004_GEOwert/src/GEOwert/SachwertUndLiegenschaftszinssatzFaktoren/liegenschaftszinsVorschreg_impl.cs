using IXRITRA.Logging;
using GEOwert.Projekt;
using GEOwert.Projekt.Flurstuecke;
using System.Linq;

namespace GEOwert.SachwertUndLiegenschaftszinssatzFaktoren
{
	/// <summary>
	/// Hier werden die verfügbaren Liegenschaftszinsdateien über <see cref="Add"/> geladen und vorgehalten. Über die Methode <see cref="GetAktuelleLiegenschaftsZinsDatei"/> wird der zur Preistabelle passende Jahrgang zurückgegeben.
	/// Die Zinssätze können dann aus einem Raster über <see cref="LzDatei.GetLiegenschaftszins(Bewertungsteilbereich)"/> aufgerufen werden. Die Raster werden hier über die Nutzungsart und Gemeinde aufgelöst.
	/// </summary>
	public class LiegenschaftszinsVorschlag
	{
		/// <summary>
		/// Shared by all callers and only ever appended to; adding the same path twice keeps both
		/// entries, and lookups return the first match.
		/// </summary>
		static System.Collections.Generic.List<LzDatei> items = new System.Collections.Generic.List<LzDatei>();
		/// <summary>
		/// Die Datei wird geladen und nur übernommen, wenn sie gültig ist.
		/// </summary>
		public static void Add(string Pfad)
		{
			try
			{
				var niu = new LzDatei(Pfad);
				if (niu != null && niu.istGültig == true)
					items.Add(niu);
			}
			catch (System.Exception ex)
			{
				// A file that fails to load is only logged, so one broken file never stops the
				// others from being added.
				Log.Standard.Error(ex, "LiegenschaftszinsVorschlag " + Pfad);
			}
		}

		/// <summary>
		/// Liefert die Datei, die zur Preistabelle am besten passt.
		/// </summary>
		public static LzDatei GetAktuelleLiegenschaftsZinsDatei()
		{
			var l = Log.Standard.ForContext<LiegenschaftszinsVorschlag>();
			l.TraceStart(nameof(GetAktuelleLiegenschaftsZinsDatei));
			var gemeinde = Datei.Instanz.Information.GetSuchbegriffKreis();
			var ort = Datei.Instanz.Information.GetSuchbegriffOrt();
			l.Debug("Suchbegriffe: Kreis {Kreis}, Stadt/Ort {ort}", gemeinde, ort);

			// The place search term is tried first; the district is used only when the place is
			// empty or has no matching file.
			LzDatei? aktuelleLiegenschaftsZinsDatei = null;
			if (string.IsNullOrWhiteSpace(ort) == false)
				aktuelleLiegenschaftsZinsDatei = GetAktuelleLiegenschaftsZinsDatei(ort);
			if (aktuelleLiegenschaftsZinsDatei == null)
				aktuelleLiegenschaftsZinsDatei = GetAktuelleLiegenschaftsZinsDatei(gemeinde);
			l.Debug("LzDatei {@inhalt}", aktuelleLiegenschaftsZinsDatei);
			return aktuelleLiegenschaftsZinsDatei;

		}
		static LzDatei? GetAktuelleLiegenschaftsZinsDatei(string Suchbegriff)
		{
			var stichtag = Datei.Instanz.Information.Wertermittlungsstichtag.Year;
			// Year order is stichtag+1, then stichtag, then stichtag-1. For a 2023 valuation date
			// that is 2024, 2023, 2022, so a newer table wins over an older one.
			for (int i = stichtag + 1; i >= stichtag - 1; --i)
			{
				// Matching is an exact, case-sensitive string comparison of Kreis against the
				// search term.
				var erg = items.Where(x => x.Jahrgang == i && x.Kreis == Suchbegriff).FirstOrDefault();
				if (erg != null) return erg;
			}

			return null;
		}

		/// <summary>
		/// Liefert die Kreisdateien, dabei wird nach dem Ort und dem Kreis gefiltert.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<LzDatei> GetAlleKreisDateien()
		{

			var SuchbegriffKreis = Datei.Instanz.Information.GetSuchbegriffKreis();
			var SuchbegriffOrt = GEOwert.Projekt.Datei.Instanz.Information.GetSuchbegriffOrt();
			// Files for district and place come first sorted by name, then newest year first
			// within each name.
			return items.Where(x => x.Kreis == SuchbegriffKreis || x.Kreis == SuchbegriffOrt).OrderBy(x => x.Kreis).ThenByDescending(x => x.Jahrgang).ToList();
		}
		/// <summary>
		/// Es wird nur überprüft, ob es für den Ort oder Kreis eine passende Datei gibt.
		/// </summary>
		public static bool IstVorhanden()
		{
			if (GetAktuelleLiegenschaftsZinsDatei() != null)
				return true;
			return false;
		}
		/// <summary>
		/// Es wird nur überprüft, ob es für den Ort oder Kreis eine passende Datei mit der (ungerundeten) Nutzung gibt.
		/// </summary>
		public static bool IstVorhanden(string Nutzung)
		{
			var r = GetAktuelleLiegenschaftsZinsDatei();
			if (r == null)
				return false;
			if (r.IstVorhanden(Nutzung))
				return true;
			return false;
		}
		/// <summary>
		/// Returns null when no file matches, so callers must tell "no file" apart from an empty
		/// result list.
		/// </summary>
		public static System.Collections.Generic.List<LzRückgabe>? GetLiegenschaftszins(Bewertungsteilbereich BWT)
		{
			var r = GetAktuelleLiegenschaftsZinsDatei();
			if (r == null)
				return null;
			return r.GetLiegenschaftszins(BWT);
		}
	}
	public class LzRückgabe
	{
		public string Bezeichnung { get; set; }

		public decimal _zins;
		/// <summary>
		/// Every assigned value is rounded at once, so Zins never holds an unrounded figure; _zins
		/// is public and bypasses this rounding.
		/// </summary>
		public decimal Zins { get => _zins; set => _zins = GEOwert.AusgabeRundungProzentExtension.RundungLiegenschaftszins(value); }
	}
}
