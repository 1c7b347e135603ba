namespace GEOWertWF.Klassen.Konstanten
{
    public static class Texte
    {
        public const string NeueMappeBezeichnung = "Fotomappe";
        public const string FotoAufnehmen = "Foto aufnehmen";
        public const string GallerieTitel = "Fotos";
        public const string FotoLöschen = "Foto löschen?";
        public const string Ja = "Ja";
        public const string Nein = "Nein";
    }

    public static class Schriften
    {
        /// <summary>Font family of the app's font asset.</summary>
        public const string HelveticaNeueMedium = "HelveticaNeue-Medium";
    }

    public static class Größen
    {
        public const double StandardButton = 48;
        public const double Spacing = 10;
        public const double CornnerRadius = 4;
    }

    public static class StringFormate
    {
        /// <summary>Default date, also the suggested name of a new project, e.g. 2024-05-17.</summary>
        public const string formatDatumDefault = "yyyy-MM-dd";
    }
}
