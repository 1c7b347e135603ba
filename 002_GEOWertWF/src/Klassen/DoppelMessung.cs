/*
 * Collects two successive readings of one quantity and reports their difference, whether they
 * agree, and their mean. SetWert fills Wert1 and then Wert2. The first value opens a progress
 * dialog that shares this instance's cancellation source, and the second value closes and disposes
 * it. Callers should check MessungVollständig before asking for the difference or the mean. Reset
 * clears both readings and the dialog so that a new pair can start.
 */
using System;
using System.Threading;
using Xamarin.Forms;

namespace GEOWertWF.Klassen
{
    internal class DoppelMessung
    {
        public Decimal? Wert1 { get; set; }
        public Decimal? Wert2 { get; set; }

        /// <summary>
        /// This is a strict upper bound, so a difference of exactly 0.1 counts as outside
        /// tolerance.
        /// </summary>
        private Decimal Fehlergrenze = (Decimal)0.1;

        private IXRITRA.XF.Forms.Progress.frmProgress frmProgress = null;
        private CancellationTokenSource CancellationToken;

        public DoppelMessung()
        {
            Wert1 = null;
            Wert2 = null;
            CancellationToken = new CancellationTokenSource();
        }

        public void Reset()
        {
            Wert1 = null;
            Wert2 = null;
            if (frmProgress != null)
            {
                frmProgress.Close();
            }
             frmProgress = null;
            // A fresh source keeps a cancellation from the previous pair from being reported by
            // IsCancellationRequested for the next pair.
            CancellationToken = new CancellationTokenSource();
        }

        public void SetWert(Decimal value)
        {
            if (Wert1 == null)
            {
                Wert1 = value;
                // Closing any dialog that is still open first means only one dialog is shown for
                // the current pair.
                if (frmProgress != null)
                {
                    frmProgress.Close();
                }
                frmProgress = new IXRITRA.XF.Forms.Progress.frmProgress(CancellationToken);
                frmProgress.Show("Doppelmessung aktiv\n\nBitte eine 2. Messung durchführen");
            }
            else if (Wert2 == null)
            {
                Wert2 = value;
            }
            // Only reached with both values set; frmProgress is null once the dialog has already
            // been closed, and later values are then ignored.
            if (MessungVollständig() && frmProgress != null)
            {
                frmProgress.Close();
                frmProgress.Dispose();
                frmProgress = null;
            }
        }

        public bool IsCancellationRequested()
        {
            if (CancellationToken != null && CancellationToken.IsCancellationRequested)
                return true;
            return false;
        }

        public Boolean MessungVollständig()
        {
            return Wert1.HasValue && Wert2.HasValue;
        }

        public Boolean MessungInnerhalbToleranz()
        {
            if (MessungVollständig() == false)
                return false;

            // For example, 2.35 and 2.27 differ by 0.08, which is inside tolerance; 2.35 and 2.25
            // differ by exactly 0.10, which is outside.
            if (GetAbweichung() < Fehlergrenze)
                return true;

            return false;
        }

        public Decimal GetAbweichung()
        {
            // Both values must be set: if either is null, the lifted subtraction yields null and
            // the cast throws InvalidOperationException.
            Decimal retvalue = (Decimal)(Wert1 - Wert2);

            if (retvalue<0)
            {
                // Taking the absolute value makes the result independent of which reading came
                // first.
                retvalue *= (Decimal)(-1);
            }

            return retvalue;
        }

        public Decimal GetGemittel()
        {
            if (MessungVollständig())
            {
                // For example, 2.35 and 2.25 give 2.30; decimal division keeps the half exactly.
                return (Decimal)((Wert1 + Wert2) / 2);
            }

            throw new NotSupportedException("Messung nicht vollständig; Mittel kann nicht berechnet werden");
        }
    }
}
