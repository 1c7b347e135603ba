/*
 * Holds one stored blob record, namely a numeric id, a path, a blob key, its raw bytes and a date,
 * and can copy itself.
 */
using System;

namespace IXRITRA.Funktionen.WebApi.BlobStorage.Blob
{
    public class BlobItem: ICloneable
    {
        public BlobItem()
        {
        }

        public int Id { get; set; }

        public string Pfad { get; set; }

        public string BlobId { get; set; }

        public byte[] BlobData { get; set; }

        public DateTime Datum { get; set; }

        public object Clone()
        {
            // The copy is shallow, so the clone shares the same BlobData array and changing its
            // bytes changes both items.
            return new BlobItem()
            {
                Id = this.Id,
                Pfad = this.Pfad,
                BlobId = this.BlobId,
                BlobData = this.BlobData,
                Datum = this.Datum
            };
        }
    }
}
