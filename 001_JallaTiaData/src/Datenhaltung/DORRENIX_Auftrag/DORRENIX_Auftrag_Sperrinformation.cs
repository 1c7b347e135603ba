/*
 * Serializable lock record: which user id locked which record id, from which computer, and when.
 * ToString renders all three ids on one line.
 */
using System;
using System.Runtime.Serialization;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Auftrag
{
    [Serializable()]
    [DataContract()]
    public class DORRENIX_Auftrag_Sperrinformation
    {
        [DataMember]
        public DateTime GesperrtDatum { get; set; } = DateTime.MinValue;
        public DORRENIX_Auftrag_Sperrinformation()
        {

        }
        /// <summary>
        /// Starts at -1 until a user id is assigned.
        /// </summary>
        private int _GesperrtVon = -1;
        [DataMember()]
        public int DatensatzID { get; set; }

        [DataMember()]
        public int GesperrtVon
        {
            get { return _GesperrtVon; }
            set { _GesperrtVon = value; }
        }
        /// <summary>
        /// The only way to set the computer name; null is stored as an empty string.
        /// </summary>
        public void SetGesperrtRechner(string Rechner)
        {
            if (Rechner != null)
                _GesperrtRechner = Rechner;
            else
                _GesperrtRechner = string.Empty;
        }
        [DataMember()]
        public string GesperrtRechner
        {
            // Always returned in lower case, so names that differ only in case read the same.
            get { return _GesperrtRechner.ToLower(); }
        }
        private string _GesperrtRechner = "";
        public override string ToString()
        {
            // Produces, for example, "UserId=7; DatensatzId=42; Rechner=pc01".
            return "UserId=" + this.GesperrtVon + "; DatensatzId=" + this.DatensatzID + "; Rechner=" + this.GesperrtRechner;
        }
    }
}
