using IXRITRA.Logging;
using GEOwert.Projekt;
using GEOwert.Projekt.Flurstuecke;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GEOwert.SachwertUndLiegenschaftszinssatzFaktoren
{
	/// <summary>
	/// Hier werden die verfügbaren Sachwertdateien über <see cref="Add"/> geladen und vorgehalten. Über die Methode <see cref="GetAktuelleDatei"/> wird der zur Preistabelle passende Jahrgang zurückgegeben.
	/// Die Sachwertfaktoren können dann aus einem Raster über <see cref="SachwertDatei.GetSachwertFaktor(string, decimal, DateTime)"/> aufgerufen werden. Die Raster werden hier über die Gebäudeart aufgelöst.
	/// </summary>
	public class Sachwertfaktorvorschlag
	{
		/// <summary>
		/// Shared across all callers; it has a public getter, so code outside this class can also
		/// read it.
		/// </summary>
		static public List<SachwertDatei> items { get; } = new();
		/// <summary>
		/// Die Datei wird geladen und nur übernommen, wenn sie gültig ist.
		/// </summary>
		public static void Add(string Pfad)
		{
			try
			{
				var niu = new SachwertDatei(Pfad);
				if (niu != null && niu.istGültig == true)
					items.Add(niu);
			}
			catch (System.Exception ex)
			{
				Log.Standard.Error(ex, "Sachwertfaktorvorschlag " + Pfad);
			}
		}

		/// <summary>
		/// Liefert die Datei, die zur Preistabelle am besten passt.
		/// </summary>
		public static SachwertDatei? GetAktuelleDatei()
		{
			// The log context is tagged with LiegenschaftszinsVorschlag, not this class.
			var l = Log.Standard.ForContext<LiegenschaftszinsVorschlag>();
			l.TraceStart(nameof(GetAktuelleDatei));
			var gemeinde = Datei.Instanz.Information.GetSuchbegriffKreis();
			var ort = Datei.Instanz.Information.GetSuchbegriffOrt();
			l.Debug("Suchbegriffe: Kreis {Kreis}, Stadt/Ort {ort}", gemeinde, ort);

			SachwertDatei? aktuelleDatei = null;
			if (string.IsNullOrWhiteSpace(ort) == false)
				aktuelleDatei = GetAktuelleDatei(ort);
			if (aktuelleDatei == null)
				aktuelleDatei = GetAktuelleDatei(gemeinde);
			l.Debug("SachwertDatei {@inhalt}", aktuelleDatei);
			return aktuelleDatei;


		}
		static SachwertDatei? GetAktuelleDatei(string Suchbegriff)
		{
			var stichtag = Datei.Instanz.Information.Wertermittlungsstichtag.Year;
			// Same year window as for the interest files: the following year, then the valuation
			// year, then the previous year.
			for (int i = stichtag + 1; i >= stichtag - 1; --i)
			{
				var erg = items.Where(x => x.jahrgang == i && x.Kreis == Suchbegriff).FirstOrDefault();
				if (erg != null) return erg;
			}
			return null;
		}

		/// <summary>
		/// Liefert die Kreisdateien, dabei wird nach der Kreis und der Stadt / Ort gefiltert.
		/// </summary>
		static public IEnumerable<SachwertDatei> GetAlleKreisDateien()
		{
			// A leading "Kreis" prefix is stripped so the name matches the district part of the
			// file names.
			var Suchbegriff = Datei.Instanz.Information.Kreis;
			if (Suchbegriff.StartsWith("Kreis"))
				Suchbegriff = Suchbegriff.Remove(0, 5).Trim();
			var l = items.Where(x => x.Kreis == Suchbegriff).OrderByDescending(x => x.jahrgang).ToList();
			var SuchbegriffOrt = Datei.Instanz.Information.GetSuchbegriffOrt();
			if (string.IsNullOrWhiteSpace(SuchbegriffOrt) == false)
			{
				var o = items.Where(x => x.Kreis == SuchbegriffOrt).OrderByDescending(x => x.jahrgang).ToList();
				// Files for the place go before the district files, each group newest year first.
				l.InsertRange(0, o);
			}
			return l;
		}
		/// <summary>
		/// Es wird nur überprüft, ob es für den Kreisschlüssel in den Dateien eine Datei gibt.
		/// </summary>
		public static bool IstVorhanden()
		{
			if (GetAktuelleDatei() != null)
				return true;
			return false;
		}
		/// <summary>
		/// Es wird nur überprüft, ob es für den Kreisschlüssel in den Dateien eine Datei gibt und eine Datei mit dem (ungerundeten) Faktor vorhanden ist..
		/// </summary>
		public static bool IstVorhanden(string Nutzung)
		{
			var r = GetAktuelleDatei();
			if (r == null)
				return false;
			if (r.IstSachwertFaktorVorhanden(Nutzung))
				return true;
			return false;
		}
		/// <summary>
		/// Der Faktor wird gerundet zurückgegeben.
		/// </summary>
		public static decimal GetSachwertFaktor(Bewertungsteilbereich BWT, decimal VorläufigerSachwert)
		{
			var r = GetAktuelleDatei();
			// With no matching file the neutral factor 1 is returned, so the value is left
			// unchanged.
			if (r == null)
				return 1m;
			return r.GetSachwertFaktor(BWT.Nutzung, VorläufigerSachwert, Projekt.Datei.Instanz.Information.Wertermittlungsstichtag);
		}
	}
}
