namespace GEOwert.Projekt
{
    /// <summary>
    /// Objects that restore links and subscriptions after the project file was loaded.
    /// </summary>
    public interface IAfterDeserialisierung
    {
        void AfterDeserialisierung();
    }
}
