/*
 * Reads a semicolon-separated factor table and computes a rounded factor for a usage and a value.
 * The constructor checks the file name against a pattern that gives the type, Kreis and Jahrgang.
 * Each row after the header then becomes either a value/factor pair or a dated formula.
 * GetSachwertFaktor keeps only the items whose building types match the usage. It either evaluates
 * the formula valid on the reference date or interpolates between the two value rows around the
 * given value, and it falls back to 1 whenever data is missing.
 */
using IXRITRA.Logging;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using static GEOwert.Konstanten.Konstanten;

namespace GEOwert.SachwertUndLiegenschaftszinssatzFaktoren
{
	public class SachwertDatei
	{
		/// <summary>
		/// Set to true only after the whole file is read. It stays false for a missing file or a
		/// rejected name.
		/// </summary>
		public bool istGültig { get; set; }
		public int jahrgang { get; set; }
		public string Kreis { get; set; }
		public override string ToString()
		{
			return Kreis + " " + jahrgang.ToString();
		}
		bool IstKleve()
		{
			return Kreis == "Kleve";
		}
		public string PfadZurDatei { get; }
		public void Öffnen()
		{
			Process.Start(new ProcessStartInfo(PfadZurDatei) { UseShellExecute = true });
		}
		public System.Collections.Generic.List<SachwertItem> items { get; set; } = new(); 
		public SachwertDatei()
		{
		}

		public bool IstSachwertFaktorVorhanden(string Nutzung)
		{
			var erg = items.Where(x => x.IstRaster(Nutzung)).ToList();
			if (erg.Any() == false)
				return false;
			return true;
		}
		public decimal GetSachwertFaktor(string Nutzung, decimal Wert, System.DateTime Wertermittlungsstichtag)
		{
			// Rounding is applied to every result, including the fallback of 1.
			return GEOwert.AusgabeRundungProzentExtension.RundungSachwertfaktor(_getSachwertFaktorUngerundet(Nutzung, Wert, Wertermittlungsstichtag));
		}
		private decimal _getSachwertFaktorUngerundet(string Nutzung, decimal Wert, System.DateTime Wertermittlungsstichtag)
		{
			var l = Log.Standard.ForContext<LiegenschaftszinsVorschlag>();
			l.TraceStart("_getSachwertFaktorUngerundet");
			if (IstSachwertFaktorVorhanden(Nutzung) == false)
			{
				return 1m;
			}
			// Rows keep their file order, and the search below depends on that order.
			var lstVorwahlen = items.Where(x => x.IstRaster(Nutzung)).ToList();
			SachwertItem? itm1;
			SachwertItem itm2;
			// The first matching item alone decides whether the formula path is taken.
			if (lstVorwahlen[0].istFormel == true)
			{
				System.Func<System.DateTime, SachwertItem?> GetFaktor = delegate (System.DateTime wert)
				{
					// Takes the latest entry dated on or before the date. With entries for 1 Jan
					// and 1 Jul 2022, a date of 15 Aug 2022 gives the 1 Jul entry.
					return lstVorwahlen.Where(x => x.GültigAb.Date <= wert.Date).OrderBy(x => x.GültigAb).LastOrDefault();
				};
				var karte = GetFaktor(Wertermittlungsstichtag.Date);
				if (karte == null)
				{
					// Retries with the same month and day in the first entry's year, so 10 May
					// 2024 becomes 10 May 2022.
					var wertNeu = new System.DateTime(lstVorwahlen[0].GültigAb.Year, Wertermittlungsstichtag.Month, Wertermittlungsstichtag.Day);
					l.Information("Eintrag {@0} mit Suchdatum {1} nicht gefunden. Suche erneut mit angepassten Datum {2}", this, Wertermittlungsstichtag.ToShortDateString(), wertNeu.ToShortDateString());
					karte = GetFaktor(wertNeu);
					if (karte == null)
					{
						l.Warning("kein Eintrag gefunden.");
						return 1m;
					}
				}
				try
				{
					var s = karte.Formel;


					// With a blank formula this block returns nothing, and control continues to
					// the interpolation below.
					if (string.IsNullOrWhiteSpace(s) == false)
					{
						// The value is written with two decimals and a dot, so 250000 becomes
						// "250000.00".
						s = s.Replace("%vsw%", Wert.ToString("0.00", System.Globalization.CultureInfo.CreateSpecificCulture("en-EN")));
						org.mariuszgromada.math.mxparser.Expression e = new org.mariuszgromada.math.mxparser.Expression(s);
						// calculate() returns a double. An exception from parsing, evaluating or
						// this cast is caught below and gives 1.
						return (decimal)e.calculate();
					}
				}
				catch (System.Exception ex)
				{
					l.Error(ex, "");
					return 1m;
				}
			}

			// Finds the last row with Sachwert at or below Wert. A value below all rows gives null
			// and then 1.
			itm1 = lstVorwahlen.Where(x => Wert >= x.Sachwert)
				.LastOrDefault();
			if (itm1 == null)
				return 1m;
			// Finds the first row above itm1, so a value above all rows gives 1.
			itm2 = lstVorwahlen.Where(x => itm1.Sachwert < x.Sachwert)
				.FirstOrDefault();
			if (itm2 == null)
				return 1m;
			// For Kleve both support points are shifted up by 10000, while Wert stays unshifted.
			if (IstKleve() == true)
				return KlassenUndFunktionen.Math.Interpolation(itm1.Sachwert + 10000, itm1.Sachwertfaktor, itm2.Sachwert + 10000, itm2.Sachwertfaktor, Wert);
			return KlassenUndFunktionen.Math.Interpolation(itm1.Sachwert, itm1.Sachwertfaktor, itm2.Sachwert, itm2.Sachwertfaktor, Wert);

		}
		public SachwertDatei(string Pfad)
		{
			PfadZurDatei = Pfad;
			//Wenn die Datei nicht vorhanden ist wird ein leeres Objekt zurück gegeben.
			if (System.IO.File.Exists(Pfad) == false)
			{
				// A missing file leaves an empty object with no items.
				return;
			}
			var m = Regex.Match(System.IO.Path.GetFileNameWithoutExtension(Pfad), RegexPatternDateinameSWLZ);
			if (m.Success == false || m.Groups["typ"].Value != "SF" || string.IsNullOrWhiteSpace(m.Groups["kreis"].Value))
			{
				Log.Standard.Error("keine gültige SachwertDatei Datei: " + Pfad);
				istGültig = false;
				return;
			}
			Kreis = m.Groups["kreis"].Value;
			// A non-numeric jahrgang group throws here instead of marking the file invalid.
			jahrgang = int.Parse(m.Groups["jahrgang"].Value);
			if (jahrgang == 0)
			{
				Log.Standard.Error("keine gültige SachwertDatei Datei: " + Pfad);
				istGültig = false;
				return;
			}
			// Entries are dated in the year before the Jahrgang, so Jahrgang 2024 gives dates in
			// 2023.
			int jahrgangWert = jahrgang - 1;
			System.Collections.Generic.List<string> gebäudeArten = new System.Collections.Generic.List<string>();
			foreach (var line in IXRITRA.Funktionen.GsFile.ReadAllLines(Pfad, System.Text.Encoding.UTF8).Skip(1))
			{
				var data = line.Split(';');
				if (string.IsNullOrWhiteSpace(data[0]) == false)
				{
					// Column 0 lists building types separated by commas. A blank column 0 keeps
					// the previous row's list.
					gebäudeArten = data[0].Split(',').ToList();
				}
				// A row is kept only if both column 1 and column 2 parse as numbers.
				if (decimal.TryParse(data[1], out decimal Wert) == true)
				{
					if (decimal.TryParse(data[2], out decimal sachwertfaktor) == true)
						items.Add(new SachwertItem(gebäudeArten, Wert, sachwertfaktor, new System.DateTime(jahrgangWert, 1, 1)));
				}
				else if (data[1].Trim().ToLower() == "formel")
				{
					var datum = new System.DateTime(jahrgangWert, 1, 1);
					// The quarter is read only when the row has exactly four columns. Unknown tags
					// keep 1 January.
					if (data.Length == 4)
					{
						switch (data[3])
						{
							case "Q1":
								datum = new System.DateTime(jahrgangWert, 1, 1);
								break;
							case "Q2":
								datum = new System.DateTime(jahrgangWert, 4, 1);
								break;
							case "Q3":
								datum = new System.DateTime(jahrgangWert, 7, 1);
								break;
							case "Q4":
								datum = new System.DateTime(jahrgangWert, 10, 1);
								break;
						}
					}
					// Lowercasing lets "%VSW%" in the file match the placeholder that is replaced
					// later.
					items.Add(new SachwertItem(gebäudeArten, data[2].Trim().ToLower(), datum));
				}
			}

			istGültig = true;
		}
	}
	public class SachwertItem
	{
		public SachwertItem()
		{
		}

		public SachwertItem(System.Collections.Generic.IEnumerable<string> Gebäudearten, decimal Sachwert, decimal Sachwertfaktor, System.DateTime GültigAb)
		{
			Raster = Gebäudearten;
			this.Sachwert = Sachwert;
			this.Sachwertfaktor = Sachwertfaktor;
		}
		public SachwertItem(System.Collections.Generic.IEnumerable<string> Gebäudearten, string Formel, System.DateTime GültigAb)
		{
			Raster = Gebäudearten;
			istFormel = true;
			this.Formel = Formel;
			this.GültigAb = GültigAb;
		}
		public override string ToString()
		{
			return string.Join(", ", Raster) + ";" + Sachwert.ToString("N2");
		}
		public string Formel { get; set; } = string.Empty;
		public bool istFormel { get; set; }
		public System.DateTime GültigAb { get; set; }
		public System.Collections.Generic.IEnumerable<string> Raster { get; set; }
		public decimal Sachwert { get; set; }
		public decimal Sachwertfaktor { get; set; }
		/// <summary>
		/// Gibt an, ob eine der Gebäudearten des Eintrags zur Gebäudebebauung passt oder ein Platzhalter (*) ist.
		/// </summary>
		public bool IstRaster(string Gebäudebebauung)
		{
			foreach (var er in Raster)
			{
				// Matches the usage exactly, by its part before the first dot, or by "*". For
				// example, the usage "1.01" matches "1".
				if (er.Trim() == Gebäudebebauung || er.Trim() == Gebäudebebauung.Split('.').First() || er.Trim() == "*")
					return true;
			}
			return false;
		}
	}


}
