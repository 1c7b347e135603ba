/*
 * Serializable photo of an order: raw bytes, creation time, file name and internal order number,
 * converted to and from bytes through JsonDatenSpeicherung. The file path is not serialized, so
 * moving the file to the recycle folder only works on an instance built from a path.
 */
using JallaTia.Data.Datenhaltung.JsonDB;
using Serilog;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag
{
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Auftrags_Foto
    {
        [DataMember()]
        public byte[] Daten { get; set; }
        [DataMember()]
        public DateTime CreationTimeUtc { get; set; }
        [DataMember()]
        public string Name { get; set; }
        [DataMember()]
        public string AuftragsNrIntern { get; set; }
        public string Pfad { get; set; }
        public DORRENIX_Auftrags_Foto() : base()
        { }
        /// <summary>
        /// Reads the creation time, and the bytes when MitDatenLaden is true, straight from the
        /// file, so a missing or unreadable path throws here. Without MitDatenLaden, Daten stays
        /// null.
        /// </summary>
        public DORRENIX_Auftrags_Foto(string AuftragsNrIntern, string Pfad, bool MitDatenLaden) : base()
        {
            this.Pfad = Pfad;
            if (MitDatenLaden)
            {
                this.Daten = System.IO.File.ReadAllBytes(Pfad);
            }
            this.AuftragsNrIntern = AuftragsNrIntern;
            this.Name = Path.GetFileName(Pfad);
            this.CreationTimeUtc = System.IO.File.GetCreationTimeUtc(Pfad);
        }
        public byte[] AsByte()
        {
            return JsonDatenSpeicherung.AsByte<DORRENIX_Auftrags_Foto>(this);
        }
        /// <summary>
        /// Rebuilds a photo from the bytes produced by AsByte; Pfad is not restored.
        /// </summary>
        public static DORRENIX_Auftrags_Foto Laden(byte[] b)
        {
            return JsonDatenSpeicherung.FromByte<DORRENIX_Auftrags_Foto>(ref b);
        }
        /// <summary>
        /// Creates a "Papierkorb" folder next to the file if needed and moves the file into it. The
        /// new name appends the current tick count, so repeated deletions of the same name do not
        /// collide. File.Move throws if Pfad is null or the source is gone.
        /// </summary>
        public void InDenPapierkorbVerschieben()
        {
            log.Debug("InDenPapierkorbVerschieben");
            string PapierkorbPfad = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Pfad), "Papierkorb");
            if (!System.IO.Directory.Exists(PapierkorbPfad))
            {
                System.IO.Directory.CreateDirectory(PapierkorbPfad);
            }
            log.Debug("Papierkob-Pfad " + PapierkorbPfad);

            PapierkorbPfad = System.IO.Path.Combine(PapierkorbPfad, Path.GetFileNameWithoutExtension(Name) + "_" + System.DateTime.Now.Ticks + "." + Path.GetExtension(Name));

            log.Information("Verschiebe Foto " + Pfad + " nach " + PapierkorbPfad);
            System.IO.File.Move(Pfad, PapierkorbPfad);
        }

        /// <summary>
        /// Shared Serilog logger tagged with this type as context.
        /// </summary>
        [NonSerialized()]
        internal static readonly ILogger log = Serilog.Log.ForContext<DORRENIX_Auftrags_Foto>();
    }
}
