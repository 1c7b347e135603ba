using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JallaTia.Data.TIM.Zeitkonto
{
    /// <summary>
    /// Verbindung zum PRIRILOR RS für das Zeitkonto (Anwesenheiten lesen und schreiben)
    /// </summary>
    public interface iPRIRILORRsVerbindung
    {
        Task<List<ZeitkontoEintrag>> GetPririlorBenutzerAnwesenheitAsync(int MitarbeiterId, DateTime Datum);
        /// <summary>
        /// Legt den Eintrag an oder ändert ihn; gibt seine Id zurück
        /// </summary>
        Task<int> AddOrUpdateBenutzerAnwesenheitAsync(ZeitkontoEintrag Eintrag);
    }

    /// <summary>
    /// Art eines Zeitkonto-Eintrags
    /// </summary>
    public enum eZeitArt
    {
        Anwesendheit = 0,
        Pause = 1
    }

    /// <summary>
    /// Status des Zeitkonto-Terminals, abgeleitet aus dem letzten Eintrag des Tages
    /// </summary>
    public enum eAktuellerStatus
    {
        NichtGestartet,
        InArbeit,
        InPause,
        Ende,
        undefiniert
    }
}
