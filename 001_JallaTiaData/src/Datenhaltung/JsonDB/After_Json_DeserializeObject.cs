/*
 * Declares one parameterless callback, After_DeserializeObject, that implementing types provide.
 */
namespace JallaTia.Data.Datenhaltung.JsonDB
{
    public interface After_Json_DeserializeObject
    {
        void After_DeserializeObject();
    }
}
