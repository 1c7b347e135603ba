/*
 * A master-data field value paired with its label definition from the program parameters. The
 * value goes through the base class's SetProperty. The label object is kept only in memory and is
 * filled in lazily, so the label getter never returns null.
 */
using IXRITRA.Funktionen.MVVM;
using System;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag
{
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Auftrag_Stammdaten_Feld : gsBindableBase
    {
        [DataMember()]
        public string Wert
        {
            get
            {
                return _Wert;

            }
            set
            {
                // Goes through gsBindableBase.SetProperty instead of writing the field directly.
                SetProperty(ref _Wert, value);
            }
        }
        /// <summary>
        /// Not a DataMember, so a deserialized field carries no label until SetFeldbeschriftung is
        /// called. A missing label is replaced by a new empty one on first read.
        /// </summary>
        public DORRENIX_Programmparameter.DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung FeldBeschriftung
        {
            get
            {
                if (_FeldBeschriftung is null)
                {
                    _FeldBeschriftung = new DORRENIX_Programmparameter.DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung();
                }
                return _FeldBeschriftung;
            }
        }
        private string _Wert = "";
        private DORRENIX_Programmparameter.DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung _FeldBeschriftung;
        /// <summary>
        /// Leaves the label unset; FeldBeschriftung creates it on first access.
        /// </summary>
        public DORRENIX_Auftrag_Stammdaten_Feld(string Value) : base()
        {
            this.Wert = Value;
        }
        public DORRENIX_Auftrag_Stammdaten_Feld(string Value, DORRENIX_Programmparameter.DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung Beschriftung) : base()
        {
            this.Wert = Value;
            this._FeldBeschriftung = Beschriftung;
        }
        /// <summary>
        /// Accepts null; the next read of FeldBeschriftung then creates a new empty label.
        /// </summary>
        public void SetFeldbeschriftung(DORRENIX_Programmparameter.DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung Beschriftung)
        {
            _FeldBeschriftung = Beschriftung;
        }
        public DORRENIX_Auftrag_Stammdaten_Feld() : base()
        {
            _FeldBeschriftung = new DORRENIX_Programmparameter.DORRENIX_Programmparameter_Auftragsart_Feldbeschriftung();
        }

        public override string ToString()
        {
            return Wert;
        }

    }

}
