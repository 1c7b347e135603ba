using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace JallaTia.Data
{
    /// <summary>
    /// NTv2-Gitter: Grenzen und Schrittweiten in Bogensekunden (Länge positiv nach Westen),
    /// Sätze zeilenweise von Süden nach Norden, in der Zeile von Osten nach Westen
    /// (Wert1 = Breitenshift, Wert2 = Längenshift, Wert3/Wert4 = Genauigkeiten).
    /// </summary>
    internal class GitterTabelle
    {
        public double S_LAT, N_LAT, E_LONG, W_LONG, LAT_INC, LONG_INC;
        public Satz[] Saetze;
    }

    public class GitterTabellenLoadEventArgs : EventArgs
    {
        public GitterTabellenLoadEventArgs(NTv2Trafo.UnterstuetzteGitterTabellen GitterTabelle)
        {
            this.GitterTabelle = GitterTabelle;
        }

        public NTv2Trafo.UnterstuetzteGitterTabellen GitterTabelle { get; }
    }

    /// <summary>
    /// Liest eine Gitterdatei im NTv2-Format (.gsb): Dateikopf und Teilgitterköpfe aus Sätzen zu 16 Byte
    /// (8 Byte Name, 8 Byte Wert), danach je Knoten vier float32.
    /// </summary>
    internal static class GitterTabellenReader
    {
        /// <summary>
        /// Liest das erste Teilgitter aus "&lt;ParameterPfad&gt;/&lt;Tabelle&gt;.gsb", z.B. Deutschland.gsb.
        /// </summary>
        public static GitterTabelle Read(NTv2Trafo.UnterstuetzteGitterTabellen Tabelle, string ParameterPfad)
        {
            byte[] b = System.IO.File.ReadAllBytes(Path.Combine(ParameterPfad ?? "", Tabelle + ".gsb"));
            // NUM_OREC ist immer 11; liest es sich anders, ist die Datei big-endian
            bool be = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(8)) != 11;
            int I(int pos) => be ? BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(pos)) : BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(pos));
            double D(int pos) => be ? BinaryPrimitives.ReadDoubleBigEndian(b.AsSpan(pos)) : BinaryPrimitives.ReadDoubleLittleEndian(b.AsSpan(pos));
            float F(int pos) => be ? BinaryPrimitives.ReadSingleBigEndian(b.AsSpan(pos)) : BinaryPrimitives.ReadSingleLittleEndian(b.AsSpan(pos));

            // GS_TYPE (4. Satz des Dateikopfes): Einheit aller Werte, umgerechnet in Sekunden
            string einheit = Encoding.ASCII.GetString(b, 3 * 16 + 8, 8).Trim();
            double f = einheit == "MINUTES" ? 60 : einheit == "DEGREES" ? 3600 : 1;
            int k = I(8) * 16; // Kopf des ersten Teilgitters: SUB_NAME, PARENT, CREATED, UPDATED, S_LAT, N_LAT, E_LONG, W_LONG, LAT_INC, LONG_INC, GS_COUNT
            GitterTabelle t = new GitterTabelle
            {
                S_LAT = D(k + 4 * 16 + 8) * f,
                N_LAT = D(k + 5 * 16 + 8) * f,
                E_LONG = D(k + 6 * 16 + 8) * f,
                W_LONG = D(k + 7 * 16 + 8) * f,
                LAT_INC = D(k + 8 * 16 + 8) * f,
                LONG_INC = D(k + 9 * 16 + 8) * f,
                Saetze = new Satz[I(k + 10 * 16 + 8)]
            };
            int p = k + I(24) * 16; // NUM_SREC Sätze Teilgitterkopf
            for (int i = 0; i < t.Saetze.Length; i++, p += 16)
                t.Saetze[i] = new Satz { Wert1 = F(p) * f, Wert2 = F(p + 4) * f, Wert3 = F(p + 8) * f, Wert4 = F(p + 12) * f };
            return t;
        }
    }
}
