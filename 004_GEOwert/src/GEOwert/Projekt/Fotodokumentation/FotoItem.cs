using System;

namespace GEOwert.Projekt.Fotodokumentation
{
    /// <summary>
    /// One photo: its thumbnail, name, rotation and origin (a room's ID or the project).
    /// The full image is stored as "/Fotomappe/{ID}.jpg"; originalImage carries it only in
    /// exported files and in older project files.
    /// </summary>
    public class FotoItem
    {
        /// <summary>
        /// Origin of photos that belong to the project itself rather than to a room; not empty,
        /// since the gallery rejects Guid.Empty as an origin.
        /// </summary>
        public static readonly Guid GuidProjektFoto = new Guid("00000000-0000-0000-0000-000000000001");

        public FotoItem()
        {
        }

        public FotoItem(Guid Herkunft, byte[] Thumbnail, string Bezeichnung, int RotationDegrees)
        {
            BerechnungsId = Herkunft;
            this.Thumbnail = Thumbnail;
            this.Bezeichnung = Bezeichnung;
            this.RotationDegrees = RotationDegrees;
        }

        public Guid ID { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Origin of the photo: the ID of its room, or <see cref="GuidProjektFoto"/>.
        /// </summary>
        public Guid BerechnungsId { get; set; }

        public string Bezeichnung { get; set; } = "";

        public byte[] Thumbnail { get; set; }

        public byte[] originalImage { get; set; }

        public int RotationDegrees { get; set; }

        public bool IstProjektFoto()
        {
            return BerechnungsId == GuidProjektFoto;
        }
    }
}
