/*
 * Keeps free-form settings in a LiteDB collection, one item per eSchalter key, with each value
 * stored as text. Datenladen has to run before any other member, since every read and write goes
 * through the collection it assigns. The typed properties wrap GetWert and SetWert with a default
 * for each key, which is returned when no item exists or the text cannot be converted. AsByte
 * exports all items as a JSON-serialized key-value map.
 */
using IXRITRA.Funktionen.Extensions;
using IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb;
using JallaTia.Data.Datenhaltung.JsonDB;
using LiteDB;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;


namespace JallaTia.Data.Datenhaltung.DORRENIX_Freieparameter
{
    [Serializable()]
    public class DORRENIX_Freieparameter
    {
        ILogger logger = IXRITRA.Logging.SerilogExtension.Logger.ForContext<DORRENIX_Freieparameter>();
        
        /// <summary>
        /// Null until Datenladen has been called.
        /// </summary>
        private ILiteCollection<DORRENIX_FreieparameterItem> _tblItems;

        public void Datenladen(GsLiteDatabase liteDatabase) => this._tblItems = liteDatabase.GetCollection<DORRENIX_FreieparameterItem>() as ILiteCollection<DORRENIX_FreieparameterItem>;

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so the export relies on one item per Schalter.
        /// SetWert keeps that by updating the found item instead of adding a second one.
        /// </summary>
        public byte[] AsByte()
        {
            // Alle vorhandenen Freieparameter abarbeiten
            var ergebnis = new Dictionary<Datenhaltung.DORRENIX_Freieparameter.eSchalter, object>();
            foreach (var item in this._tblItems.FindAll())
            {
                 ergebnis.Add(item.Schalter, item.Value);
            }

            // Als JSON speichern
            var data = JsonDatenSpeicherung.AsByte(ergebnis);
            return data;
        }



        /// <summary>
        /// Looks up the first stored item for the key and converts its text to T; DefaultWert is
        /// returned when no item exists.
        /// </summary>
        public T GetWert<T>(eSchalter Schalter, T DefaultWert)
        {
            var res = _tblItems.Query().Where(x => x.Schalter == Schalter).FirstOrDefault();
            if (res == null)
                return DefaultWert;

            return res.GetWert(DefaultWert);
          
        }

        /// <summary>
        /// Reuses the existing item for the key when found, otherwise creates one. Upsert then
        /// updates or inserts it.
        /// </summary>
        public void SetWert<t>(eSchalter Schalter, t Wert)
        {
            var res = _tblItems.Query().Where(x => x.Schalter == Schalter).FirstOrDefault();

            if (res == null)
                res = new DORRENIX_FreieparameterItem();

            res.Schalter = Schalter;
            // Every value is stored as its ToString text, so a bool is kept as "True"/"False" and
            // read back through Convert.ChangeType; a null Wert is stored as null.
            res.Value = Wert?.ToString();
            _tblItems.Upsert(res);
        }



        /// <summary>
        /// Der zuletzt vom Anwender gewählte Zeitkonto (Stammdaten Anwender)
        /// </summary>
        public int ZuletztGewählterZeitkontoAnwender { get => GetWert(eSchalter.ZuletztGewählterZeitkontoAnwender, 0); set => SetWert(eSchalter.ZuletztGewählterZeitkontoAnwender, value); }


        /// <summary>
        /// Defaults to true when never set, so the query is on for a fresh database.
        /// </summary>
        public bool NachStartStopKilometerabfragen { get => GetWert(eSchalter.NachStartStopKilometerabfragen, true); set => SetWert(eSchalter.NachStartStopKilometerabfragen, value); }
        
        public bool NächstenTachoStandVorschlagen { get => GetWert(eSchalter.NächstenTachoStandVorschlagen, true); set => SetWert(eSchalter.NächstenTachoStandVorschlagen, value); }

        public int HöchsterEingetragenerTachoStand { get => GetWert(eSchalter.HöchsterEingetragenerTachoStand, 0); set => SetWert(eSchalter.HöchsterEingetragenerTachoStand, value); }


        /// <summary>
        /// Reads the five crew slots and drops null, empty or whitespace ones. The result keeps
        /// slot order and holds zero to five names.
        /// </summary>
        public IEnumerable<string> Mitarbeiter
        {
            get
            {
                var l = new List<string>();
                l.Add(GetWert<string>(eSchalter.AußendienstTrupp_Mitarbeiter1, null));
                l.Add(GetWert<string>(eSchalter.AußendienstTrupp_Mitarbeiter2, null));
                l.Add(GetWert<string>(eSchalter.AußendienstTrupp_Mitarbeiter3, null));
                l.Add(GetWert<string>(eSchalter.AußendienstTrupp_Mitarbeiter4, null));
                l.Add(GetWert<string>(eSchalter.AußendienstTrupp_Mitarbeiter5, null));
                l = l.Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                return l;
            }                
        }

        /// <summary>
        /// Null when no vehicle has been stored.
        /// </summary>
        public string Fahrzeug
        {
            get => GetWert<string>(eSchalter.AußendienstTrupp_Fahrzeug, null);
            set => SetWert(eSchalter.AußendienstTrupp_Fahrzeug, value);
        }

    }


    [Serializable()]
    public class DORRENIX_FreieparameterItem
    {
        public int Id { get; set; }
        public Datenhaltung.DORRENIX_Freieparameter.eSchalter Schalter { get; set; }

        public string Value { get; set; }


        /// <summary>
        /// Converts the stored text: int goes through int.TryParse, string is returned as is, and
        /// any other type goes through Convert.ChangeType. Text that fails int.TryParse, such as
        /// "12a", falls through to ChangeType, which throws and ends in the catch, so DefaultWert
        /// is returned.
        /// </summary>
        public T GetWert<T>(T DefaultWert)
        {
            if (Value == null)
                return DefaultWert;


            try
            {
                if (typeof(T) == typeof(int))
                {
                    int v2;
                    if (int.TryParse(this.Value.ToString(), out v2))
                    {
                        return (T)Convert.ChangeType(v2, typeof(T));
                    }
                }
                else if (typeof(T) == typeof(string))
                {
                    if (Value == null)
                        return DefaultWert;
                    else
                        return (T)Convert.ChangeType(Value.ToString(), typeof(T));
                }

                return (T)Convert.ChangeType(Value, typeof(T));
            }
            catch (Exception)
            {
                return DefaultWert;
            }
        }
    }

}
