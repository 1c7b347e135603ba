/*
 * Holds one location analysis under a container for analysis results: a query text and its result
 * text. Both start as empty strings, and every change goes through SetDirtyProperty.
 */
using GEOwert.Konstanten;
using GEOwert.Mvvm;
using System.Xml.Serialization;

namespace GEOwert.Projekt.KiFunktion
{
    public class KiAnalyse
    {
        public StandortAnalyse StandortAnalyse { get; set; } = new StandortAnalyse();
    }

    public class StandortAnalyse : BindableBase
    {
        public string Abfrage
        {
            get => _abfrage;
            set => SetDirtyProperty(ref _abfrage, value);
        }

        public string Ergebnis
        {
            get => _ergebnis;
            set => SetDirtyProperty(ref _ergebnis, value);
        }

        private string _abfrage = "";
        private string _ergebnis = "";
    }
}
