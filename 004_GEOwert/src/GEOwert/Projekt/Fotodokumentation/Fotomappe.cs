using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace GEOwert.Projekt.Fotodokumentation
{
    public enum eAnzahlFotosJeSeite
    {
        EinFotoJeSeite,
        ZweiFotosJeSeite,
        VierFotosJeSeite
    }

    /// <summary>
    /// A photo folder of the project: the photos' thumbnails and names; the full images are kept
    /// outside the project file under <see cref="FotoHandling.cBildverzeichnis"/>.
    /// </summary>
    public class Fotomappe
    {
        /// <summary>
        /// Adding or removing a photo changes the project file.
        /// </summary>
        public Fotomappe()
        {
            lstFotos.CollectionChanged += (s, e) =>
            {
                Datei.SetDirty();
                // The room's photo count (and the floor and building totals on it) follows.
                foreach (var liste in new[] { e.NewItems, e.OldItems })
                    if (liste != null)
                        foreach (FotoItem foto in liste)
                            FindeRaum(foto.BerechnungsId)?.RaisePropertyChanged("AnzahlFotos");
            };
        }

        public string Bezeichnung { get; set; } = "";

        public ObservableCollection<FotoItem> lstFotos { get; } = new ObservableCollection<FotoItem>();

        public eAnzahlFotosJeSeite AnzahlFotosJeSeite { get; set; } = eAnzahlFotosJeSeite.ZweiFotosJeSeite;

        public int Rastergröße { get; set; }

        /// <summary>
        /// Name for the next photo of this origin: for a room its name, its floor's name and a number,
        /// e.g. "Küche_EG_3", for the project "Projekt_3", else "Foto_3". The number follows the highest
        /// one that the photos of that origin in this folder end with, so it does not repeat after a delete.
        /// </summary>
        public string GetNächsteFotoBezeichnung(Guid herkunft)
        {
            int nummer = lstFotos.Where(x => x.BerechnungsId == herkunft)
                .Select(x => int.TryParse(x.Bezeichnung?.Substring(x.Bezeichnung.LastIndexOf('_') + 1), out int n) ? n : 0)
                .DefaultIfEmpty().Max() + 1;
            if (herkunft == FotoItem.GuidProjektFoto)
                return $"Projekt_{nummer}";
            var raum = FindeRaum(herkunft);
            return raum != null ? raum.FotoBezeichnung(nummer) : $"Foto_{nummer}";
        }

        private static Gebaude.Flaechenberechnung.Berechnung FindeRaum(Guid herkunft)
        {
            return Datei.Instanz?.Information.Flurstuecke.lstBewertungsteilbereiche
                .SelectMany(x => x.Gebaeude.lstGebaeude)
                .SelectMany(x => x.BerechnungWohnfläche.Projekte)
                .SelectMany(x => x.Berechnungen)
                .FirstOrDefault(x => x.ID == herkunft);
        }
    }
}
