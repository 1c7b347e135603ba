/*
 * Serializable data-contract types that describe a workflow as pages holding columns, columns
 * holding tasks, and each task holding two fields. Each level keeps its children in a list that
 * starts empty. A task's heading and colour are not stored; they are computed on each read from
 * its two fields. All three field strings default to empty, never null.
 */
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag.DORRENIX_Auftrag_Beteiligter;
using Serilog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.Http;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag.DORRENIX_Ablaufdaten
{
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Ablaufdaten_Seite
    {
        [DataMember()]
        public string Bezeichnung { get; set; }
        /// <summary>
        /// Returns the bare label, so a page with no Bezeichnung shows as null.
        /// </summary>
        public override string ToString()
        {
            return Bezeichnung;
        }
        [DataMember()]
        public List<DORRENIX_Ablaufdaten_Spalte> Spalten { get; set; } = new List<DORRENIX_Ablaufdaten_Spalte>();
        public DORRENIX_Ablaufdaten_Seite()
        {
        }
    }

    [Serializable()]
    [DataContract()]
    public class DORRENIX_Ablaufdaten_Spalte
    {
        [DataMember()]
        public int Index { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }

        [DataMember()]
        public List<DORRENIX_Ablaufdaten_Aufgabe> Aufgaben { get; set; } = new List<DORRENIX_Ablaufdaten_Aufgabe>();
        public DORRENIX_Ablaufdaten_Spalte()
        { }
    }
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Ablaufdaten_Aufgabe
    {
        [DataMember()]
        public int Index { get; set; }
        /// <summary>
        /// Not a DataMember, so the value is computed each time. It prefers Feld1 and falls back to
        /// Feld2. Both start as new instances, so the "unbekannt" branch is reached only when both
        /// fields have been set to null.
        /// </summary>
        public string Überschrift
        {
            get
            {
                if (this.Feld1 != null)
                {

                    return Feld1.Überschrift;
                }
                else if (this.Feld2 != null)
                {
                    return Feld2.Überschrift;

                }
                else
                {
                    return "unbekannt";
                }
            }
        }
        [DataMember()]
        public bool MaskenSpaltenFelderSubErledigungsFeldErzwingen { get; set; }

        /// <summary>
        /// Computed, not stored. With both fields present: Feld2 filled gives (132,255,132);
        /// otherwise Feld1 filled gives (255,255,131); otherwise (255,194,131). With only Feld1
        /// present: empty gives (255,194,131), filled gives (132,255,132). Whitespace counts as
        /// empty. If Feld1 is null, the result is the default Color.
        /// </summary>
        public System.Drawing.Color Farbe
        {
            get
            {
                if (this.Feld1 != null && Feld2 != null)
                {
                    if (!string.IsNullOrWhiteSpace(this.Feld2.Wert))
                    {
                        return Color.FromArgb(132, 255, 132);
                    }
                    else if (!string.IsNullOrWhiteSpace(this.Feld1.Wert))
                    {
                        return Color.FromArgb(255, 255, 131);
                    }
                    else
                    {
                        return Color.FromArgb(255, 194, 131);
                    }
                }
                else if (this.Feld1 != null)
                {
                    if (string.IsNullOrWhiteSpace(this.Feld1.Wert))
                    {
                        return Color.FromArgb(255, 194, 131);
                    }
                    else
                    {
                        return Color.FromArgb(132, 255, 132);
                    }
                }
                // Reached when Feld1 is null, whether or not Feld2 is set.
                return new Color();
            }
        }
        [DataMember()]
        public DORRENIX_Ablaufdaten_Feld Feld1 { get; set; } = new DORRENIX_Ablaufdaten_Feld();
        [DataMember()]
        public DORRENIX_Ablaufdaten_Feld Feld2 { get; set; } = new DORRENIX_Ablaufdaten_Feld();
    }
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Ablaufdaten_Feld
    {
        [DataMember()]
        public string Wert
        {
            get { return _Wert; }
            set { _Wert = value; }
        }
        private string _Wert = "";
        [DataMember()]
        public string Beschreibung { get; set; } = "";
        [DataMember()]
        public string Überschrift { get; set; } = "";
        [DataMember()]
        public string Feldname { get; set; } = "";

    }
}
