/*
 * Turns one split row of text into an entry with a name, an optional rate, three optional further
 * rates and an optional formula, and matches that entry against a grid name.
 */
using System;
using static GEOwert.Konstanten.Konstanten;

namespace GEOwert.SachwertUndLiegenschaftszinssatzFaktoren
{
	public class LzDateiItem
	{
		public LzDateiItem(string[] Data)
		{
			Bezeichnung = Data[0];
			// A blank cell leaves the rate null rather than zero; the same holds for the three
			// further rates.
			if (String.IsNullOrWhiteSpace(Data[1]) == false)
				Zins = decimal.Parse(Data[1]);
			if (Data.Length > 2)
			{
				if (String.IsNullOrWhiteSpace(Data[2]) == false)
					ZinsRNDLang = decimal.Parse(Data[2]);
				if (String.IsNullOrWhiteSpace(Data[3]) == false)
					ZinsRNDMittel = decimal.Parse(Data[3]);
				if (String.IsNullOrWhiteSpace(Data[4]) == false)
					ZinsRNDKurz = decimal.Parse(Data[4]);
			}
			if (Data.Length > 5 && String.IsNullOrWhiteSpace(Data[5]) == false)
			{
				Formel = Data[5].Trim();
				// Commas become dots, so "0,5*x" is stored as "0.5*x".
				if (Formel.Contains(','))
					Formel = Formel.Replace(',', '.');
			}
		}
		public override string ToString()
		{
			return Bezeichnung;
		}


		public string Bezeichnung { get; }
		public decimal? Zins { get; }
		public decimal? ZinsRNDLang { get; }
		public decimal? ZinsRNDMittel { get; }
		public decimal? ZinsRNDKurz { get; }
		public string? Formel { get; }
		/// <summary>
		/// Gibt an, ob die Bezeichnung dem Raster entspricht oder ein Platzhalter (*) ist.
		/// </summary>
		public bool IstRaster(string Raster)
		{
			// An entry named "*" matches every grid.
			if (Bezeichnung == Raster || Bezeichnung == "*")
				return true;
			return false;
		}
	}

}
