namespace GEOwert.Projekt.Fotodokumentation
{
    public static class FotoHandling
    {
        /// <summary>
        /// Folder of the full images in the photo store: "/Fotomappe/{ID}.jpg".
        /// </summary>
        public const string cBildverzeichnis = "/Fotomappe";
    }
}
