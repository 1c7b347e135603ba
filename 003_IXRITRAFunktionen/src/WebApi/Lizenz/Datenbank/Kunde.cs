using System;
using System.Security.Cryptography;

namespace IXRITRA.Funktionen.WebApi.Lizenz.Datenbank
{
    /// <summary>
    /// Stellt die Lizenz einer Installation dar.
    /// </summary>
    public class Seriennummer : MVVM.gsBindableBase
    {
        /// <summary>
        /// Primary key of the serial number; Aktivierung refers back to it through its own
        /// SeriennummerId.
        /// </summary>
        public int SeriennummerId { get; set; }

        /// <summary>
        /// Owning customer; the export pairs a Kunde with its serial numbers through this key.
        /// </summary>
        public int KundeId
        {
            get; set;
        }

        /// <summary>
        /// The numeric values are what gets stored and sent, so existing members must keep their
        /// numbers; the pricing code handles exactly these four products and returns 0 for any
        /// other value.
        /// </summary>
        public enum eProgrammId
        {
            GEOWert = 1,
            DORRENIX = 2,
            Fassadenauswertung = 3,
            GEOmobile2 = 4
        }

        /// <summary>
        /// Produkt
        /// </summary>
        public eProgrammId ProgrammId
        {
            get; set;
        }

        private bool _Demo;
        /// <summary>
        /// Kennzeichnet die Lizenz hier als Demo.
        /// </summary>
        public bool Demo
        {
            // SetProperty raises change notification only through the bindable base, so bound
            // views see edits to this flag.
            get => _Demo; set
            {
                SetProperty(ref _Demo, value);
            }
        }

        private string _Beschreibung;
        /// <summary>
        /// Freie Beschreibung der Lizenz, welche Module in der Lizenz enthalten sind, ob sie klassisch oder floating ist ...
        /// </summary>
        public string Beschreibung
        {
            get => _Beschreibung; set
            {
                SetProperty(ref _Beschreibung, value);
            }
        }

        /// <summary>
        /// Holds the key text that the customer search matches against, so it must not be null when
        /// the overview is filtered.
        /// </summary>
        private string _Schlüssel;
        /// <summary>
        /// Der Lizenzschlüssel. Ist bei Neuanlage automatisch genneriert. Wenn nicht kann einer über <see cref="SchlüsselGenerieren"/> erzeugt werden.
        /// </summary>
        public string Schlüssel
        {
            get => _Schlüssel; set
            {
                SetProperty(ref _Schlüssel, value);
            }
        }

        /// <summary>
        /// Generiert automatisch einen neuen Seriennummernschlüssel.
        /// </summary>
        public void SchlüsselGenerieren()
        {
            // Replaces any existing key without checking for duplicates among other serial
            // numbers.
            Schlüssel = Klassen.RandomSNKGenerator.GetSerialKeyAlphaNumaric(Klassen.SNKeyLength.SN16);
        }

        private DateTime _ErstelltAm;
        /// <summary>
        /// Datum der Erstellung.
        /// </summary>
        public DateTime ErstelltAm
        {
            get => _ErstelltAm;
            set
            {
                SetProperty(ref _ErstelltAm, value);
            }
        }

        private DateTime _GültigBis;
        /// <summary>
        /// Lizenz gültig bis.
        /// </summary>
        public DateTime GültigBis
        {
            get => _GültigBis;
            set
            {
                SetProperty(ref _GültigBis, value);
            }
        }

        /// <summary>
        /// Changing the count also changes all derived cost properties, so their notifications are
        /// raised here by name.
        /// </summary>
        private int _AnzahlGleichzeitigerAktivierungen;
        /// <summary>
        /// Anzahl der mit einem Lizenzschlüssel zulässigen Aktivierungen. Eine Aktivierung eines Computers stellt immer auch ein herunterladen und installieren und damit im eigentlich Sinn einen Download dar.
        /// </summary>
        public int AnzahlGleichzeitigerAktivierungen
        {
            get => _AnzahlGleichzeitigerAktivierungen;
            set
            {
                SetProperty(ref _AnzahlGleichzeitigerAktivierungen, value);
                // These names must match the property names exactly, or bound views will not
                // refresh the costs after a count change.
                RaisePropertyChanged("WartungskostenMonat");
                RaisePropertyChanged("Wartungskosten");
                RaisePropertyChanged("WartungsKostenÜbersicht");

            }
        }

        /// <summary>
        /// Berechnet die monatlichen Wartungskosten.
        /// </summary>
        public decimal WartungskostenMonat
        {
            get
            {

                // GEOWert: 49 per month covers up to two activations, each further one adds 19,
                // and a floating licence adds 19 more. Example: 4 activations with floating give
                // 49 + 2*19 + 19 = 106 per month, 1272 per year.
                if (ProgrammId == eProgrammId.GEOWert)
                {
                    decimal ergebnis = 0;

                    if(_AnzahlGleichzeitigerAktivierungen > 2)
                    {
                        ergebnis = 49 + (_AnzahlGleichzeitigerAktivierungen - 2) * 19;
                    }
                    else
                    {
                        // Zero or one activation is still charged the full base price of 49.
                        ergebnis = 49;
                    }

                    // FloatingLizenz does not notify the cost properties, so views show the
                    // surcharge only after another refresh.
                    if (FloatingLizenz)
                    {
                        ergebnis += 19;
                    }

                    return ergebnis;
                }
                else if (ProgrammId == eProgrammId.DORRENIX)
                {
                    // DORRENIX uses the agreed price as a flat monthly amount, independent of the
                    // activation count.
                    return IndividualPreis;
                }
                else if (ProgrammId == eProgrammId.Fassadenauswertung)
                {
                    // Per-activation products: zero activations give zero cost, so an unset
                    // IndividualPreis of 0 also yields 0.
                    return IndividualPreis * _AnzahlGleichzeitigerAktivierungen;
                }
                else if (ProgrammId == eProgrammId.GEOmobile2)
                {
                    return IndividualPreis * _AnzahlGleichzeitigerAktivierungen;
                }

                return 0;
            }
        }

        /// <summary>
        /// Berechnet die Wartungskosten. Erster Wert sind die monatlichen Kosten, dannach die jährlichen Kosten.
        /// </summary>
        public string WartungsKostenÜbersicht
        {
            // Formatted with the current culture's currency symbol, so the text differs between
            // machines with different regional settings.
            get => WartungskostenMonat.ToString("C") + " / " + (WartungskostenMonat * 12).ToString("C");
        }

        /// <summary>
        /// Berechnet die jährlichen Wartungskosten.
        /// </summary>
        public decimal Wartungskosten
        {
            // Yearly cost is always twelve times the monthly value; there is no proration for part
            // years.
            get => WartungskostenMonat * 12;
        }


        private bool _FloatingLizenz;
        /// <summary>
        /// Laut Lizenzvereinbarung muss jede Installation eine eigene floating Lizenz haben.
        /// </summary>
        public bool FloatingLizenz
        {
            get => _FloatingLizenz; set
            {
                SetProperty(ref _FloatingLizenz, value);
            }
        }

        private decimal _IndividualPreis;
        /// <summary>
        /// Für bestimmte Programme kann der Preis seperat vereinbart werden.
        /// </summary>
        public decimal IndividualPreis
        {
            get => _IndividualPreis; set
            {
                SetProperty(ref _IndividualPreis, value);
            }
        }

        /// <summary>
        /// Interval in minutes between licence checks by the client.
        /// </summary>
        private int _LizenzUpdateIntervall;
        /// <summary>
        /// Minuten Intervall, in dem eine Lienzprüfung durchgeführt wird.
        /// </summary>
        public int LizenzUpdateIntervall
        {
            get => _LizenzUpdateIntervall; set
            {
                SetProperty(ref _LizenzUpdateIntervall, value);
            }
        }




    }

    /// <summary>
    /// Stellt Informationen für die Aktivierung dar.
    /// </summary>
    public class Aktivierung : MVVM.gsBindableBase
    {
        public int AktivierungId { get; set; }

        public int SeriennummerId
        {
            get; set;
        }

        private string _Fingerprint;
        /// <summary>
        /// Eindeutiche Hardware Signatur des Rechners auf dem eine Lizenzaktivierung durchgeführt wird.
        /// </summary>
        public string Fingerprint
        {
            get => _Fingerprint; set
            {
                SetProperty(ref _Fingerprint, value);
            }
        }

        private string _Computername;
        /// <summary>
        /// Um Lizenzen auseinanderhalten zu können, kann ein Computer Name angegeben werden.
        /// </summary>
        public string Computername
        {
            get => _Computername;
            set
            {
                SetProperty(ref _Computername, value);
            }
        }

        private DateTime _AktiviertAm;
        /// <summary>
        /// Anfängliches Datum der Aktivierung.
        /// </summary>
        public DateTime AktiviertAm
        {
            get => _AktiviertAm;
            set
            {
                SetProperty(ref _AktiviertAm, value);
            }
        }

        private DateTime _ZuletztAktiviertAm;
        /// <summary>
        /// Datum der letztens Prüfung. Dient der Lizenzprüfung im Betrieb.
        /// </summary>
        public DateTime ZuletztAktiviertAm
        {
            get => _ZuletztAktiviertAm;
            set
            {
                SetProperty(ref _ZuletztAktiviertAm, value);
            }
        }

        /// <summary>
        /// Null means the activation is still active; a set date keeps the record as a log entry
        /// instead of deleting it.
        /// </summary>
        private DateTime? _DeaktiviertAm;
        /// <summary>
        /// Wurde die Lizenz in diesem Rechner deaktiviert bleibt der Eintrag alrs Protokoll erhalten. Damit wird die Aktivierung beendet. Sollte der Computer Name oder der Fingerabdruck angepasst werden müssen, muss daher auch das Aktvieriung Objekt angepasst werden. Damit ist eine neue Aktivierung quasi gegeben.
        /// </summary>
        public DateTime? DeaktiviertAm
        {
            get => _DeaktiviertAm; set
            {
                SetProperty(ref _DeaktiviertAm, value);
            }
        }



    }


}
