/*
 * Builds per-customer export data used for search and for yearly maintenance billing. KundenExport
 * pairs a customer with its serial numbers, and SeriennummerExport pairs one serial number with
 * its purchases and activations. Wartungskosten walks the months of the current calendar year with
 * a running licence count taken from the purchases. It prices each month through
 * BerechneMonatsPreis and merges runs of equal licence counts through GetDatenzeilen. The
 * resulting Wartung renders itself with GetRng as semicolon-separated invoice lines in UTF-8.
 */
using IXRITRA.Funktionen.WebApi.Lizenz.Datenbank;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace IXRITRA.Funktionen.WebApi.Lizenz.Austausch
{
    /// <summary>
    /// Kunde and Seriennummern are dereferenced without null checks, so both must be set before any
    /// member below is used.
    /// </summary>
    public class KundenExport
    {
        public Kunde Kunde { get; set; }

        public ObservableCollection<SeriennummerExport> Seriennummern { get; set; }

        /// <summary>
        /// Gibt an ob alle Käufe über Wartungsverträge bzw. Upgrade abgedeckt sind.
        /// </summary>
        public bool WartungsvertragFehlt
        {
            // Only the first serial number's purchases are inspected: the result is true when it
            // has a purchase with HatVertrag false, and false when there are no serial numbers or
            // the first one has no purchases.
            get
            {
                if(Seriennummern.Any())
                {
                    if(Seriennummern.FirstOrDefault().Käufe.Any())
                    {
                        if(Seriennummern.FirstOrDefault().Käufe.Where(k=>k.HatVertrag==false).Any())
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Prüft ob der KundenExport mit zugeordneten Seriennummer, Kunde, email Adresse, von dem ausgewerteten Text, der Beschreibung entspricht.
        /// </summary>
        public bool EntsprichtFilter(string Suchbegriff)
        {
            // Matching is case-insensitive substring containment. Suchbegriff and every text
            // compared must be non-null, since ToLower is called on each.
            Suchbegriff=Suchbegriff.ToLower();
            
            if(Kunde.KundeBezeichnung.ToLower().Contains(Suchbegriff.ToLower()) || Kunde.EMail.ToLower().Contains(Suchbegriff.ToLower()))
            {
                return true;
            }

            // The first hit returns true. Activations are checked whether or not they were
            // deactivated.
            foreach(var sn in Seriennummern)
            {
                if(sn.SN.Schlüssel.ToLower().Contains(Suchbegriff) || sn.SN.Beschreibung.ToLower().Contains(Suchbegriff))
                {
                    return true;
                }
                foreach(var akt in sn.Aktivierungen)
                {
                    if(akt.Computername.ToLower().Contains(Suchbegriff)||akt.Fingerprint.ToLower().Contains(Suchbegriff))
                    {
                        return true;

                    }
                }

            }


            return false;
        }

    }

    public class SeriennummerExport
    {
        public Seriennummer SN { get; set; }

        public ObservableCollection<Kauf> Käufe { get; set; }

        /// <summary>
        /// For GEOWert, a count of two or more sets a base of 49, and each licence beyond two adds
        /// 19. A floating licence adds 19 once when the count is above 0. Example: 4 licences with
        /// floating give 49 + 2*19 + 19 = 106. With 1 licence and no floating, the price stays 0.
        /// </summary>
        private MonatsPreisErgebnis BerechneMonatsPreis(int Anzahl)
        {
            MonatsPreisErgebnis ergebnis = new MonatsPreisErgebnis();
            if (SN.ProgrammId == Seriennummer.eProgrammId.GEOWert)
            {
                if (Anzahl >= 2)
                {
                    ergebnis.MonatsPreis = 49;

                    if (Anzahl == 2)
                    {
                        ergebnis.PositionsText = "2 Lizenzen zu je monatl. " + ergebnis.MonatsPreis.ToString("C");
                    }
                    else
                    {
                        ergebnis.PositionsText = "Die ersten 2 Lizenzen zu je monatl. " + ergebnis.MonatsPreis.ToString("C");
                    }
                }
                if (Anzahl > 2)
                {
                    ergebnis.MonatsPreis += (Anzahl - 2) * 19;
                    ergebnis.PositionsText += string.Format("<crlf>zzgl. {0} Lizenzen zu je monatl. {1}", Anzahl - 2, (19).ToString("C"));
                }

                if (SN.FloatingLizenz && Anzahl > 0)
                {
                    ergebnis.MonatsPreis += 19;
                    ergebnis.PositionsText += "<crlf>zzgl. floating Lizenz zu monatl. " + (19).ToString("C");
                }

                // The total is appended only when extra licences or a floating licence add parts
                // to the text.
                if(SN.FloatingLizenz || Anzahl>2)
                {
                    ergebnis.PositionsText += "     Gesamt monatl. " + ergebnis.MonatsPreis.ToString("C");
                }
                
            }
            else if (SN.ProgrammId == Seriennummer.eProgrammId.DORRENIX)
            {
                // These programs leave PositionsText null. DORRENIX charges IndividualPreis once
                // for any positive count, while the next two multiply it by the count.
                if (Anzahl > 0)
                {
                    ergebnis.MonatsPreis = SN.IndividualPreis;
                }
            }
            else if (SN.ProgrammId == Seriennummer.eProgrammId.Fassadenauswertung)
            {
                if (Anzahl > 0)
                {
                    ergebnis.MonatsPreis = SN.IndividualPreis * Anzahl;
                }
            }
            else if (SN.ProgrammId == Seriennummer.eProgrammId.GEOmobile2)
            {
                if (Anzahl > 0)
                {
                    ergebnis.MonatsPreis = SN.IndividualPreis * Anzahl;
                }
            }

            return ergebnis;
        }


        /// <summary>
        /// Returns a list with exactly one Wartung labelled with Jahr. The months priced are those
        /// of DateTime.Now.Year, and Jahr is not used to choose them.
        /// </summary>
        public IEnumerable<Wartung> Wartungskosten(int Jahr)
        {

            List<Wartung> wartungLst = new List<Wartung>();

            Wartung wartung = new Wartung(Jahr);
            wartung.MwStSatz = "0,19";

            List<WartungZeile> zeilenLst = new List<WartungZeile>();
            
            DateTime vonDatum = new DateTime(DateTime.Now.Year, 1, 1);

            // Anzahl der Lizenzen zu Beginn des Jahres berechnen.
            int akt = Käufe.Where(x => x.Datum < vonDatum).Sum(x => x.Anzahl);

            for (int idx = 0; idx < 12; idx++)
            {
                // dt2 is the first day of the next month, so each month covers the half-open range
                // from its first day up to dt2.
                DateTime dt2 = new DateTime(vonDatum.Year, 1 + idx, 1).AddMonths(1);

                int akt2 = Käufe.Where(x => x.Datum >= new DateTime(vonDatum.Year, 1 + idx, 1) && x.Datum < dt2).Sum(x => x.Anzahl);

                // The count is cumulative, so a purchase in March counts from March through
                // December.
                akt += akt2;
                
                var ergebnis = BerechneMonatsPreis(akt);

                // Months priced at 0 produce no row, for example a GEOWert serial with one licence
                // and no floating licence.
                if(ergebnis.MonatsPreis>0)
                {
                    zeilenLst.Add(new WartungZeile() { Lizenzen = akt, Monat = idx + 1, Netto = ergebnis.MonatsPreis });

                    if(akt==1)
                    {
                        zeilenLst.Last().Bezeichnung = "Lizenz";
                    }
                    else
                    {
                        zeilenLst.Last().Bezeichnung = "Lizenzen";
                    }



                    // For floating GEOWert serials every month gets this label, so all of them
                    // fall into one group in GetDatenzeilen.
                    if (SN.FloatingLizenz && SN.ProgrammId==Seriennummer.eProgrammId.GEOWert)
                    {
                        zeilenLst.Last().Bezeichnung= "als floating Lizenz";
                    }

                    zeilenLst.Last().PositionsText = ergebnis.PositionsText;
                }


            }

            wartung.DatenZeilen.AddRange(GetDatenzeilen(zeilenLst));


            wartungLst.Add(wartung);

            return wartungLst;
        }


        /// <summary>
        /// Methode um Datenzeilen zusammenzufassen.
        /// </summary>
        private List<WartungZeile> GetDatenzeilen(List<WartungZeile> lstZeile)
        {
            // Rows are grouped by Bezeichnung, keeping month order, and runs with equal Lizenzen
            // are merged. Each merged row gets Monat as the first month, Monat2 as the last, the
            // summed Netto and the last PositionsText. Example: 2 licences in months 1 to 3 at 49
            // each give Monat 1, Monat2 3, Netto 147.
            List<WartungZeile> ergebnisLst = new List<WartungZeile>();

            foreach(var gZ in lstZeile.GroupBy(x=>x.Bezeichnung))
            {
                WartungZeile newZ = new WartungZeile();

                newZ.Bezeichnung = gZ.Key;

                foreach(var z in gZ)
                {
                    if(newZ.Lizenzen==0 || newZ.Lizenzen==z.Lizenzen)
                    {
                        newZ.Lizenzen = z.Lizenzen;
                        if(newZ.Monat==0)
                        {
                            newZ.Monat = z.Monat;
                        }
                        newZ.Monat2 = z.Monat;
                        newZ.Netto += z.Netto;
                        newZ.PositionsText = z.PositionsText;
                    }
                    else
                    {
                        // When the count changes, the finished row is emitted and the incoming row
                        // object itself becomes the accumulator. Its Monat2 therefore stays 0
                        // until a later row with the same count is merged into it.
                        ergebnisLst.Add(newZ);
                        newZ = z;
                    }
                }

                ergebnisLst.Add(newZ);
            }
            return ergebnisLst;
        }

        public ObservableCollection<Aktivierung> Aktivierungen { get; set; }

        public override string ToString()
        {
            return SN.Beschreibung;
        }


        public class Wartung
        {
            public int Jahr { get; }

            /// <summary>
            /// The rate is written verbatim into every export line, hence the comma form.
            /// </summary>
            public string MwStSatz { get; set; } = "0,19";

            public List<WartungZeile> DatenZeilen { get; set; } = new List<WartungZeile>();


            public Wartung(int Jahr)
            {
                this.Jahr = Jahr;
            }

            /// <summary>
            /// Writes an RParameter line, an Empfaenger line and a header TBS line, then one TBS
            /// line per row with positive Netto. The parameter Jahr hides the property of the same
            /// name. DatenZeilen must be non-empty, because Last throws on an empty list, and each
            /// Monat must lie in 1 to 12 for the DateTime constructor.
            /// </summary>
            public byte[] GetRng(string ProgrammName, int Jahr, string RgNr, string emailEmpfänger)
            {
                StringBuilder sb = new StringBuilder();

                //Zeile 1 
                sb.Append("RParameter;");
                sb.Append("0;");    // Inaktive Zahlungsmetode abziehen
                sb.Append(";");
                sb.Append(RgNr + ";");
                sb.Append("1;");    // vorzeitige Zahlung abziehen
                sb.Append("0;");    // Selbstfälliger Zahlungsrabatt
                sb.Append(DateTime.Now.ToShortDateString() + ";");
                sb.Append(DateTime.Now.AddDays(14).ToShortDateString() + ";"); //Fälligkeitsdatum - 14 Tage ab heute
                sb.Append(MwStSatz + ";");
                sb.Append("; ");     // excelfile
                sb.Append("; ");     //backgroundOptions
                sb.Append(";");  //storno
                sb.Append(";");  // Original Rechnungsname
                sb.Append(";");  // Original Rechnungsdatum
                sb.Append("0;");  // Status
                sb.AppendLine();

                // Zeile 2
                sb.Append("Empfaenger;");
                sb.Append("2;");  // Zahlungsmethode 2=Banküberweisung
                sb.Append(emailEmpfänger + ";"); // EMail Adresse bzw. drucken=1
                sb.AppendLine();

                // Zeile 3
                sb.Append("TBS;");
                sb.Append(";"); // Beschreibung (SubItens)


                // The larger of Monat and Monat2 is taken because rows carried over unmerged by
                // GetDatenzeilen keep Monat2 at 0.
                int bisMonat = DatenZeilen.Last().Monat;

                if(DatenZeilen.Last().Monat2>bisMonat)
                {
                    bisMonat = DatenZeilen.Last().Monat2;
                }

                string RechnungsBeschreibung = "";



                RechnungsBeschreibung = new DateTime(Jahr, DatenZeilen[0].Monat, 1).ToString("MMMM") + " - " + new DateTime(Jahr, bisMonat, 1).ToString("MMMM");



                RechnungsBeschreibung = ProgrammName + ", Abrechnungsjahr " + Jahr.ToString();







                sb.Append("{\\b " + RechnungsBeschreibung.Trim() + "};");  //Artikelbezeichnung - Text in der Rechnung
                sb.Append("0;");  // rabatt, kann auch für einzelne Positionen definier werden.
                sb.Append("1;");  //Artikelnummer
                sb.Append(";"); //Preistabelle
                sb.Append(MwStSatz + ";");
                sb.Append("GEOWert;");
                sb.Append(";");

                foreach(var r in DatenZeilen)
                {
                    if(r.Netto>0)
                    {
                        sb.AppendLine();

                        sb.Append("TBS;");
                        sb.Append(";");

                        // Month names come from the current culture. A range is shown only when
                        // Monat2 lies after Monat.
                        string tmpBis = new DateTime(Jahr, r.Monat, 1).ToString("MMMM");

                        if(r.Monat2>r.Monat)
                        {
                            tmpBis += " - " + new DateTime(Jahr, r.Monat2, 1).ToString("MMMM");
                        }

                        tmpBis= "{\\b " + tmpBis + "}";

                        // Rows without PositionsText, which is the case for programs other than
                        // GEOWert, show the count and label instead, for example "3 Lizenzen".
                        if (string.IsNullOrWhiteSpace(r.PositionsText))
                        {
                            sb.Append(tmpBis+"<crlf>" + r.Lizenzen.ToString() + " " + r.Bezeichnung + ";");
                        }
                        else
                        {
                            sb.Append(tmpBis + "<crlf>" + r.PositionsText + ";");

                        }
                        // The "#.##" format rounds to at most two decimals and drops trailing
                        // zeros, so 147 prints as "147". The decimal separator follows the current
                        // culture.
                        sb.Append(r.Netto.ToString("#.##") + ";"); //Preis
                        sb.Append("1;");  //Artikelnummer
                        sb.Append(";"); //Preistabelle
                        sb.Append(MwStSatz + ";");
                        sb.Append("GEOWert;");
                        sb.Append(";");
                    }
                }


                // Encoding.UTF8.GetBytes writes no byte order mark.
                return  System.Text.Encoding.UTF8.GetBytes(sb.ToString());
            }



            public decimal Wartungskosten => DatenZeilen.Sum(x => x.Netto);
        }

        /// <summary>
        /// A single invoice position. Monat2 is set only when later months have been merged into
        /// the row.
        /// </summary>
        public class WartungZeile
        {
            public int Monat { get; set; }

            public int Monat2 { get; set; }

            public int Lizenzen { get; set; }

            public decimal Netto { get; set; }

            public string Bezeichnung { get; set; } = "Lizenzen";

            public string PositionsText { get; set; }
        }
    }

    public class MonatsPreisErgebnis
    {
        public decimal MonatsPreis { get; set; }
        public string PositionsText { get; set; }
    }
}
