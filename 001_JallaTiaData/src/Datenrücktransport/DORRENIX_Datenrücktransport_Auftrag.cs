/*
 * Bundles an order and its free parameters into one serializable transport object for the return
 * path. The values are stored as byte arrays, and each transfer carries an origin marker.
 */
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag;
using JallaTia.Data.Datenhaltung.DORRENIX_Freieparameter;
using JallaTia.Data.Datenrücktransport.SignalrClient;
using IXRITRA.Funktionen;
using IXRITRA.Logging;

using Serilog;

using System.Runtime.Serialization;

namespace JallaTia.Data.Datenrücktransport;

/// <summary>
/// Only the members marked DataMember take part in DataContract serialization.
/// </summary>
[DataContract]
public class DORRENIX_Datenrücktransport_Auftrag
{
    public DORRENIX_Datenrücktransport_Auftrag()
    { }
    /// <summary>
    /// Keeps only the byte forms that AsByte returns, not the source objects. The parameterless
    /// constructor leaves both arrays null.
    /// </summary>
    public DORRENIX_Datenrücktransport_Auftrag(DORRENIX_Freieparameter Parameter, DORRENIX_Auftrag Auftrag)
    {
        this.Parameter = Parameter.AsByte();
        this.Auftrag = Auftrag.AsByte();
    }
    /// <summary>
    /// Defaults to DorrenixAndroid, so any sender that does not set it is reported with that origin.
    /// </summary>
    [DataMember]
    public eDatenrücktransportHerkuft Herkunft { get; set; } = eDatenrücktransportHerkuft.DorrenixAndroid;

    [DataMember]
    public byte[] Auftrag { get; set; }

    [DataMember]
    public byte[] Parameter { get; set; }
}
