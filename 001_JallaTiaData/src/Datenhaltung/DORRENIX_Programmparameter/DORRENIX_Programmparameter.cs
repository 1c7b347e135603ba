using IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb;
using IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb.FileStorage;

using JallaTia.Data.Datenhaltung.JsonDB;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;


namespace JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter
{
    /// <summary>
    /// Die Programmparameter, eingestellt im Programm
    /// </summary>
    [Serializable]
    [DataContractAttribute()]
    public class DORRENIX_Programmparameter : JallaTia.Data.Datenhaltung.JsonDB.JsonDatenSpeicherung
    {

        /// <summary>
        /// Name under which the settings are stored. Datenladen looks for "/" followed by this
        /// name.
        /// </summary>
        public const string Dateiname = "Programmparameter.json";


        /// <summary>
        /// Programmversion, mit der die Programmparameter geschrieben wurden.
        /// </summary>
        [DataMember]
        public System.Version PRIRILORVersion { get; set; }


        /// <summary>
        /// Adresse des JallaTiaServers. Das ist das Backend.
        /// </summary>
        [DataMember]
        public string JallaTiaServer
        {
            get { return _jallaTiaServer; }
            set { _jallaTiaServer = value; }
        }
        private string _jallaTiaServer = "";

        /// <summary>
        /// Der PRIRILOR-Mobile-Server wird extern genutzt. Default ist "False".
        /// Mit angehängtem Debugger kann der Wert über die DEBUG-Einstellungen erzwungen werden.
        /// </summary>
        [DataMember]
        public bool JallaTiaServerExtern
        {
            // The debug value applies only while a debugger is attached and the value is set. The
            // setter always writes the field, so the stored value is not affected.
            get { 
                if (System.Diagnostics.Debugger.IsAttached && DEBUG.DebugForceJallaTiaServerExtern.HasValue)
                    return DEBUG.DebugForceJallaTiaServerExtern.Value;
                else
                    return _JallaTiaServerExtern; 
            }
            set { _JallaTiaServerExtern = value; }
        }
        private bool _JallaTiaServerExtern = false;

        /// <summary>
        /// Der aktuelle Benutzer; ist er nicht gespeichert, wird er aus Benutzername und Echtname erzeugt
        /// </summary>
        [JsonIgnore]
        public DORRENIX_Programmparameter_PRIRILOR_Benutzer AktuellerBenutzer
        {
            // Looks up the login on every read. The fallback object with ID 0 is not stored.
            get
            {
                DORRENIX_Programmparameter_PRIRILOR_Benutzer ret = DORRENIX_Programmparameter_PRIRILOR_Benutzer.LoadByPrimärschlüssel(PririlorBenutzername);
                if (ret == null)
                {
                    ret = new DORRENIX_Programmparameter_PRIRILOR_Benutzer()
                    {
                        Echtername = PririlorEchtername,
                        Login = PririlorBenutzername,
                        ID = 0,
                    };
                }

                return ret;
            }
        }


        /// <summary>
        /// In die Datenbank schreiben
        /// </summary>
        /// <returns></returns>
        public bool Speichern()
        {
            // Errors are logged and reported as false instead of being thrown.
            try
            {
                DATEN.Datenbank.FileStorage.Upload(Dateiname, AsByte<DORRENIX_Programmparameter>(this));
                return true;
            }
            catch (Exception e)
            {
                log.Error(e, "Fehler speichern DORRENIX_Programmparameter");

                return false;
            }
        }

        /// <summary>
        /// Lädt die Programmparameter aus der Datenbank; null, wenn keine gespeichert sind
        /// </summary>
        /// <returns></returns>
        public static DORRENIX_Programmparameter Datenladen()
        {

            // Lists all files and matches the exact path. Returns null when nothing is stored, so
            // the caller has to create defaults.
            GsSQLiteFileInfo result = DATEN.Datenbank.FileStorage.GetFiles("").Where(x => x.FullName == $"/{Dateiname}").FirstOrDefault();
            if (result != null)
            {
                byte[] b = result.ToArray();
                // FromByte falls back to Newtonsoft, so older formats are still read.
                return FromByte<DORRENIX_Programmparameter>(ref b);
            }
            else
            {
                 return null;
            }
        }


        /// <summary>
        /// Anzahl maximal im Filter
        /// </summary>
        [DataMember]
        public int MaxAufträgeImFilter { get; set; } = 500;


        /// <summary>
        /// Rücktransportadresse
        /// </summary>
        [DataMember]
        public string GEORGRücktransportAdresse { get; set; } = "";

        /// <summary>
        /// Benutzerrechte
        /// </summary>
        [DataMember]
        public JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter.DORRENIX_Programmparameter_Rechte Rechte { get; set; } =
            new JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter.DORRENIX_Programmparameter_Rechte();


        /// <summary>
        /// Grundeinstellungen (Arbeitsweisenanpassungen).
        /// </summary>
        [DataMember]
        public JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter.DORRENIX_Programmparameter_Grundeinstellungen Grundeinstellungen { get; set; } =
            new JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter.DORRENIX_Programmparameter_Grundeinstellungen();


        [DataMember]
        public JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter.DORRENIX_Programmparameter_TIM_Einstellungen TIM { get; set; } = 
            new JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter.DORRENIX_Programmparameter_TIM_Einstellungen();


        /// <summary>
        /// Tunneladresse
        /// </summary>
        [DataMember]
        public string PririlorTunnelAdresse { get; set; } = "";


        /// <summary>
        /// Token des Online-Benutzers
        /// </summary>
        [DataMember]
        public string PririlorOnlineUserToken { get; set; } = "";


        /// <summary>
        /// DEBUG-Einstellungen. Haben nur Wirkung mit eingeschalteten DEBUG-Modus. Achtung.
        /// </summary>
        [JsonIgnore]
        public DORRENIX_DEBUG_Parameter DEBUG { get; set; } = new DORRENIX_DEBUG_Parameter();



        /// <summary>
        /// Login-Name des Benutzers
        /// </summary>
        [DataMember]
        public string PririlorBenutzername { get; set; } = "";


        /// <summary>
        /// Echtname des Benutzers
        /// </summary>
        [DataMember]
        public string PririlorEchtername { get; set; } = "";


        /// <summary>
        /// Alle Benutzer, die im System freigegeben sind um die Datensätze zu benutzen
        /// </summary>
        [DataMember]
        public List<DORRENIX_Programmparameter_PRIRILOR_Benutzer> PRIRILORBenutzer { get; set; } = 
            new List<DORRENIX_Programmparameter_PRIRILOR_Benutzer>();


        /// <summary>
        /// Lizenzinformationen
        /// </summary>
        [DataMember]
        public JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter.DORRENIX_Lizenzinformationen Lizenz { get; set; } =
            new JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter.DORRENIX_Lizenzinformationen();


        /// <summary>
        /// Static and not a DataMember, so it is not part of the stored data.
        /// </summary>
        [NonSerialized]
        internal static readonly Serilog.ILogger log = Serilog.Log.ForContext<DORRENIX_Programmparameter>();
    }




    /// <summary>
    /// Rechte des Benutzers
    /// </summary>
    [Serializable()]
    [DataContractAttribute()]
    public class DORRENIX_Programmparameter_Rechte
    {

        /// <summary>
        /// 1 when invoice information is shown, 2 otherwise.
        /// </summary>
        public int RechnungsInformationenAnzeigeDokExSpan
        {
            get
            {
                if (RechnungsInformationenAnzeigen)
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
        }

        [DataMember]
        public bool RechnungsInformationenAnzeigen { get; set; } = false;

    }



    /// <summary>
    /// Lizenzinformationen Nutzername und Lizenznummer
    /// </summary>
    [Serializable()]
    [DataContractAttribute()]
    public class DORRENIX_Lizenzinformationen
    {

        [DataMember]
        public string Lizenznehmer { get; set; }

        [DataMember]
        public string LizenzID { get; set; }

    }
}
