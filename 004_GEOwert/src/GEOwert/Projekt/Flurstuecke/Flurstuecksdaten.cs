using System.Collections.ObjectModel;

namespace GEOwert.Projekt.Flurstuecke
{
    /// <summary>
    /// The parcels of a valuation with their valuation subareas; new buildings go into the first.
    /// </summary>
    public class Flurstuecksdaten
    {
        public ObservableCollection<Bewertungsteilbereich> lstBewertungsteilbereiche { get; set; } = new ObservableCollection<Bewertungsteilbereich>();
    }
}
