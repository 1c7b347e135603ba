/*
 * Holds the geocoding block of an IRW result: the matched street, house number, postcode and
 * place, the administrative names and keys, a Bbox for the found area, and the match score and
 * quality. All values except score are kept as strings, exactly as the JSON delivers them.
 */
namespace IXRITRA.Funktionen.Boris.IRW
{
    public class Geocoding
    {
        public string rs { get; set; }
        public string strasse { get; set; }
        public Bbox bbox { get; set; }
        public string haus { get; set; }
        public string typ { get; set; }
        public string regbezirk { get; set; }
        public string ags { get; set; }
        public string verwgem { get; set; }
        public string ort { get; set; }
        public double score { get; set; }
        public string kreis { get; set; }
        public string qualitaet { get; set; }
        public string gemeinde { get; set; }
        public string ortsteil { get; set; }
        public string schluessel { get; set; }
        public string bundesland { get; set; }
        public string text { get; set; }
        public string plz { get; set; }
    }
}
