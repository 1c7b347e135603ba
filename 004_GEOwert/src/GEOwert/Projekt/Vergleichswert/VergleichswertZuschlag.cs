/*
 * Holds one named surcharge amount, positive or negative, with change tracking through
 * SetDirtyProperty. VergleichswertItem sums the Zuschlag values of its two surcharge lists into
 * its result.
 */
using GEOwert.Mvvm;

namespace GEOwert.Projekt.Vergleichswert
{
    public class VergleichswertZuschlag : BindableBase
    {
        private string _Bezeichnung = "";
        private decimal _Zuschlag;
        public string Bezeichnung
        {
            get
            {
                return _Bezeichnung;
            }
            set
            {
                SetDirtyProperty(ref _Bezeichnung, value, nameof(Bezeichnung));
            }
        }

        public decimal Zuschlag
        {
            get
            {
                return _Zuschlag;
            }
            set
            {
                SetDirtyProperty(ref _Zuschlag, value, nameof(Zuschlag));
            }
        }


    }
}
