namespace IXRITRA.Funktionen.CloudSpeicher;

/// <summary>
/// Wrapper um die CloudDienste
/// </summary>
public interface ICloudDienst
{
    /// <summary>
    /// Eine Anmeldung ist notwendig 
    /// </summary>
    Task<bool> LoginAsync();


    /// <summary>
    /// Der eigene Arbeitsordner
    /// "Apps/CustomApp/"
    /// </summary>
    ICloudSpeicher AppOrdner { get; }

    /// <summary>
    /// Der gesamte Arbeitsordner, hier sind nur Teile freigegeben
    /// </summary>
    ICloudSpeicher Drive { get; }

}
