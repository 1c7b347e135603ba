namespace JallaTia.Data
{
    /// <summary>
    /// Punkt mit X, Y, Z, den NTv2Trafo an Ort und Stelle umrechnet
    /// </summary>
    public class GEO8_Koordinate
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public GEO8_Koordinate Clone()
        {
            return (GEO8_Koordinate)MemberwiseClone();
        }
    }
}
