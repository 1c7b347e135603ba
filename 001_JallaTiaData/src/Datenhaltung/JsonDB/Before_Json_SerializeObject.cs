/*
 * Declares one parameterless callback, Before_SerializeObject, that implementing types provide.
 */
namespace JallaTia.Data.Datenhaltung.JsonDB
{
    public interface Before_Json_SerializeObject
    {
        void Before_SerializeObject();
    }

}
