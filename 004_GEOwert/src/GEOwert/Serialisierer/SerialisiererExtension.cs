namespace GEOwert.Serialisierer
{
    public static class SerialisiererExtension
    {
        /// <summary>
        /// Deep copy through the XML round trip of <see cref="Serialisierer.BlindKopie(object)"/>.
        /// </summary>
        public static object BlindKopie(this object itm)
        {
            return Serialisierer.BlindKopie(itm);
        }
    }
}
