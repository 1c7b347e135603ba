using System.Runtime.Serialization;


namespace JallaTia.Data.Datenhaltung.DORRENIX_Login
{
    /// <summary>
    /// Mit den Anmeldedaten beim Georgserver anmelden und im Erfolgsfall den User erhalten.
    /// </summary>
    [DataContract]
    public class DORRENIX_Anmeldedaten
    {
        [DataMember]
        public string Login { get; set; } 

        [DataMember]
        public string Passwort { get; set; }


    }
    [DataContract]
    public class DORRENIX_Usertoken
    {
        /// <summary>
        /// Returned to the client after a successful sign-in.
        /// </summary>
        [DataMember]
        public string Token { get; set; }

    }

}
