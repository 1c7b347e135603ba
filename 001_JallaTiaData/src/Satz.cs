/*
 * Internal value type that holds four public double fields, Wert1 to Wert4.
 */
using JallaTia.Data.Datenhaltung;
using Json = System.Text.Json.Serialization;

namespace JallaTia.Data
{
    internal struct Satz
    {
        public double Wert1;
        public double Wert2;
        public double Wert3;
        public double Wert4;
    }
}
