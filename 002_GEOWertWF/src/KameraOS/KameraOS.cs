/*
 * Runs one camera session at a time through a platform service resolved with DependencyService.
 * StarteKameraFunktion records a start time, asks the platform to open the camera, then waits on a
 * TaskCompletionSource that stays pending until FotosSammelnAsync or
 * DiensteStoppenUndFotosSammelnAsync completes or cancels it. FotosSammelnAsync shows a progress
 * form, waits on most devices, collects photos newer than the start time on a worker thread and
 * hands them to the waiting caller. The fields are shared by these methods on the single Current
 * instance, and ResetState clears them after every outcome so a new session can start.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using IXRITRA.XF.Forms.Progress;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GEOWertWF.KameraOS
{
    public class KameraOS
    {
        // Singleton für globalen Zugriff
        public static KameraOS Current { get; } = new KameraOS();

        /// <summary>
        /// Pending result of the running session; it exists only between a successful platform
        /// start and collection or stop, and a non-null value blocks new starts.
        /// </summary>
        private TaskCompletionSource<List<string>> _operationTcs;
        /// <summary>
        /// Covers the time while the platform start is awaited, before _operationTcs exists, so a
        /// second start during that await is also rejected.
        /// </summary>
        private bool _startLaeuft;

        private iKameraOS _dep;
        /// <summary>
        /// Resolves the implementation on first use and caches it; a failed lookup is retried on
        /// each access and throws until an implementation is registered.
        /// </summary>
        private iKameraOS Dep
        {
            get
            {
                if (_dep == null)
                {
                    _dep = DependencyService.Get<iKameraOS>();
                }

                if (_dep == null)
                {
                    throw new InvalidOperationException("iKameraOS-Implementierung nicht gefunden. Wurde '[assembly: Dependency(typeof(KameraOS))]' in der Droid-Klasse hinzugefügt?");
                }
                return _dep;
            }
        }

        /// <summary>
        /// Lower bound for SammleFotos; MinValue means no session, and FotosSammelnAsync then
        /// returns at once.
        /// </summary>
        private DateTime _operationTimestamp = DateTime.MinValue;

        private KameraOS()
        {
            // Der Konstruktor bleibt privat
        }

        /// <summary>
        /// Returns the collected photo paths, or an empty list when the platform start reports
        /// false or the session is cancelled; the shown paths never return null.
        /// </summary>
        public async Task<List<string>> StarteKameraFunktion()
        {
            if (_operationTcs != null || _startLaeuft)
            {
                throw new InvalidOperationException("Ein Kamera-Vorgang wird bereits ausgeführt.");
            }

            // Alle Fotos ignorieren, die VORHER gemacht wurden
            _operationTimestamp = DateTime.Now;

            bool gestartet;
            _startLaeuft = true;
            try
            {
                // The finally clears the flag even if the platform start throws, so the exception
                // reaches the caller without leaving the instance blocked.
                gestartet = await Dep.StartekameraFunktion();
            }
            finally
            {
                _startLaeuft = false;
            }
            if (gestartet)
            {
                // The source is created only after the start returns, so a FotosSammelnAsync call
                // during the start still sees null and returns without collecting.
                _operationTcs = new TaskCompletionSource<List<string>>();
                try
                {
                    // TrySetCanceled from the other methods makes this await throw
                    // TaskCanceledException, which is turned into an empty list below.
                    return await _operationTcs.Task;
                }
                catch (TaskCanceledException)
                {
                    // Abgebrochener Vorgang liefert eine leere Liste
                    return new List<string>();
                }
            }
            else
            {
                // Den Zustand zurücksetzen, falls der Start fehlschlägt
                ResetState();
                // Gib eine leere Liste zurück, anstatt null
                return new List<string>();
            }
        }


        ///////////Pixel hat Startverzögerung. Ansonsten wird der letzte zuvor gemachte Fotoordner durchsucht
        private bool IstPixelGeraet()
        {
            string echterHersteller = DeviceInfo.Manufacturer;
            string echtesModell = DeviceInfo.Model;

            // Prüfen, ob es ein Google-Pixel-Gerät ist
            bool istGoogleGerät = echterHersteller.Equals("Google", StringComparison.OrdinalIgnoreCase);
            // Both the manufacturer and the model prefix must match, case-insensitively, for the
            // wait below to be skipped.
            bool istPixelModell = echtesModell.StartsWith("Pixel", StringComparison.OrdinalIgnoreCase);
            return istGoogleGerät && istPixelModell;
        }


        public async Task FotosSammelnAsync()
        {
            

            // A second call after collection or stop finds the state reset and does nothing.
            if (_operationTimestamp == DateTime.MinValue || _operationTcs == null) return;


            frmProgress frmp = new frmProgress();
            frmp.Show("Bitte warten, Fotos werden gesucht...");
            // Only devices where IstPixelGeraet is false wait the 2000 ms; matching devices start
            // the search at once.
            if (!IstPixelGeraet())
            {
                // Gib Android 2 Sekunden Zeit, um die Datei zu schreiben
                await Task.Delay(2000);
            }

            List<string> fotos;
            try
            {
                // SammleFotos runs on the thread pool so the progress form stays responsive; it
                // receives the session start time as the cutoff.
                fotos = await Task.Run(() => Dep.SammleFotos(_operationTimestamp));
            }
            catch
            {
                // On failure the waiting StarteKameraFunktion gets an empty list through
                // cancellation, the state is cleared, and the exception still reaches this caller.
                _operationTcs?.TrySetCanceled();
                ResetState();
                throw;
            }
            finally
            {
                // The progress form is closed and disposed whether collection succeeded or threw.
                frmp.Close();
                frmp.Dispose();
            }


            // Completes the waiting StarteKameraFunktion with the found paths before the state is
            // cleared.
            _operationTcs?.TrySetResult(fotos);
            ResetState();
        }

        /// <summary>
        /// If collection succeeded, the state is already reset and the cancel below does nothing;
        /// if collection throws, DiensteStoppen is not reached.
        /// </summary>
        public async Task DiensteStoppenUndFotosSammelnAsync()
        {
            await FotosSammelnAsync(); // Versuche, zuerst Fotos zu sammeln
            Dep.DiensteStoppen();
            _operationTcs?.TrySetCanceled(); // Breche die laufende Task als abgebrochen ab
            ResetState();
        }

        /// <summary>
        /// Clearing both fields ends the session for the busy check in StarteKameraFunktion and the
        /// early return in FotosSammelnAsync.
        /// </summary>
        private void ResetState()
        {
            _operationTimestamp = DateTime.MinValue;
            _operationTcs = null;
        }
    }
}
