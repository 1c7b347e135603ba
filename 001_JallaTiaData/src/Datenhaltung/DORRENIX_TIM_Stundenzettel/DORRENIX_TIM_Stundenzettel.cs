/*
 * Models one time-sheet entry for an order, bindable through change notifications on its stored
 * fields. Work time is kept either as a duration in Stunden and Minuten or as start and end times
 * of day, and several read-only flags test which of the two is filled. BerechneDauerAusUhrzeiten
 * turns the times into a duration. The order is attached only in memory: Auftragsart,
 * Auftragsnummer and Lage need it to be set, while Fotos also copes with its absence. Reset clears
 * the entered values and then raises Reseted.
 */
using IXRITRA.Funktionen.Kompatibilitaet;
using IXRITRA.Funktionen.MVVM;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag;
using JallaTia.Data.Datenhaltung.JsonDB;
using Serilog;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_TIM_Stundenzettel
{
    [Serializable()]
    [DataContract]
    public class DORRENIX_TIM_Stundenzettel : gsBindableBase
    {

        /// <summary>
        /// Stored by number; AußendDienst (0) is the default for new entries.
        /// </summary>
        public enum eArtDerArbeit { AußendDienst = 0, InnenDienst = 1 }



        public delegate void ResetedEventHandler(object sender);
        /// <summary>
        /// Raised at the end of Reset, after all fields have been cleared.
        /// </summary>
        public event ResetedEventHandler Reseted;


        [DataMember]
        public eArtDerArbeit ArtDerArbeit { get; set; } = eArtDerArbeit.AußendDienst;

        [DataMember]
        public DORRENIX_TIM_Stundenzettel_Kilometer Fahrstrecke { get; set; } = new DORRENIX_TIM_Stundenzettel_Kilometer();

        [DataMember]
        public DORRENIX_TIM_Stundenzettel_Material_Verbrauch_Sammlung MaterialVerbrauche { get; set; } = new DORRENIX_TIM_Stundenzettel_Material_Verbrauch_Sammlung();
        /// <summary>
        /// Still a data member, so it is serialized next to MaterialVerbrauche; the two properties
        /// start as separate collection instances.
        /// </summary>
        [Obsolete("Umstellen auf Property ohne Umlautbezeichnung (Stand 29.07.2025)")]
        [DataMember]
        public DORRENIX_TIM_Stundenzettel_Material_Verbrauch_Sammlung MaterialVerbräuche { get; set; } = new DORRENIX_TIM_Stundenzettel_Material_Verbrauch_Sammlung();


        public DORRENIX_TIM_Stundenzettel()
        {

        }
        /// <summary>
        /// Sets Datum to the current local time. The ref parameter is only read, never reassigned.
        /// </summary>
        public DORRENIX_TIM_Stundenzettel(ref DORRENIX_Auftrag.DORRENIX_Auftrag Auftrag)
        {        
            this.Datum = DateTime.Now;
            this.Auftrag = Auftrag;
        }


        [JsonIgnore]
        public string Auftragsart
        {
            get
            {
                return this.Auftrag.AuftragsartenBezeichnung;
            }
        }

        /// <summary>
        /// True whenever the start and end times are not both set, even when no duration has been
        /// entered either.
        /// </summary>
        [JsonIgnore]
        public bool hatNurDauerDefiniert
        {
            get
            {
                return hatStartZeitUhrZeitDefiniert == false;
            }
        }

        /// <summary>
        /// Dauer oder Uhrzeit?
        /// </summary>
        [JsonIgnore]
        public bool hatZeitenOderStundenDefiniert
        {
            get
            {
                // For example, Stunden 0 with Minuten 15 counts, and so do two set times with no
                // duration.
                if (this.Stunden > 0 | this.Minuten > 0 | hatStartZeitUhrZeitDefiniert == true)
                {
                    return true;
                }

                return false;
            }
        }

        public bool HatStartZeitAberKeineEndeZeit()
        {
            if (hatStartZeitUhrZeitDefiniert && !hatEndUhrZeitDefiniert)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Both StartZeit and EndZeit must be above zero. A time of 00:00 counts as unset, so a
        /// shift starting exactly at midnight is not recognized as a time entry.
        /// </summary>
        [JsonIgnore]
        public bool hatStartZeitUhrZeitDefiniert
        {
            get
            {
                if (this.StartZeit > TimeSpan.Zero & this.EndZeit > TimeSpan.Zero)
                {
                    return true;
                }
                return false;
            }
        }

        [JsonIgnore]
        public bool hatEndUhrZeitDefiniert
        {
            get
            {
                if (this.StartZeit > TimeSpan.Zero & this.EndZeit > TimeSpan.Zero)
                {
                    return true;
                }
                else if (this.Stunden > 0 | this.Minuten > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Clears duration, activity, times, value and mileage, then notifies. Remark, Datum,
        /// ArtDerArbeit, ZusätzlicheFahrzeit and material consumption are kept. Fahrstrecke gets a
        /// new instance, so code still holding the old object no longer sees this entry's mileage.
        /// </summary>
        public void Reset()
        {
            this.Stunden = 0;
            this.Minuten = 0;
            this.TIM_Tätigkeit = string.Empty;
            this.UhrzeitReset();
            this.Wert = decimal.Zero;
            this.Fahrstrecke = new DORRENIX_TIM_Stundenzettel_Kilometer();
            this.Stunden = 0;
            this.Minuten = 0;

            // An event without subscribers is null, hence the check before invoking.
            if (Reseted != null)
                Reseted(this);
        }

        /// <summary>
        /// Zero for both times is what the flags above treat as unset.
        /// </summary>
        public void UhrzeitReset()
        {
            this.StartZeit = new TimeSpan();
            this.EndZeit = new TimeSpan();
        }

        /// <summary>
        /// Combines the calendar day of Datum with EndZeit, so a Datum at any time of day with
        /// EndZeit 16:30 gives that day at 16:30. The result is null unless both times are set.
        /// </summary>
        [JsonIgnore]
        public DateTime? getStartStopDatumUhrzeit
        {
            get
            {
                if (hatStartZeitUhrZeitDefiniert == true)
                {
                    return Datum.Date.Add(EndZeit);
                }
                else
                {
                    return null;
                }
               
            }

            
        }


        /// <summary>
        /// Shows StartZeit as HH:mm, dropping seconds and whole days; 9 h 5 min gives "09:05". The
        /// setter accepts only text with exactly one colon and ignores anything else. Non-numeric
        /// parts make Convert.ToInt32 throw. "25:00" becomes one day and one hour, which the getter
        /// then shows as "01:00".
        /// </summary>
        [JsonIgnore]
        public string StartUhrZeit
        {
            get
            {
                var z = new TimeSpan(this.StartZeit.Hours, this.StartZeit.Minutes, 0);
                return z.Hours.ToString().PadLeft(2, '0') + ":" + z.Minutes.ToString().PadLeft(2, '0');
            }

            set
            {
                var v = value.Split(':');
                if (v.Length == 2)
                {
                    this._StartZeit = new TimeSpan(Convert.ToInt32(v[0]), Convert.ToInt32(v[1]), 0);
                }
            }
        }

        /// <summary>
        /// Same format and parsing as StartUhrZeit, applied to EndZeit.
        /// </summary>
        [JsonIgnore]
        public string EndUhrZeit
        {
            get
            {
                var z = new TimeSpan(this.EndZeit.Hours, this.EndZeit.Minutes, 0);
                return z.Hours.ToString().PadLeft(2, '0') + ":" + z.Minutes.ToString().PadLeft(2, '0');
            }

            set
            {
                var v = value.Split(':');
                if (v.Length == 2)
                {
                    this._EndZeit = new TimeSpan(Convert.ToInt32(v[0]), Convert.ToInt32(v[1]), 0);
                }
            }
        }

        /// <summary>
        /// The serialized form of the start time. Its notification names only "StartZeit", not the
        /// text property StartUhrZeit.
        /// </summary>
        [DataMember]
        public TimeSpan StartZeit
        {
            get
            {
                return this._StartZeit;
            }

            set
            {
                this._StartZeit = value;
                base.RaisePropertyChanged("StartZeit");
            }
        }

        [DataMember]
        public TimeSpan EndZeit
        {
            get
            {
                return this._EndZeit;
            }

            set
            {
                this._EndZeit = value;
                base.RaisePropertyChanged("EndZeit");
            }
        }

        /// <summary>
        /// Acts only when both times are set, otherwise Stunden and Minuten stay as they are.
        /// Taking Hours drops whole days, so 08:15 to 16:45 gives 8 h 30 min.
        /// </summary>
        public void BerechneDauerAusUhrzeiten()
        {
            if (hatStartZeitUhrZeitDefiniert)
            {
                var span = this.EndZeit.Subtract(this.StartZeit);
                this.Stunden = span.Hours;
                this.Minuten = span.Minutes;
            }
        }

        [DataMember]
        public decimal ZusätzlicheFahrzeit { get; set; }

        /// <summary>
        /// The getter turns a null backing value into an empty string, so readers never receive
        /// null.
        /// </summary>
        [DataMember]
        public string TIM_Tätigkeit
        {
            get
            {
                if (this._TIM_Tätigkeit == null)
                    this._TIM_Tätigkeit = string.Empty;
                return this._TIM_Tätigkeit;
            }

            set
            {
                this._TIM_Tätigkeit = value;
                base.RaisePropertyChanged("TIM_Tätigkeit");
            }
        }

        [DataMember]
        public string TIM_Tätigkeit_Bemerkung
        {
            get
            {
                if (this._TIM_Tätigkeit_Bemerkung == null)
                    this._TIM_Tätigkeit_Bemerkung = string.Empty;

                return this._TIM_Tätigkeit_Bemerkung;
            }

            set
            {
                this._TIM_Tätigkeit_Bemerkung = value;
                base.RaisePropertyChanged("TIM_Tätigkeit_Bemerkung");
            }
        }

        /// <summary>
        /// Not serialized: after deserialization it is null until assigned, and the order-derived
        /// properties need it.
        /// </summary>
        [JsonIgnore]
        public DORRENIX_Auftrag.DORRENIX_Auftrag Auftrag { get; set; }

        [JsonIgnore]
        public string Auftragsnummer
        {
            get
            {
                return Auftrag.Auftragsnummer;
            }
        }

        [JsonIgnore]
        public string Lage
        {
            get
            {
                // Reads the first Stammdatenfelder entry, so the order must have at least one. A
                // null or whitespace-only value comes back as an empty string.
                var Lage = Auftrag.Stammdatenfelder[0].Wert;

                if (string.IsNullOrWhiteSpace(Lage))
                {
                    Lage = "";
                }
                return Lage;
            }
        }


        [JsonIgnore]
        public string Zeit
        {
            get
            {
                // Hours are unpadded and minutes padded to two digits: 1 h 5 min gives "1:05".
                var Zeit = Convert.ToString(this.Stunden) +":"+ this.Minuten.ToString().PadLeft(2, '0');
                return Zeit;
            }
        }
        /// <summary>
        /// Reading this can change state: with both times set and no duration, it first computes
        /// Stunden and Minuten from the times, which raises their change notifications. The result
        /// is the date as dd.MM.yy followed by e.g. "8 Std. 30 Min.", or "-" when no duration
        /// results.
        /// </summary>
        [JsonIgnore]
        public string ZeitFuerUebersicht
        {
            get
            {
                if(hatStartZeitUhrZeitDefiniert == true & Stunden == 0 & Minuten == 0)
                {
                    BerechneDauerAusUhrzeiten();
                }
                if (Stunden > 0 | Minuten > 0)
                {
                    string formatiert = Datum.ToString("dd.MM.yy") + " " + Convert.ToString(this.Stunden) + " Std. " + this.Minuten.ToString().PadLeft(2, '0') + " Min.";
                    return formatiert;
                }
                else
                {
                    return "-";
                }
            }
        }

        /// <summary>
        /// Ignores StartZeit and EndZeit. The TimeSpan constructor normalizes overflow, so 1 h 90
        /// min gives 2:30.
        /// </summary>
        public TimeSpan getZeitAlsZeitSpanne()
        {
            return new TimeSpan(Stunden, Minuten, 0);
        }


        /// <summary>
        /// Counts the .jpg files directly in the order's FotoPfad, not in subfolders. Without an
        /// order, a path or an existing folder the text is "0 Fotos", and the singular is used only
        /// for exactly one.
        /// </summary>
        [JsonIgnore]
        public string Fotos
        {
            get
            {
                if(Auftrag != null)
                {
                    var pfad = this.Auftrag.FotoPfad;
                    if (!string.IsNullOrWhiteSpace(pfad))
                    {
                        if (Directory.Exists(pfad))
                        {
                            int Fotos = Directory.EnumerateFiles(pfad, "*.jpg", SearchOption.TopDirectoryOnly).Count();
                            if (Fotos > 0)
                            {
                                if (Fotos == 1)
                                {
                                    return "1" + " " + "Foto";
                                }
                                return Fotos.ToString() + " " + "Fotos";
                            }
                            return  "0" + " " +  "Fotos";
                        }
                    }
                    return "0" +  " " + "Fotos";

                }
                else
                {
                    return "0" + " " + "Fotos";
                }
               
            }
        }



        /// <summary>
        /// Fahrtenbuch Auswertung. Anzeige in Stundenzettel ob ein Eintrag am GEOsuite vorhanden ist.
        /// </summary>
        [JsonIgnore]
        public bool AnPririlorUebergeben
        {
            // True as soon as any of duration, value or mileage distance is positive; start and
            // end times alone do not count.
            get
            {
                if (Stunden > 0 | Minuten > 0 | Wert > decimal.Zero | Fahrstrecke.Strecke > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        [DataMember]
        public int Stunden
        {
            get
            {
                return this._Stunde;
            }

            set
            {
                this._Stunde = value;
                base.RaisePropertyChanged("Stunden");
            }
        }
        /// <summary>
        /// Two-digit text for binding. When the text is not an integer the setter keeps the old
        /// Stunden, and it raises its own notification either way.
        /// </summary>
        [JsonIgnore]
        public string StundenInterpretiert
        {
            get
            {
                return this.Stunden.ToString().PadLeft(2, '0');
            }
            set
            {
                int h = this.Stunden;
                if (Int32.TryParse(value, out h))
                    this.Stunden = h;
                base.RaisePropertyChanged("StundenInterpretiert");
            }
        }
        /// <summary>
        /// Same behavior as StundenInterpretiert, for Minuten.
        /// </summary>
        [JsonIgnore]
        public string MinutenInterpretiert
        {
            get
            {
                return this.Minuten.ToString().PadLeft(2, '0');
            }
            set
            {
                int h = this.Minuten;
                if (Int32.TryParse(value, out h))
                    this.Minuten = h;
                base.RaisePropertyChanged("MinutenInterpretiert");
            }
        }        

        [DataMember]
        public int Minuten
        {
            get
            {
                return this._Minuten;
            }

            set
            {
                this._Minuten = value;
                base.RaisePropertyChanged("Minuten");
            }
        }

        [DataMember]
        public decimal Wert
        {
            get
            {
                return this._Wert;
            }

            set
            {
                this._Wert = value;
                base.RaisePropertyChanged("Wert");
            }
        }

        /// <summary>
        /// Zero shows as empty text, and other values as currency without decimals in the current
        /// culture, so 12.6 is rounded to 13. The setter parses with the current culture, and
        /// unparsable text sets Wert to zero instead of keeping the old value.
        /// </summary>
        [JsonIgnore]
        public string WertInterpteriert
        {
            get
            {
                if (this.Wert == decimal.Zero)
                {
                    return string.Empty;
                }
                else
                {
                    return this.Wert.ToString("C0");
                }
            }
            set
            {
                var w = this.Wert;
                if (decimal.TryParse(value, out w) == false)
                {
                    this.Wert = decimal.Zero;
                }
                else
                {
                    this.Wert = w;
                }
            }
        }

        [DataMember]
        public DateTime Datum
        {
            get
            {
                return this._Datum;
            }

            set
            {
                this._Datum = value;
                base.RaisePropertyChanged("Datum");
            }
        }


        private TimeSpan _StartZeit;
        private TimeSpan _EndZeit;

        private string _TIM_Tätigkeit;

        private string _TIM_Tätigkeit_Bemerkung;

        private int _Stunde;

        private int _Minuten;

        private decimal _Wert;

        private DateTime _Datum;
    }
}
