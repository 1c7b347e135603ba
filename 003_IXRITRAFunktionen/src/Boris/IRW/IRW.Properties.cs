namespace IXRITRA.Funktionen.Boris.IRW
{
    /// <summary>
    /// Attributes of one reference value in the IRW response. All of them are strings, so numbers
    /// and dates have to be parsed by the caller.
    /// </summary>
    public class Properties
    {
        /// <summary>
        /// type 1-7
        /// </summary>
        public string Nutzungsart
        {
            // Derived from teilma. Any code outside "1" to "7", including null, gives "unbekannt".
            get
            {
                switch (teilma)
                {
                    case "1":
                        return "Eigentumswohnungen";
                    case "2":
                        return "Ein- und Zweifamilienhäuser freistehend";
                    case "3":
                        return "Reihen- und Doppelhäuser";
                    case "4":
                        // The embedded line break is part of the text that is returned.
                        return "Mehrfamilienhäuser mit bis zu 20 % \ngewerblichem Anteil";
                    case "5":
                        return "gemischt-genutzte Gebäude";
                    case "6":
                        return "Büro-/Geschäftsgebäude";
                    case "7":
                        return "Gewerbe/ Industrie";
                    default:
                        return "unbekannt";
                }
            }
        }
        public string name_irw { get; set; }
        /// <summary>
        /// Stichtag Irw Bearbeitung in JJJJMMTT
        /// </summary>
        public string beit { get; set; }

        /// <summary>
        /// GFZ Bereich Immobilienrichtwert, falls im Bereich Zwischenwerte notwendig
        /// </summary>
        public string gbrei { get; set; }
        public string gstand { get; set; }
        public string gasl { get; set; }
        public string akl { get; set; }
        public string denks { get; set; }
        /// <summary>
        /// sonstige gesicherte Ergenisse der letzten Kaufpreisensammlung in €
        /// </summary>
        public string gesl { get; set; }
        public string numz { get; set; }
        public string bveru { get; set; }
        public string gflae { get; set; }
        public string bem { get; set; }
        public string mgrad { get; set; }
        public string ranz { get; set; }
        public string ganu { get; set; }
        public string geant { get; set; }
        public string gebiet { get; set; }
        public string genu { get; set; }

        /// <summary>
        /// Anzahl Wohnungseinheiten im Bereich: bei Teilmarktzonen aus GBD und BBIII 2021_03_11: 1.Tausenderstelle Art, 2.Tausenderstelle Nutzung
        /// </summary>
        public string wnum { get; set; }
        public string grda { get; set; }
        public string garstp { get; set; }
        public string udok { get; set; }
        public string gena { get; set; }
        public string rnd { get; set; }
        public string gart { get; set; }
        public string gabe { get; set; }
        public string wolakl { get; set; }
        public string anzg { get; set; }
        public string miets { get; set; }
        public string alterj { get; set; }

        /// <summary>
        /// Nachrichtlicher Wert
        /// </summary>
        public string wart { get; set; }
        public string brwtyp { get; set; }
        public string aufzug { get; set; }
        public string egart { get; set; }
        public string veran { get; set; }

        /// <summary>
        /// Dachgeschoss ausgebaut [X/-]
        /// </summary>
        public string dga { get; set; }

        /// <summary>
        /// Freisitz [X/-]
        /// </summary>
        public string frei { get; set; }
        public string bgf { get; set; }
        public string gema { get; set; }

        /// <summary>
        /// Ortsteil/ Lage
        /// </summary>
        public string ortst { get; set; }

        /// <summary>
        /// Flächenanpassung
        /// </summary>
        public string flae { get; set; }
        public string jrohnf { get; set; }

        /// <summary>
        /// Optik [SCHL]
        /// </summary>
        public string optik { get; set; }

        /// <summary>
        /// Behinderteneinrichtungen/Außenbereich [X/-]
        /// </summary>
        public string behing { get; set; }

        /// <summary>
        /// Baujahr [JJJJ]
        /// </summary>
        public string bj { get; set; }

        /// <summary>
        /// Baukosten [€]
        /// </summary>
        public string bk { get; set; }

        /// <summary>
        /// Immissionen [X/-]
        /// </summary>
        public string immis { get; set; }

        /// <summary>
        /// Balkone/Loggial [X/-]
        /// </summary>
        public string bowl { get; set; }

        /// <summary>
        /// Brache vorhanden
        /// </summary>
        public string brechv { get; set; }
        public string mtyp { get; set; }
        public string whnla { get; set; }
        public string gesla { get; set; }
        public string farbe { get; set; }

        /// <summary>
        /// Tageslichtbad
        /// </summary>
        public string tagbad { get; set; }
        public string hgeld { get; set; }
        public string datenmodell { get; set; }

        /// <summary>
        /// Immobilienrichtwert
        /// </summary>
        public string imrw { get; set; }
        public string xwert { get; set; }

        /// <summary>
        /// Teilmarktzone
        /// </summary>
        public string teilma { get; set; }
      
        /// <summary>
        /// Nutzfläche
        /// </summary>
        public string nuzfl { get; set; }

        /// <summary>
        /// Keller vorhanden
        /// </summary>
        public string keller { get; set; }

        /// <summary>
        /// gemittelter Anteil am Grundstück
        /// </summary>
        public string gela { get; set; }

        /// <summary>
        /// Objektgröße [m²]
        /// </summary>
        public string objgr { get; set; }
        
        /// <summary>
        /// Mieteinnahmen pro M²
        /// </summary>
        public string ywert { get; set; }

        /// <summary>
        /// Baugrundstück
        /// </summary>
        public string baugp { get; set; }
        
        /// <summary>
        /// festgesetzte GRZ im Bereich für den Immobilienrichtwert
        /// </summary>
        public string grz { get; set; }
           
        public string wfnf { get; set; }

        /// <summary>
        /// Stichtag Immobilienrichtwert
        /// </summary>
        public string stag { get; set; }
        
        public string irke { get; set; }
        
        public string whna { get; set; }
        
        /// <summary>
        /// Anzahl herangezogene Kaufverträge:bei Regressionsbasiert immer 99
        /// </summary>
        public string anzegeb { get; set; }

        /// <summary>
        /// irw
        /// </summary>
        public string irwtyp { get; set; }
        public string gtie { get; set; }
        /// <summary>
        /// festgesetzte GFZ im Bereich für den Immobilienrichtwert
        /// </summary>
        public string gfz { get; set; }
        public string bezug { get; set; }

        public string whnfl { get; set; }
        public string plz { get; set; }

        public override string ToString()
        {
            // Uses the derived Nutzungsart, not the raw teilma code.
            return this.stag + " " + this.Nutzungsart + " " + this.imrw + "€";
        }
    }
}
