/*
 * Holds the per-project output settings: the rounding step for results, decimal counts for several
 * groups of factors, the .NET format strings built from those counts, and the default row labels
 * of two valuation tables. Current reaches the instance of the open project through Datei.Instanz.
 * Changing a decimal count marks the project dirty through Datei.SetDirty. Changing the rounding
 * step instead asks Datei.Instanz.Information to recompute the result.
 */
using GEOwert.Mvvm;
using System.Xml.Serialization;

namespace GEOwert.Projekt
{
    public class GEOwertParameter : BindableBase
    {
        /// <summary>
        /// Reads through Datei.Instanz on each access, so it throws NullReferenceException while
        /// Datei.Instanz is null.
        /// </summary>
        public static GEOwertParameter Current => Datei.Instanz.Parameter;
        /// <summary>
        /// Starts empty; nothing in this class fills it.
        /// </summary>
        public string DateiVersion { get; set; } = "";

        private int _AusgabeRundung = 1000;
        private int _AnzahlNachkommastellenMultiplikator = 2;
        private int _AnzahlNachkommastellenLiegenschaftszins = 2;
        private int _AnzahlNachkommastellenSachwertFaktoren = 2;
        private int _AnzahlNachkommastellenAufUndAbzinsung = 3;

        /// <summary>
        /// Built on each read from the current count, e.g. a count of 2 gives "N2", which formats
        /// 1.5 as 1.50 or 1,50 depending on the culture.
        /// </summary>
        public string StringFormatFürFaktor => "N" + AnzahlNachkommastellenMultiplikator.ToString();
        /// <summary>
        /// Also uses the multiplier count. The P specifier multiplies by 100, so "P2" shows 0.035
        /// as 3.50 with a culture-dependent percent sign.
        /// </summary>
        public string StringFormatFürProzent => "P" + AnzahlNachkommastellenMultiplikator.ToString();
        /// <summary>
        /// Always one decimal, independent of every count in this class.
        /// </summary>
        public string StringFormatFürProzentEineNachkommastelle => "P1";
        public string StringFormatFürAufUndAbzinsung => "N" + AnzahlNachkommastellenAufUndAbzinsung.ToString();
        /// <summary>
        /// Always "N6", because AnzahlNachkommastellenLeibrentenUndBarwertfakoren is fixed at 6 and
        /// has no setter.
        /// </summary>
        public string StringFormatFürLeibrentenUndBarwertfakoren => "N" + AnzahlNachkommastellenLeibrentenUndBarwertfakoren.ToString();
        public string StringFormatFürLiegenschaftszins => "N" + AnzahlNachkommastellenLiegenschaftszins.ToString();
        public string StringFormatFürSachwertfaktor => "N" + AnzahlNachkommastellenSachwertFaktoren.ToString();

        /// <summary>
        /// Rundungsstufe der Ausgabe (100, 500, 1000, 10000 oder 100000), ungültige Werte werden auf 1000 gesetzt
        /// </summary>
        public int AusgabeRundung
        {
            get
            {
                // The getter repairs the field itself: a stored 250 is overwritten with 1000 and
                // returned, without marking the project dirty or raising a change.
                if (_AusgabeRundung != 100000 && _AusgabeRundung != 10000 && _AusgabeRundung != 1000
                    && _AusgabeRundung != 100 && _AusgabeRundung != 500)
                {
                    _AusgabeRundung = 1000;
                }
                return _AusgabeRundung;
            }
            set
            {
                // The setter accepts any number, and an invalid one is only replaced on the next
                // read. Recalculation runs only when SetDirtyProperty reports a change and
                // Datei.Instanz exists, so a value set while no project is loaded is just stored.
                if (SetDirtyProperty(ref _AusgabeRundung, value) && Datei.Instanz != null)
                {
                    Datei.Instanz.Information.ErgebnisNeuBerechnen();
                }
            }
        }

        /// <summary>
        /// Anzahl der Nachkommastellen bei den Multiplikatoren wie z.B. Alterswertminderungsfaktor, Bodenrichtwert, Bewirtschaftungskosten
        /// </summary>
        public int AnzahlNachkommastellenMultiplikator
        {
            get => _AnzahlNachkommastellenMultiplikator;
            set
            {
                // Only a reported change marks the project dirty, so assigning the same count
                // again has no further effect here.
                if (SetDirtyProperty(ref _AnzahlNachkommastellenMultiplikator, value))
                {
                    Datei.SetDirty();
                }
            }
        }

        /// <summary>
        /// Anzahl der Nachkommastellen beim Liegenschaftszins
        /// </summary>
        public int AnzahlNachkommastellenLiegenschaftszins
        {
            get => _AnzahlNachkommastellenLiegenschaftszins;
            set
            {
                if (SetDirtyProperty(ref _AnzahlNachkommastellenLiegenschaftszins, value))
                {
                    Datei.SetDirty();
                }
            }
        }

        /// <summary>
        /// Anzahl der Nachkommastellen bei den Sachwertfaktoren wei z.B. Regionalfaktoren, Modellkonformität, Alterswertminderungsfaktor, Anpassungsfaktoren für Außenanlagen und für sonstige Anlagen
        /// </summary>
        public int AnzahlNachkommastellenSachwertFaktoren
        {
            get => _AnzahlNachkommastellenSachwertFaktoren;
            set
            {
                if (SetDirtyProperty(ref _AnzahlNachkommastellenSachwertFaktoren, value))
                {
                    Datei.SetDirty();
                }
            }
        }
        /// <summary>
        /// Fixed at 6 and not stored, so it cannot differ between projects.
        /// </summary>
        public int AnzahlNachkommastellenLeibrentenUndBarwertfakoren => 6;

        /// <summary>
        /// Anzahl der Nachkommastellen bei den Auf und Abzinsungsfaktoren, den Endwerten, den Barwerten und den Renten
        /// </summary>
        public int AnzahlNachkommastellenAufUndAbzinsung
        {
            get => _AnzahlNachkommastellenAufUndAbzinsung;
            set
            {
                if (SetDirtyProperty(ref _AnzahlNachkommastellenAufUndAbzinsung, value))
                {
                    Datei.SetDirty();
                }
            }
        }
        /// <summary>
        /// Created with default labels and replaceable as a whole. The nested label classes are
        /// plain classes without change notification, so edits to their texts neither mark the
        /// project dirty nor refresh bindings.
        /// </summary>
        public GEOwertParameterBeschriftungen Beschriftungen { get; set; } = new GEOwertParameterBeschriftungen();

        public class GEOwertParameterBeschriftungen
        {
            public GEOwertParameterBeschriftungenSachwertverfahrensTabelle SachwertverfahrensTabelle { get; set; } = new GEOwertParameterBeschriftungenSachwertverfahrensTabelle();
            public GEOwertParameterBeschriftungeErtragswertverfahrensTabelle ErtragswertwertverfahrensTabelle { get; set; } = new GEOwertParameterBeschriftungeErtragswertverfahrensTabelle();
        }
        
        /// <summary>
        /// Default labels for the rows of the income value table, held as the numbered properties
        /// Eintrag1 to Eintrag14.
        /// </summary>
        public class GEOwertParameterBeschriftungeErtragswertverfahrensTabelle
        {
            public string Eintrag1 { get; set; } = "Jährlicher Rohertrag";
            public string Eintrag2 { get; set; } = "Bewirtschaftungskosten";
            public string Eintrag3 { get; set; } = "Jährlicher Reinertrag";
            public string Eintrag4 { get; set; } = "Bodenwertverzinsungsbetrag";
            public string Eintrag5 { get; set; } = "Reinertragsanteil der baulichen Anlagen";
            public string Eintrag6 { get; set; } = "Kapitalisierung (Barwertfaktor)";
            public string Eintrag7 { get; set; } = "Vorläufiger Ertragswert der baulichen Anlagen";
            public string Eintrag8 { get; set; } = "Bodenwert";
            public string Eintrag9 { get; set; } = "Vorläufiger Ertragswert";
            public string Eintrag10 { get; set; } = "Marktanpassung";
            public string Eintrag11 { get; set; } = "Marktangepasster vorläufiger Ertragswert";
            public string Eintrag12 { get; set; } = "Besondere objektspezifische Grundstücksmermale (BOG)";
            public string Eintrag13 { get; set; } = "Ertragswert";
            public string Eintrag14 { get; set; } = "Zu- oder Abschlag aus nicht marktüblichem Erbbauzins";
        }
        /// <summary>
        /// Labels for the asset value table, Eintrag1 to Eintrag11. Each is a plain string whose
        /// default text can be overwritten.
        /// </summary>
        public class GEOwertParameterBeschriftungenSachwertverfahrensTabelle
        {
            public string Eintrag1 { get; set; } = "vorläufiger Sachwert der baulichen Anlagen gesamt";
            public string Eintrag2 { get; set; } = "vorläufiger Sachwert der baulichen Außenanlagen und sonstige Anlagen";
            public string Eintrag3 { get; set; } = "Bodenwert";
            public string Eintrag4 { get; set; } = "vorläufiger Sachwert";
            public string Eintrag5 { get; set; } = "Multiplikation mit Sachwertfaktor";
            public string Eintrag6 { get; set; } = "Marktanpassung";
            public string Eintrag7 { get; set; } = "Marktangepasster vorläufiger Sachwert";
            public string Eintrag8 { get; set; } = "Berücksichtigung besonderer objektspezifischer Grundstücksmerkmale (BOG)";
            public string Eintrag9 { get; set; } = "Mehr- oder Minderwert aus nicht marktüblichem Erbbauzins";
            public string Eintrag10 { get; set; } = "Sachwert";
            public string Eintrag11 { get; set; } = "gerundeter Sachwert";
        }
    }
}
