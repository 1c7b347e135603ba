using Newtonsoft.Json.Linq;

using System.Xml.Serialization;


namespace IXRITRA.Funktionen.Destatis.VerbraucherpreisIndex
{
	/// <summary>
	/// CSV Klasse des Statitischen Bundesamt zum Verbraucherpreisindex
	/// </summary>
	public class VerbraucherpreisIndex
    {
        /// <summary>
        /// The raw bytes are kept so that GetCsv returns exactly what was loaded. GetCsv needs an
        /// instance created by Laden.
        /// </summary>
        private byte[] _b;

        public string GetCsv()
        {
            return System.Text.Encoding.UTF8.GetString(this._b, 0, this._b.Length);
        }

        public List<VerbraucherpreisItem> Items { get; set; } = new List<VerbraucherpreisItem>();

        /// <summary>
        /// Lädt die CSV Datei vom Statistischen Bundesamt ein
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static VerbraucherpreisIndex Laden(byte[] b)
        {
            VerbraucherpreisIndex Preisindexierung = new VerbraucherpreisIndex();
            Preisindexierung._b = b;

            using(System.IO.StringReader sr = new System.IO.StringReader(System.Text.Encoding.UTF8.GetString(b, 0, b.Length)))
            {
                for(int i = 1; i <= 8; i++)
                    sr.ReadLine();

                // Zeile nutzen
                string zeile = sr.ReadLine();
                // Reading stops at the first line containing "___". Such a line must follow the
                // data, otherwise ReadLine returns null and Contains throws.
                do
                {
                    string[] zeilenbestandteil = zeile.Split(';');

                    // Lines with fewer than three fields, or with a value that is not a number,
                    // are skipped. TryParse uses the current culture. Field 0 of a kept line must
                    // be an integer year.
                    if(zeilenbestandteil.Length > 2 && decimal.TryParse(zeilenbestandteil[2], out decimal zahl))
                        Preisindexierung.Items.Add(new VerbraucherpreisItem() { Jahr = int.Parse(zeilenbestandteil[0]), Monat = GetMonat(zeilenbestandteil[1]), Value = zahl });

                    zeile = sr.ReadLine();
                } while(!zeile.Contains("___"));
            }

            return Preisindexierung;
        }

        /// <summary>
        /// Wandelt einen String mit Monatsbezeichnung zur Monatszahl
        /// </summary>
        /// <param name="MonatBezeichnung"></param>
        /// <returns></returns>
        private static int GetMonat(string MonatBezeichnung)
        {
            // Unknown names give 0; such items never match GetValue, since DateTime months run 1
            // to 12.
            switch(MonatBezeichnung)
            {
                case "Januar":
                    return 1;
                case "Februar":
                    return 2;
                case "März":
                    return 3;
                case "April":
                    return 4;
                case "Mai":
                    return 5;
                case "Juni":
                    return 6;
                case "Juli":
                    return 7;
                case "August":
                    return 8;
                case "September":
                    return 9;
                case "Oktober":
                    return 10;
                case "November":
                    return 11;
                case "Dezember":
                    return 12;
                default:
                    return 0;
            }
        }



        /// <summary>
        /// Factor = October index of the latest year before the year of WSt / October 2001 index,
        /// rounded to 3 places. For example, 110.0 / 100.0 = 1.100.
        /// </summary>
        public decimal GetInstandhaltungsKostenAnpassungsfaktor(DateTime WSt )
        {
            // anpassungsfaktor für Instandhaltungskosten ist:
            // anpassungsfaktor = Preisindex für die Lebenshaltung Oktober des letzten Jahres vor dem WSt / Preisindex für die Lebenshaltung Oktober 2001

            var preisindex2018 = this.Items.Where(x => x.Jahr == 2001 && x.Monat == 10).Select(x => x.Value).FirstOrDefault();
            // Relies on Items being in ascending file order. If October 2001 is missing, the
            // divisor above is 0 and the division throws DivideByZeroException.
            var preisindexWertSt = this.Items.Where(x => x.Jahr < WSt.Year && x.Monat == 10).Select(x => x.Value).LastOrDefault();
            return Math.Round(1 / preisindex2018 * preisindexWertSt, 3);
        }


        /// <summary>
        /// Gibt die Preissteigerung seit einem Datum zurück. die Rückgabe 0,04 entsprecht 4% Preissteigerung. 
        /// Das Bezugsdatum ist der erste des Monats. z.b: 01.03.2014. Entsprecht der Preisteigerung von März 2014 
        /// zum Mai 2018.
        /// </summary>
        /// <param name="von">Das Startdatum entspricht dem WSt</param>
        /// <param name="bis">Das Endatum im Normalfall das heutige Datum</param>
        /// <returns></returns>
        public decimal GetPreissteigerung(DateTime von, DateTime bis)
        {
            // The start month must be loaded; otherwise it is 0 and the division throws.
            var preisindex1 = GetValue(von);
            var preisindex2 = GetValue(bis);

            // An end month that is not loaded falls back to the last item loaded. E.g. 105 / 100 -
            // 1 = 0.05, i.e. 5 %.
            if(preisindex2 == 0)
                preisindex2 = this.Items.Last().Value;

            return preisindex2 / preisindex1 -1;
        }

        /// <summary>
        /// Only year and month count; returns 0 when that month is not loaded.
        /// </summary>
        public decimal GetValue(DateTime Datum)
        {
            return this.Items.Where(x => x.Jahr == Datum.Year && x.Monat == Datum.Month).Select(x => x.Value).FirstOrDefault();
        }
    }

    public class VerbraucherpreisItem
    {
        public int Jahr { get; set; }
        public int Monat { get; set; }
        public decimal Value { get; set; }
    }
}
