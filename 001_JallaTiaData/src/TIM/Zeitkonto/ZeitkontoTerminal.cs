/*
 * Keeps the attendance entries of one employee for one date and drives clock-in and clock-out
 * against a database connection. Every stamping method writes through
 * AddOrUpdateBenutzerAnwesenheitAsync and then calls RefreshAsync, which clears DbEinträge and
 * reloads it, so afterwards the list holds what the database returns rather than the objects just
 * built. Status, start time and totals are computed on each read from that list, and its last
 * entry is taken as the current one. The constructor loads nothing, so RefreshAsync must run
 * before status is read or stamping is decided.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using IXRITRA.Logging;
using Serilog;

#nullable enable
namespace JallaTia.Data.TIM.Zeitkonto
{
    public class ZeitkontoTerminal
    {
        ILogger logger = Log.ForContext<ZeitkontoTerminal>();

        iPRIRILORRsVerbindung db = null;

        public eAktuellerStatus AktuellerStatus
        {
            get
            {
                // With no entries loaded the employee counts as not started; otherwise only the
                // last entry decides the status.
                if (DbEinträge.Any())
                {
                    ZeitkontoEintrag Eintrag = DbEinträge.Last();
                    // A closed last entry means clocked out, whatever its kind.
                    if (Eintrag.Ende.HasValue)
                        return eAktuellerStatus.Ende;
                    else
                    {
                        switch(Eintrag.Tätigkeit)
                        {
                            case eZeitArt.Anwesendheit:
                                return eAktuellerStatus.InArbeit;
                            case eZeitArt.Pause:
                                return eAktuellerStatus.InPause;
                        }
                    }
                }
                else
                   return eAktuellerStatus.NichtGestartet;

                // Reached only when the open last entry has a kind other than presence or break.
                return eAktuellerStatus.undefiniert;
            }
        }

        public TimeSpan GetArbeitszeit()
        {
           return GetEintragsZeit(eZeitArt.Anwesendheit);
        }
        public TimeSpan GetPausenzeit()
        {
            return GetEintragsZeit(eZeitArt.Pause);
        }

        /// <summary>
        /// Sums every entry of the given kind: closed entries add their Start-to-Ende span, and
        /// open ones add the time from Start to now, so the result grows while an entry is running.
        /// For example, 08:00–12:00 closed plus presence open since 12:30, read at 13:00, gives
        /// 4:30.
        /// </summary>
        private TimeSpan GetEintragsZeit(eZeitArt eintragsart)
        {
            TimeSpan arbeitszeit = new TimeSpan();
            foreach (ZeitkontoEintrag Eintrag in DbEinträge.Where(x => x.Tätigkeit == eintragsart))
            {
                if(Eintrag.Ende.HasValue)
                {
                    arbeitszeit=arbeitszeit.Add(Eintrag.GetZeitSpanne().Value);
                }
                else
                {   // Wenn noch nicht beendet, dann bis jetzt gezählt
                    var tmp = DateTime.Now.Subtract(Eintrag.Start);
                    arbeitszeit = arbeitszeit.Add(tmp);
                }

            }
            return arbeitszeit;
        }

        /// <summary>
        /// Am heutigem Tag Angemeldet seit
        /// </summary>
        public DateTime? AngemeldetSeit
        {
            get
            {
                if (DbEinträge.Any())
                {
                    // The start of the first loaded entry is taken, so the result depends on the
                    // order in which the database returns the entries.
                    return DbEinträge[0].Start;
                }
                else
                   return null;
            }
        }

        /// <summary>
        /// Der aktuelle Eintrag, der gültig ist
        /// </summary>
        public ZeitkontoEintrag? AktuellerEintrag
        {
            get
            {
                // Null when nothing is loaded.
                return DbEinträge.LastOrDefault();
            }
        }


        public DateTime Datum { get; private set; }
        public int MitarbeiterId { get; private set; }

        public ObservableCollection<ZeitkontoEintrag> DbEinträge { get; private set; } = new ObservableCollection<ZeitkontoEintrag>();

        public ZeitkontoTerminal(int MitarbeiterId, DateTime Datum, iPRIRILORRsVerbindung db = null)
        {
            // Without a passed connection, Datenbank.Current is used for all reads and writes.
            if (db == null) this.db = Datenbank.Current; else this.db = db; this.MitarbeiterId = MitarbeiterId;
            this.Datum = Datum;
        }

        /// <summary>
        /// Ist-Zeit
        /// </summary>
        public TimeSpan IstZeit
        {
            get
            {
                // TotalZeit holds only presence entries, and breaks are recorded as separate
                // entries between them. With 4:00 of presence and 0:30 of break the result is
                // 4:00, since the break was never counted in.
                return this.TotalZeit;
            }
        }

        /// <summary>
        /// Unlike GetArbeitszeit, counts only closed presence entries, so a running entry adds
        /// nothing until it is stamped out; 08:00–12:00 closed plus 12:30 still open gives 4:00.
        /// </summary>
        public TimeSpan TotalZeit
        {
            get
            {
                TimeSpan erg = new TimeSpan();
                foreach (ZeitkontoEintrag eintr in DbEinträge)
                {
                    if (eintr.Ende.HasValue)
                    {
                        var zeitsp = eintr.GetZeitSpanne();
                        if (zeitsp.HasValue)
                        {
                            switch (eintr.Tätigkeit)
                            {
                                case eZeitArt.Anwesendheit:
                                    erg = erg.Add(zeitsp.Value);
                                    break;
                            }
                        }
                    }
                }
                return erg;
            }
        }
        /// <summary>
        /// Counts only closed break entries, while GetPausenzeit also counts an open break up to
        /// now.
        /// </summary>
        public TimeSpan Pausenzeit
        {
            get
            {
                TimeSpan erg = new TimeSpan();
                foreach (ZeitkontoEintrag eintr in DbEinträge)
                {
                    if (eintr.Ende.HasValue)
                    {
                        var zeitsp = eintr.GetZeitSpanne();
                        if (zeitsp.HasValue)
                        {
                            switch (eintr.Tätigkeit)
                            {
                                case eZeitArt.Pause:
                                    erg = erg.Add(zeitsp.Value);
                                    break;
                            }
                        }
                    }
                }
                return erg;
            }
        }

        public async Task RefreshAsync()
        {
            try
            {
              logger.TraceStart("RefreshAsync");
              // Clearing keeps the same ObservableCollection instance, so subscribers to its
              // change events see a reset followed by one add per loaded entry instead of losing
              // their subscription.
              if(DbEinträge == null)
              {
                    DbEinträge = new ObservableCollection<ZeitkontoEintrag>();
              }
              else
              {   
                   DbEinträge.Clear();
              }

              // A null result leaves the list empty.
              var itms = await this.db.GetPririlorBenutzerAnwesenheitAsync(MitarbeiterId, Datum);
              if(itms!=null)
              {
                foreach(ZeitkontoEintrag itm in itms)
                {
                    DbEinträge.Add(itm);
                }
              }
            }
            catch(Exception ex)
            {
                // Any failure is logged and swallowed, so the caller gets a completed task while
                // the list may stay empty after being cleared.
                logger.Error(ex);
            }
        }

        public async Task EinstempelnAsync(DateTime uhrzeit)
        {
            ObservableCollection<ZeitkontoEintrag> Einträge = this.DbEinträge;

            // Clock-in happens only when nothing is loaded or the last entry is closed; with an
            // open last entry the call just reloads.
            if (!Einträge.Any() || Einträge.Last().Ende != null)
            {
                DateTime Now = uhrzeit;

                // ggf. Pause einfügen
                var letzterEintrag = this.DbEinträge.LastOrDefault();
                // The gap between the previous clock-out and this clock-in is stored as a closed
                // break; out at 12:00 and in at 12:30 adds a 12:00–12:30 break before the new
                // presence entry.
                if(letzterEintrag!=null && letzterEintrag.Ende.HasValue)
                {
                    ZeitkontoEintrag PauseEintrag = new ZeitkontoEintrag();
                    PauseEintrag.BenutzerId = MitarbeiterId;
                    PauseEintrag.Start = letzterEintrag.Ende.Value;
                    PauseEintrag.Ende = Now;
                    PauseEintrag.Tätigkeit = eZeitArt.Pause;
                    PauseEintrag.Id = await db.AddOrUpdateBenutzerAnwesenheitAsync(PauseEintrag);
                }

                //  jetzt den aktuellen Eintrag einfügen
                ZeitkontoEintrag Eintrag = new ZeitkontoEintrag();
                Eintrag.BenutzerId = MitarbeiterId;
                Eintrag.Start = Now;
                Eintrag.Tätigkeit = eZeitArt.Anwesendheit;
                // The new presence entry has no Ende, so it stays open until AusstempelnAsync
                // closes it.
                Eintrag.Id = await db.AddOrUpdateBenutzerAnwesenheitAsync(Eintrag);
            }

            await RefreshAsync();
        }

        public async Task EinstempelnAsync()
        {
            // Combines the stored date with the current time of day, so stamping for another date
            // uses that date at the current clock time.
            await EinstempelnAsync(Datum.Date.Add(DateTime.Now.TimeOfDay));
        }

        public async Task AusstempelnAsync()
        {
            // Uses the full current timestamp rather than Datum with the time of day.
            await AusstempelnAsync(DateTime.Now);
        }


        public async Task AusstempelnAsync(DateTime datumUhrzeit)
        {
            ObservableCollection<ZeitkontoEintrag> Einträge = this.DbEinträge;

            // An empty list or a closed last entry leads to nothing but the reload.
            var Eintrag = Einträge.LastOrDefault();
            if (Eintrag!=null)
            {
                // normal ein Eintrag wird beendet
                if (!Eintrag.Ende.HasValue && Eintrag.Tätigkeit == eZeitArt.Anwesendheit)
                {
                    // Setting Ende and saving closes the running presence entry, which ends the
                    // working period.
                    Eintrag.Ende = datumUhrzeit;
                    Eintrag.Id = await db.AddOrUpdateBenutzerAnwesenheitAsync(Eintrag);
                }
                else if(!Eintrag.Ende.HasValue && Eintrag.Tätigkeit == eZeitArt.Pause)
                {
                    // vor der Pausenzeit muss eine Endezeit bestimmt werden für den zuletzt körrekten Eintrag
                    Eintrag.Ende = datumUhrzeit;
                    Eintrag.Id = await db.AddOrUpdateBenutzerAnwesenheitAsync(Eintrag);                    

                    // zum Ende wird eine neue Zeit bestimmt zur Wiederaufnahem der körrekten Zeit
                    Eintrag = new ZeitkontoEintrag();
                    Eintrag.BenutzerId = MitarbeiterId;
                    Eintrag.Start = datumUhrzeit;
                    Eintrag.Ende = datumUhrzeit;
                    Eintrag.Tätigkeit = eZeitArt.Anwesendheit;
                }
            }

            await RefreshAsync();            
        }
    }


}
