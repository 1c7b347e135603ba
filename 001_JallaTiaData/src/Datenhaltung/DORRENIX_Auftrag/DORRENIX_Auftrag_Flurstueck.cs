/*
 * Serializable land parcel of an order, identified by land, district, Flur, parcel number and
 * subdivision, with its land-register sheets and a coordinate. One constructor splits a parcel
 * index string into those parts. The owner text, status label and colour are computed from the
 * stored data and are not serialized.
 */
using JallaTia.Data.Datenhaltung;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;


namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag
{
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Auftrag_Flurstueck
    {
        [DataMember()]
        public List<DORRENIX_Flurstueck_Grundbuch> Grundbücher { get; set; } = new List<DORRENIX_Flurstueck_Grundbuch>();
        [DataMember()]
        public string Land { get; set; } = "";
        [DataMember()]
        public string Gemarkung { get; set; } = "";
        [DataMember()]
        public string Flur { get; set; } = "";
        [DataMember()]
        public string Flurstück { get; set; } = "";
        [DataMember()]
        public string Zerlegung { get; set; } = "";
        [DataMember()]
        public string Lage { get; set; } = "";
        [DataMember()]
        public string Fläche { get; set; } = "";
        /// <summary>
        /// Every new parcel starts with a coordinate in the ETRS system.
        /// </summary>
        [DataMember()]
        public Koordinate Koordinate { get; set; } = new Koordinate(Koordinate.KoordSystem.ETRS);

        public DORRENIX_Auftrag_Flurstueck() : base()
        {
        }
        /// <summary>
        /// Expects at least three '-'-separated parts, and the third part must contain '/'.
        /// Otherwise the indexing throws, as does a first part shorter than two characters.
        /// </summary>
        public DORRENIX_Auftrag_Flurstueck(string Flurindex)
        {
            var w = Flurindex.Split('-');
            // A 7-character first part with a '?' or '%' prefix loses that prefix, so "%051234"
            // becomes "051234". It then no longer matches the 5-character case below.
            if (w[0].Length == 7 & (w[0].StartsWith("?") | w[0].StartsWith("%"))) w[0] = w[0].Substring(1);
            // A 5-character first part with a '?' or '%' prefix leaves Land empty; any other first
            // part uses its first two characters as Land.
            if (w[0].Length == 5 & (w[0].StartsWith("?") | w[0].StartsWith("%")))
            {
            }
            else
            {
                Land = w[0].Remove(2, w[0].Length - 2);
            }
            if (w[0].Length == 5 & (w[0].StartsWith("?") | w[0].StartsWith("%")))
            {
                // Worked example: "?1234" drops the prefix, so Gemarkung becomes "1234" before
                // Funktionen.VB_Val.
                Gemarkung = w[0].Remove(0, 1);
            }
            else
            {
                // Worked example: "051234-001-00012/003" gives Land "05", Gemarkung "1234", Flur
                // "001", Flurstück "00012" and Zerlegung "003". Each of these except Land then
                // passes through Funktionen.VB_Val.
                Gemarkung = w[0].Remove(0, 2);
            }

            Gemarkung = Funktionen.VB_Val(Gemarkung);

            Flur = w[1];
            Flur = Funktionen.VB_Val(Flur);
            Flurstück = Funktionen.VB_Val(w[2].Split('/')[0]);
            Zerlegung = w[2].Split('/')[1];
            Zerlegung = Funktionen.VB_Val(Zerlegung);

        }

        [DataMember()]
        public string AlkisKennzeichen { get; set; }


        public string GemarkungsAnzeige
        {
            get
            {
                return Land + " " + Gemarkung;
            }
        }
        /// <summary>
        /// Flattens the owners of all land-register sheets, drops blank names, removes duplicates
        /// and joins the rest with ", ". With no sheets the result is "".
        /// </summary>
        public string Eigentümer
        {
            get
            {
                var w = Grundbücher.SelectMany(Buch => Buch.Eigentümer, (Buch, x) => new { Buch, x }).Where(s => string.IsNullOrWhiteSpace(s.x.Name) == false).Select(Adress => Adress.x.Name).Distinct().ToArray();
                return string.Join(", ", w);
            }
        }

        [DataMember()]
        public eStatus Status { get; set; }
        public enum eStatus
        {
            ALT = 0,
            NEU = 1,
            ANGRENZEND = 2,
        }
        /// <summary>
        /// Returns the enum member's name; an undefined numeric status falls back to "ALT".
        /// </summary>
        public string StatusAnzeige
        {
            get
            {
                switch (Status)
                {
                    case eStatus.ALT:
                        return Enum.GetName(typeof(eStatus), eStatus.ALT);

                    case eStatus.ANGRENZEND:
                        return Enum.GetName(typeof(eStatus), eStatus.ANGRENZEND);

                    case eStatus.NEU:
                        return Enum.GetName(typeof(eStatus), eStatus.NEU);
                    default:
                        return Enum.GetName(typeof(eStatus), eStatus.ALT);
                }
            }
        }

        /// <summary>
        /// ALT and undefined values give black, ANGRENZEND gives blue, NEU gives red.
        /// </summary>
        public Color Farbe
        {
            get
            {
                switch (Status)
                {
                    case eStatus.ALT:
                        return Color.Black;

                    case eStatus.ANGRENZEND:
                        return Color.Blue;
                    case eStatus.NEU:
                        return Color.Red;
                    default:
                        return Color.Black;
                }
            }
        }
    }
}
