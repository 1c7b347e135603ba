using GEOwert.Serialisierer;


namespace GEOwert.KlassenUndFunktionen
{
    /// <summary>
    /// Für das DeepCloning, von konkreten Klassen bzw. Objekten
    /// </summary>
    public abstract class DeepClone
    {
        /// <summary>
        /// Erstellt über den Serialisierer eine tiefe Kopie dieses Objekts.
        /// </summary>
        public virtual object BlindKopie()
        {
            // Delegates to the serializer, so only state that the serializer handles ends up in
            // the copy. Callers receive object and must cast the result back to the concrete type.
            return Serialisierer.Serialisierer.BlindKopie(this);
        }
    }
}
