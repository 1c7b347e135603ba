/*
 * Holds a building share as a fraction of two decimals, Nenner and Zähler, plus the kind of share
 * in Art, and turns it into a multiplier and into label texts. Art gates the setters: while it is
 * ohne_Abzug, writes to Nenner and Zähler are ignored. Art must therefore be assigned before the
 * fraction for those values to take effect.
 */
using GEOwert.Mvvm;
using static GEOwert.Projekt.Anteil;

namespace GEOwert.Projekt
{
    public class AnteilBerechnung : BindableBase
    {
        public eArtDerGebäudeAnteilberechnung Art { get; set; }
        /// <summary>
        /// Starts at 1 like _Zähler, so an untouched instance describes 1/1 and multiplies by 1.
        /// </summary>
        private decimal _Nenner = 1;

        public AnteilBerechnung()
        {
        }
        public AnteilBerechnung(eArtDerGebäudeAnteilberechnung Art)
        {
            this.Art = Art;
            // For a share of the land parcel, the fraction is set back to 1/1 through the setters,
            // which apply here because Art is not ohne_Abzug.
            if (Art == Anteil.eArtDerGebäudeAnteilberechnung.Anteil_Am_Flurstueck)
            {
                Nenner = 1;
                Zähler = 1;
            }
        }

        private decimal _Zähler = 1;
        public decimal Nenner
        {
            get => _Nenner;
            set
            {
                // An ignored write keeps the old value and calls nothing, so it raises no error
                // and no change notification.
                if (Art != eArtDerGebäudeAnteilberechnung.ohne_Abzug)
                {
                    SetDirtyProperty(ref _Nenner, value);
                }
            }
        }
        public decimal Zähler
        {
            get => _Zähler;
            set
            {
                if (Art != eArtDerGebäudeAnteilberechnung.ohne_Abzug)
                {
                    SetDirtyProperty(ref _Zähler, value);
                }
            }
        }

        public decimal GetMultiplikator()
        {
            // Divides Nenner by Zähler, e.g. Nenner 1 and Zähler 4 give 0.25. A Zähler of 0 makes
            // the decimal division throw DivideByZeroException.
            return Nenner / Zähler;
        }

        public string GetAnteilsbeschreibung()
        {
            // Nenner comes first in the text, matching the order of the division, e.g. "1/4".
            return Nenner.ToString() + "/" + Zähler.ToString();
        }
        public string AnteilsbeschreibungDruckErsteSeite()
        {
            // ohne_Abzug has no case here and falls to the default, so it prints "unbekannt",
            // unlike in ToString.
            switch (Art)
            {
                case eArtDerGebäudeAnteilberechnung.Anteil_am_Miteigentum:      //MEA
                    return GetAnteilsbeschreibung() + " Miteigentumsanteils";
                case eArtDerGebäudeAnteilberechnung.Tatsächlicher_Anteil:
                    return GetAnteilsbeschreibung() + " tatsächlicher Anteil";
                case eArtDerGebäudeAnteilberechnung.Anteil_Am_Flurstueck:
                    return GetAnteilsbeschreibung();
                default:
                    return "unbekannt";
            }
        }
        public string GetKurzBeschreibungDruck()
        {
            return "anteilig zu " + GetAnteilsbeschreibung();
        }
        public override string ToString()
        {
            switch (Art)
            {
                case eArtDerGebäudeAnteilberechnung.Anteil_am_Miteigentum:      //MEA
                    return "Anteil am Miteigentum  " + GetAnteilsbeschreibung();
                case eArtDerGebäudeAnteilberechnung.Tatsächlicher_Anteil:
                    return "tatsächlicher Anteil  " + GetAnteilsbeschreibung();
                case eArtDerGebäudeAnteilberechnung.Anteil_Am_Flurstueck:
                    return "Anteil am Flurstück  " + GetAnteilsbeschreibung();
                case eArtDerGebäudeAnteilberechnung.ohne_Abzug:
                    return "ohne Abzug  100%";
                default:
                    return "unbekannt";
            }
        }
    }
}
