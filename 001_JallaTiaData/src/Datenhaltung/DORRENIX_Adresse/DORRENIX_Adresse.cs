/*
 * Holds one address record, which is a single person, two persons or a legal entity, and turns it
 * into text: a multi-line letter head with a postal block, one-line list labels, contact lines and
 * a grouping key. The nested person and entity parts, the Anschrift and the contact lists all
 * start as empty objects, and the formatters read them directly. getKompletteAdresseAlsString
 * joins getAdressKopfAlsString, which branches on AdressArt and uses getAp or Herr_Zu_Herrn, with
 * Anschrift.GetFormatierteAnschrift. Inside name parts, underscores glue words together and are
 * turned into spaces at the end of each formatter. The homepage, e-mail and phone helper classes
 * hand URLs to the operating-system shell.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using JallaTia.Data.Datenhaltung.JsonDB;

namespace JallaTia.Data.Datenhaltung.DORRENIX_Adresse
{
    /// <summary>
    /// With [DataContract], data-contract serializers take only members marked [DataMember]. The
    /// string-building properties below are computed on every read and are not stored.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DORRENIX_Adresse
    {
        
        /// <summary>
        /// Picks the formatter branch. einPersonenAdresse reads only natürlichePerson1,
        /// zweiPersonenAdresse reads both persons, and juristischePerson reads only
        /// JuristischePerson. The parts that are not selected stay filled but are ignored.
        /// </summary>
        public enum eAdressArt { einPersonenAdresse, zweiPersonenAdresse, juristischePerson }

        #region Eigenschaften

        /// <summary>
        /// Defaults to 0; no formatter in this class reads it.
        /// </summary>
        [DataMember]
        public Int32 AdressId { get; set; } = 0;

        [DataMember]
        public DORRENIX_Adresse.eAdressArt AdressArt { get; set; } = eAdressArt.einPersonenAdresse;

        /// <summary>
        /// Read only when AdressArt is juristischePerson; its Bezeichnung fields may also carry a
        /// contact person beginning with "Herr" or "Frau".
        /// </summary>
        [DataMember]
        public DORRENIX_Adresse_JuristischePerson JuristischePerson { get; set; } = new DORRENIX_Adresse_JuristischePerson();

        /// <summary>
        /// In the two-person head this person can be printed second when only natürlichePerson2's
        /// Anrede contains "frau".
        /// </summary>
        [DataMember]
        public DORRENIX_Adresse_natürlichePerson natürlichePerson1 { get; set; } = new DORRENIX_Adresse_natürlichePerson();

        [DataMember]
        public DORRENIX_Adresse_natürlichePerson natürlichePerson2 { get; set; } = new DORRENIX_Adresse_natürlichePerson();

        [DataMember]
        public DORRENIX_Adresse_Anschrift Anschrift { get; set; } = new DORRENIX_Adresse_Anschrift();

        /// <summary>
        /// getKommunikationsMittelAlsString prints only Telefon and Fax entries with a non-blank
        /// Nummer, in list order; Mobil entries never appear there.
        /// </summary>
        [DataMember]
        
        public List<DORRENIX_Adresse_TelekommunikationsMittel> Telekommunikation { get; set; } = new List<DORRENIX_Adresse_TelekommunikationsMittel>();

        [DataMember]
        public List<DORRENIX_Adresse_EmailAdresse> EmailAdresse { get; set; } = new List<DORRENIX_Adresse_EmailAdresse>();

        [DataMember]
        public List<DORRENIX_Adresse_Homepage> Homepages { get; set; } = new List<DORRENIX_Adresse_Homepage>();

        /// <summary>
        /// When non-blank, this adds a "z.Hd." line to the head, takes over the first list label,
        /// becomes the grouping key for persons and is appended to AlsText.
        /// </summary>
        [DataMember]
        public string ZusätzlicherAnsprechPartner { get; set; }

        [DataMember]
        public string Notizen { get; set; }

        #endregion

        #region AlsStrin

        /// <summary>
        /// Trims the head, adds one line break and then the postal block. Example: one person with
        /// Anrede "Herr", Vorname "Anna" and Nachname "Beispiel" gives the head "Herr \nAnna
        /// Beispiel\n", which trims to "Herr \nAnna Beispiel". Straße "Hauptstr.", Hausnummer "5",
        /// PLZ "12345", Ort "Stadt" and an empty Land add "\nHauptstr. 5\n12345 Stadt\n". The empty
        /// Land passes GetFormatierteAnschrift's filter and leaves a trailing break, which the
        /// final Trim removes.
        /// </summary>
        public string getKompletteAdresseAlsString
        {
            get
            {
                string tmpgetAdressAlsString = string.Empty;
                // Trimming drops the leading line break that the two-person and entity branches
                // can start with, and the trailing break, so exactly one break separates head and
                // postal block.
                tmpgetAdressAlsString = this.getAdressKopfAlsString.Trim() + Environment.NewLine;
                tmpgetAdressAlsString = tmpgetAdressAlsString + this.Anschrift.GetFormatierteAnschrift();

                return tmpgetAdressAlsString.Trim();
            }
        }

        /// <summary>
        /// Builds the name block for the current AdressArt, optionally adds a "z.Hd." line and
        /// converts every underscore to a space. The result can start with a line break and usually
        /// ends with one, so callers trim it.
        /// </summary>
        public string getAdressKopfAlsString
        {
            get
            {

                string tmpgetAdressAlsString = string.Empty;
                switch (this.AdressArt)
                {
                    case eAdressArt.zweiPersonenAdresse:
                        {
                            // The person whose Anrede contains "frau" in any case is printed
                            // first, which also matches "Frau Dr." or "frau". If person1 matches,
                            // or neither does, the stored order is kept. Example: person1 "Herr"
                            // and person2 "Frau" put person2 first. Both Anrede values must be
                            // non-null because ToLower is called on them.
                            DORRENIX_Adresse_natürlichePerson tmpAp1;
                            DORRENIX_Adresse_natürlichePerson tmpAp2;

                            // Vorrang der Anrede geben, nicht der Position beim Fahren
                            if (this.natürlichePerson1.Anrede.ToLower().IndexOf("frau") >= 0)
                            {
                                tmpAp1 = this.natürlichePerson1;
                                tmpAp2 = this.natürlichePerson2;
                            }
                            else if (this.natürlichePerson2.Anrede.ToLower().IndexOf("frau") >= 0)
                            {
                                tmpAp1 = this.natürlichePerson2;
                                tmpAp2 = this.natürlichePerson1;
                            }
                            else
                            {
                                tmpAp1 = this.natürlichePerson1;
                                tmpAp2 = this.natürlichePerson2;
                            }

                            // The two-person head starts with an empty line. Each getAp call
                            // passes Beruf=false and BerufNachAnrede=true, so the profession
                            // follows the Anrede on the same line with no break. Example: "Frau",
                            // "Architektin", "Anna", "Beispiel" gives "Frau Architektin Anna
                            // Beispiel\n".
                            tmpgetAdressAlsString = Environment.NewLine;

                            tmpgetAdressAlsString += this.getAp(ref tmpAp1, false, true);

                            tmpgetAdressAlsString += this.getAp(ref tmpAp2, false, true);
                            break;
                        }

                    case eAdressArt.einPersonenAdresse:
                        {
                            DORRENIX_Adresse_natürlichePerson tmpAp1 = this.natürlichePerson1;
                            // With Beruf=true the Anrede gets a line of its own and a non-blank
                            // profession is added on its own line after the name.
                            // BerufNachAnrede=false keeps it out of the name line.
                            tmpgetAdressAlsString = this.getAp(ref tmpAp1, true, false);
                            break;
                        }

                    case eAdressArt.juristischePerson:
                        {
                            // The line break after the optional Anrede is always added, so a blank
                            // Anrede leaves a head that starts with an empty line.
                            if (!string.IsNullOrWhiteSpace(this.JuristischePerson.Anrede))
                            {
                                tmpgetAdressAlsString = this.JuristischePerson.Anrede;
                                tmpgetAdressAlsString += " ";
                            }

                            tmpgetAdressAlsString += Environment.NewLine;


                            // Each non-blank Bezeichnung becomes its own line and passes through
                            // Herr_Zu_Herrn, so "Herr Beispiel" stored as a line prints as "Herrn
                            // Beispiel".
                            if (!string.IsNullOrWhiteSpace(this.JuristischePerson.Bezeichnung1))
                            {
                                tmpgetAdressAlsString = tmpgetAdressAlsString + Herr_Zu_Herrn(this.JuristischePerson.Bezeichnung1) + Environment.NewLine;
                            }

                            if (!string.IsNullOrWhiteSpace(this.JuristischePerson.Bezeichnung2))
                            {
                                tmpgetAdressAlsString = tmpgetAdressAlsString + Herr_Zu_Herrn(this.JuristischePerson.Bezeichnung2) + Environment.NewLine;

                            }
                            if (!string.IsNullOrWhiteSpace(this.JuristischePerson.Bezeichnung3))
                            {
                                tmpgetAdressAlsString = tmpgetAdressAlsString + Herr_Zu_Herrn(this.JuristischePerson.Bezeichnung3) + Environment.NewLine;
                            }

                            break;
                        }
                }

                // Makes sure the text ends with a break before the "z.Hd." line is added. The
                // case-sensitive Replace changes every "Herr " to "Herrn ", so "Herr Beispiel"
                // becomes "z.Hd. Herrn Beispiel", while text that already reads "Herrn " is left
                // as it is.
                if (!string.IsNullOrWhiteSpace(this.ZusätzlicherAnsprechPartner))
                {
                    if (!tmpgetAdressAlsString.EndsWith(Environment.NewLine))
                    {
                        tmpgetAdressAlsString += Environment.NewLine;
                    }

                    tmpgetAdressAlsString = tmpgetAdressAlsString + "z.Hd. " + this.ZusätzlicherAnsprechPartner.Replace("Herr ", "Herrn ") + Environment.NewLine;
                }
                // This turns the underscores that getAp inserted back into spaces, and it also
                // turns any underscore stored in the data itself into a space.
                return tmpgetAdressAlsString.Replace("_", " ");
            }
        }

        /// <summary>
        /// Lists Tel and Fax lines first, then E-Mail lines, one per non-blank entry. With no
        /// usable entries it returns an empty string.
        /// </summary>
        public string getKommunikationsMittelAlsString
        {
            get
            {
                string tmpgetAdressAlsString = string.Empty;

                // Telefon, Fax
                foreach (var Tmk in this.Telekommunikation)
                {
                    if (!string.IsNullOrWhiteSpace(Tmk.Nummer))
                    {
                        if (Tmk.Art == DORRENIX_Adresse_TelekommunikationsMittel.eArt.Telefon)
                        {
                            tmpgetAdressAlsString = tmpgetAdressAlsString + "Tel     : " + Tmk.Nummer + Environment.NewLine;
                        }
                        else if (Tmk.Art == DORRENIX_Adresse_TelekommunikationsMittel.eArt.Fax)
                        {
                            tmpgetAdressAlsString = tmpgetAdressAlsString + "Fax     : " + Tmk.Nummer + Environment.NewLine;
                        }
                    }
                }

                // EMailAdressen
                foreach (var Tmk in this.EmailAdresse)
                {
                    if (!string.IsNullOrWhiteSpace(Tmk.EMailAdresse))
                    {
                        tmpgetAdressAlsString = tmpgetAdressAlsString + "E-Mail   : " + Tmk.EMailAdresse + Environment.NewLine;
                    }
                }

                return tmpgetAdressAlsString.Trim();
            }
        }

        /// <summary>
        /// Builds one person's name block in this order: Anrede, an optional break, the profession
        /// when BerufNachAnrede is set, the academic title, the Vorname (or "_ "), the nobility
        /// title and Namenszusatz, then Nachname and a break, and finally the profession line when
        /// Beruf is set. Example: "Dr. med.", "Anna", "Freifrau", "von", "Beispiel" gives
        /// "Dr._med._Anna Freifrau_von_Beispiel\n", which the head later prints as "Dr. med. Anna
        /// Freifrau von Beispiel". Anrede, Vorname and Nachname must be non-null.
        /// </summary>
        private string getAp(ref DORRENIX_Adresse_natürlichePerson Ap, bool Beruf, bool BerufNachAnrede)
        {
            // Ap points to the stored person object, so writing "" here changes the record itself.
            // The ref parameter matters only for reassigning Ap, which this method never does.
            if (Ap.Beruf == null)
            {
                Ap.Beruf = "";
            }

            string tmpgetAdressAlsString = string.Empty;
            if (Ap.Anrede.Length > 0)
            {
                tmpgetAdressAlsString = Ap.Anrede;
                tmpgetAdressAlsString += " ";
                if (Beruf == true)
                {
                    tmpgetAdressAlsString += Environment.NewLine;
                }
            }

            if (BerufNachAnrede == true)
            {
                if (Ap.Beruf != null)
                {
                    if (Ap.Beruf.Length > 0)
                    {
                        tmpgetAdressAlsString = tmpgetAdressAlsString + Ap.Beruf + " ";
                    }
                }
            } // BerufNachAnrede

            if (Ap.AkademischerTitel != null)
            {
                if (Ap.AkademischerTitel.Length > 0)
                {
                    // Spaces inside the title become underscores and an underscore is appended.
                    // getAdressKopfAlsString turns them back into spaces afterwards.
                    tmpgetAdressAlsString = tmpgetAdressAlsString + Ap.AkademischerTitel.Replace(" ", "_") + "_";
                }
            }

            if (Ap.Vorname.Length > 0)
            {
                tmpgetAdressAlsString = tmpgetAdressAlsString + Ap.Vorname + " ";
            }
            else
            {
                // An empty Vorname leaves "_ ", which prints as two spaces before the following
                // name part.
                tmpgetAdressAlsString += "_ ";
            }

            if (Ap.Adelstitel != null)
            {
                if (Ap.Adelstitel.Length > 0)
                {
                    tmpgetAdressAlsString = tmpgetAdressAlsString + Ap.Adelstitel.Replace(" ", "_") + "_";
                }
            }

            if (Ap.Namenszusatz != null)
            {
                if (Ap.Namenszusatz.Length > 0)
                {
                    tmpgetAdressAlsString = tmpgetAdressAlsString + Ap.Namenszusatz.Replace(" ", "_") + "_";
                }
            }

            tmpgetAdressAlsString = tmpgetAdressAlsString + Ap.Nachname + Environment.NewLine;

            if (Beruf == true)
            {
                if (Ap.Beruf != null)
                {
                    if (!string.IsNullOrWhiteSpace(Ap.Beruf))
                    {
                        tmpgetAdressAlsString = tmpgetAdressAlsString + Ap.Beruf + Environment.NewLine;
                    }
                }

            } // Beruf

            return tmpgetAdressAlsString;
        }

        /// <summary>
        /// If the text starts with "herr " in any case, its first five characters are replaced by
        /// "Herrn ". Example: "herr Meier" becomes "Herrn Meier", and "Herrn Meier" is left
        /// unchanged because it does not start with "herr ". str must be non-null; the callers pass
        /// only non-blank values.
        /// </summary>
        private string Herr_Zu_Herrn(string str)
        {
            if (str.ToLower().StartsWith("herr ") & !str.ToLower().StartsWith("herrn "))
            {
                str = "Herrn " + str.Remove(0, 5);
            }

            return str;
        }

        [Serializable()]
        [DataContract]
        public class DORRENIX_Adresse_natürlichePerson
        {
            [DataMember]
            public string Anrede { get; set; } = "";

            [DataMember]
            public string Beruf { get; set; } = "";

            [DataMember]
            public string AkademischerTitel { get; set; } = "";

            [DataMember]
            public string Adelstitel { get; set; } = "";

            [DataMember]
            public string Namenszusatz { get; set; } = "";

            [DataMember]
            public string Nachname { get; set; } = "";

            [DataMember]
            public string Vorname { get; set; } = "";

            /// <summary>
            /// Puts the surname first with a shortened title. Example: "Prof. Dr. med.",
            /// "Freifrau", "von", "Beispiel", "Anna" gives "Prof. Dr. Freifrau von Beispiel, Anna".
            /// An empty Vorname leaves off the comma part.
            /// </summary>
            public string EinzeiligeSchreibweise
            {
                get
                {
                    // `this` cannot be passed by ref inside a class, so it is first copied into a
                    // local variable.
                    DORRENIX_Adresse_natürlichePerson This = this;
                    string functionReturnValue = getNachnameFürDruck(ref This, true);
                    if (this.Vorname.Trim() != string.Empty)
                    {
                        functionReturnValue = functionReturnValue + ", " + this.Vorname;
                    }
                    return functionReturnValue;
                }
            }

            /// <summary>
            /// Puts the first name first and keeps the full AkademischerTitel. Example with the
            /// same data: "Prof. Dr. med. Anna Freifrau von Beispiel".
            /// </summary>
            public string EinzeiligeSchreibweise2
            {
                get
                {
                    DORRENIX_Adresse_natürlichePerson This = this;
                    string functionReturnValue = getNachnameFürDruck(ref This, false);
                    if (this.Vorname.Trim() != string.Empty)
                    {
                        functionReturnValue = this.Vorname + " " + functionReturnValue;
                    }
                    if (!string.IsNullOrWhiteSpace(this.AkademischerTitel))
                    {
                        functionReturnValue = this.AkademischerTitel + " " + functionReturnValue;
                    }
                    return functionReturnValue;
                }
            }

            /// <summary>
            /// Builds an optional short title, the nobility title and the Namenszusatz, each joined
            /// with "_", then the Nachname. Namenszusatz is checked inside the Adelstitel null
            /// test, so it is included whenever Adelstitel is non-null, even if Adelstitel is
            /// empty.
            /// </summary>
            private string getNachnameFürDruck(ref DORRENIX_Adresse_natürlichePerson ap, bool mitAkadTitel)
            {
                string tmpGetSchreibweiseAlsZeile = "";
                if (mitAkadTitel == true)
                {
                    if (ap.AkadTitelWennDrOderProf != null)
                    {
                        if (ap.AkadTitelWennDrOderProf.Length > 0)
                        {
                            tmpGetSchreibweiseAlsZeile = tmpGetSchreibweiseAlsZeile + ap.AkadTitelWennDrOderProf + " ";
                        }
                    }
                }

                if (ap.Adelstitel != null)
                {
                    if (ap.Adelstitel.Length > 0)
                    {
                        tmpGetSchreibweiseAlsZeile = tmpGetSchreibweiseAlsZeile + ap.Adelstitel + "_";
                    }

                    if (ap.Namenszusatz != null)
                    {
                        if (ap.Namenszusatz.Length > 0)
                        {
                            tmpGetSchreibweiseAlsZeile = tmpGetSchreibweiseAlsZeile + ap.Namenszusatz + "_";
                        }
                    }
                }

                tmpGetSchreibweiseAlsZeile += ap.Nachname;
                // Converts the joining underscores to spaces, together with any underscore stored
                // in Nachname.
                return tmpGetSchreibweiseAlsZeile.Replace("_", " ");
            }

            /// <summary>
            /// Reduces AkademischerTitel to "Prof. Dr.", "Prof." or "Dr." by case-insensitive
            /// substring search, with the longest form checked first. Otherwise "prof. dr. med."
            /// would give "Prof.". "Dr. rer. nat." gives "Dr.", and "Dipl.-Ing." gives an empty
            /// string.
            /// </summary>
            public string AkadTitelWennDrOderProf
            {
                get
                {
                    if (this.AkademischerTitel.ToLower().IndexOf("Prof. Dr.".ToLower()) >= 0)
                    {
                        return "Prof. Dr.";
                    }
                    else if (this.AkademischerTitel.ToLower().IndexOf("Prof.".ToLower()) >= 0)
                    {
                        return "Prof.";
                    }
                    else if (this.AkademischerTitel.ToLower().IndexOf("Dr.".ToLower()) >= 0)
                    {
                        return "Dr.";
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Every field defaults to "". Bezeichnung2 and Bezeichnung3 can hold a contact person,
        /// which the methods below recognise by a leading "Herr" or "Frau".
        /// </summary>
        [Serializable()]
        [DataContract]
        public class DORRENIX_Adresse_JuristischePerson
        {
            [DataMember]
            public string Anrede { get; set; } = "";
            [DataMember]
            public string Bezeichnung1 { get; set; } = "";
            [DataMember]
            public string Bezeichnung2 { get; set; } = "";
            [DataMember]
            public string Bezeichnung3 { get; set; } = "";

            /// <summary>
            /// Returns Bezeichnung3 when it is non-blank, otherwise Bezeichnung2 when it starts
            /// with "Herr" or "Frau" (case-sensitive, so "Herrn" also matches), otherwise
            /// "[Stamm]". Example: Bezeichnung2 "Frau Beispiel" with an empty Bezeichnung3 gives
            /// "Frau Beispiel", and Bezeichnung2 "Vertrieb" gives "[Stamm]".
            /// </summary>
            public string GetBezeichnung3BeiGruppierung()
            {
                if (string.IsNullOrWhiteSpace(this.Bezeichnung3))
                {
                    if (this.Bezeichnung2.StartsWith("Herr") | this.Bezeichnung2.StartsWith("Frau"))
                    {
                        return this.Bezeichnung2;
                    }
                    else
                    {
                        return "[Stamm]";
                    }
                }
                else
                {
                    return this.Bezeichnung3;
                }
            }

            /// <summary>
            /// Returns the first of Bezeichnung2 and Bezeichnung3 that starts with "Herr" or
            /// "Frau", or an empty string. Both fields must be non-null.
            /// </summary>
            public string GetNatürlichePerson()
            {
                if (this.Bezeichnung2.StartsWith("Herr") || this.Bezeichnung2.StartsWith("Frau"))
                {
                    return this.Bezeichnung2;
                }
                else if (this.Bezeichnung3.StartsWith("Herr") || this.Bezeichnung3.StartsWith("Frau"))
                {
                    return this.Bezeichnung3;
                }
                else
                    return string.Empty;

            }

        }
        #endregion

        #region DORRENIX_Listen_Bezeichnung1

        /// <summary>
        /// Builds the main list label. For persons, a non-blank ZusätzlicherAnsprechPartner wins;
        /// otherwise the result is EinzeiligeSchreibweise, with two persons joined by "; ". For an
        /// entity, a contact person wins; otherwise Bezeichnung1 is followed by " - " and each of
        /// Bezeichnung2 and Bezeichnung3 that does not contain "Herr" or "Frau". Example: "Werk
        /// Nord", "Abteilung X" and an empty third field give "Werk Nord - Abteilung X".
        /// </summary>
        public string DORRENIX_Listen_Bezeichnung1()
        {
            switch (this.AdressArt)
            {
                case eAdressArt.zweiPersonenAdresse:
                    {
                        if (!string.IsNullOrWhiteSpace(this.ZusätzlicherAnsprechPartner))
                        {
                            return this.ZusätzlicherAnsprechPartner.Replace("_", " ");
                        }

                        return this.natürlichePerson1.EinzeiligeSchreibweise + "; " + this.natürlichePerson2.EinzeiligeSchreibweise;
                    }

                case eAdressArt.einPersonenAdresse:
                    {
                        if (!string.IsNullOrWhiteSpace(this.ZusätzlicherAnsprechPartner))
                        {
                            return this.ZusätzlicherAnsprechPartner.Replace("_", " ");
                        }

                        return this.natürlichePerson1.EinzeiligeSchreibweise;
                    }

                case eAdressArt.juristischePerson:
                    {
                        string tmpNat = this.JuristischePerson.GetNatürlichePerson();
                        if (!string.IsNullOrWhiteSpace(tmpNat))
                        {
                            return tmpNat;
                        }

                        string Erg = this.JuristischePerson.Bezeichnung1;
                        if (!string.IsNullOrWhiteSpace(this.JuristischePerson.Bezeichnung2))
                        {
                            if (!this.JuristischePerson.Bezeichnung2.Contains("Herr") & !this.JuristischePerson.Bezeichnung2.Contains("Frau"))
                                Erg += " - " + this.JuristischePerson.Bezeichnung2;
                        }

                        if (!string.IsNullOrWhiteSpace(this.JuristischePerson.Bezeichnung3))
                        {
                            if (!this.JuristischePerson.Bezeichnung3.Contains("Herr") & !this.JuristischePerson.Bezeichnung3.Contains("Frau"))
                                Erg += " - " + this.JuristischePerson.Bezeichnung3;
                        }

                        return Erg;

                    }
            }

            // Reached only when AdressArt holds a value outside the three members, because every
            // case above returns.
            return string.Empty;

        }

        /// <summary>
        /// Builds the secondary label, which complements the main one. When the main label has been
        /// taken by the contact (ZusätzlicherAnsprechPartner for persons, a contact person for an
        /// entity), this returns what the main label would otherwise have shown; in every other
        /// case it returns an empty string.
        /// </summary>
        public string DORRENIX_Listen_Bezeichnung2()
        {
            switch (this.AdressArt)
            {
                case eAdressArt.einPersonenAdresse:
                    {
                        if (!string.IsNullOrWhiteSpace(this.ZusätzlicherAnsprechPartner))
                        {
                            return this.natürlichePerson1.EinzeiligeSchreibweise.Replace("_", " ");
                        }
                        break;
                    }

                case eAdressArt.zweiPersonenAdresse:
                    {
                        if (!string.IsNullOrWhiteSpace(this.ZusätzlicherAnsprechPartner))
                        {
                            return this.natürlichePerson1.EinzeiligeSchreibweise.Replace("_", " ") + "; " + this.natürlichePerson2.EinzeiligeSchreibweise.Replace("_", " ");
                        }
                        break;
                    }

                case eAdressArt.juristischePerson:
                    {
                        if (!string.IsNullOrWhiteSpace(this.JuristischePerson.GetNatürlichePerson()))
                        {
                            string Erg = this.JuristischePerson.Bezeichnung1;
                            if (!string.IsNullOrWhiteSpace(this.JuristischePerson.Bezeichnung2))
                            {
                                if (!this.JuristischePerson.Bezeichnung2.Contains("Herr") & !this.JuristischePerson.Bezeichnung2.Contains("Frau"))
                                    Erg += " - " + this.JuristischePerson.Bezeichnung2;
                            }
    
                            if (!string.IsNullOrWhiteSpace(this.JuristischePerson.Bezeichnung3))
                            {
                                if (!this.JuristischePerson.Bezeichnung3.Contains("Herr") & !this.JuristischePerson.Bezeichnung3.Contains("Frau"))
                                    Erg += " - " + this.JuristischePerson.Bezeichnung3;
                            }

                            return Erg;
                        }
                        break;
                    }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gives a one-line summary. Entities join the non-blank Bezeichnungen with ", " without
        /// filtering out contact names, and a non-blank ZusätzlicherAnsprechPartner is appended
        /// with ", ". Example: "Werk Nord" and "Herr Beispiel" give "Werk Nord, Herr Beispiel".
        /// Bezeichnung2 and Bezeichnung3 must be non-null because Trim is called on them.
        /// </summary>
        public string AlsText
        {
            get
            {
                string erstellterText = string.Empty;
                switch (this.AdressArt)
                {
                    case eAdressArt.zweiPersonenAdresse:
                        {
                            erstellterText = this.natürlichePerson1.EinzeiligeSchreibweise + "; " + this.natürlichePerson2.EinzeiligeSchreibweise;
                            break;
                        }

                    case eAdressArt.einPersonenAdresse:
                        {
                            erstellterText = this.natürlichePerson1.EinzeiligeSchreibweise;
                            break;
                        }

                    case eAdressArt.juristischePerson:
                        {
                            erstellterText = this.JuristischePerson.Bezeichnung1;

                            if (this.JuristischePerson.Bezeichnung2.Trim() != string.Empty)
                            {
                                erstellterText = erstellterText + ", " + this.JuristischePerson.Bezeichnung2;
                            }
                            if (this.JuristischePerson.Bezeichnung3.Trim() != string.Empty)
                            {
                                erstellterText = erstellterText + ", " + this.JuristischePerson.Bezeichnung3;
                            } 
                            break;

                        }
                }

                if (!string.IsNullOrWhiteSpace(this.ZusätzlicherAnsprechPartner))
                {
                    erstellterText = erstellterText + ", " + this.ZusätzlicherAnsprechPartner;
                }

                return erstellterText;
            }
        }

        /// <summary>
        /// Lets lists and debug views show the AlsText summary.
        /// </summary>
        public override string ToString()
        {
            return AlsText;
        }

        #endregion

        #region Funktionen

        /// <summary>
        /// Appends the one-line address, including its trailing space, to a Google Maps query URL.
        /// UseShellExecute hands the URL to the operating system's default handler.
        /// </summary>
        public void InGoogleZeigen()
        {
            string tmp = "https://maps.google.com/maps?q=" + this.Anschrift.getAnrschriftAlsOneLine();

            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(tmp) { UseShellExecute = true });
        }

        /// <summary>
        /// Returns an optional short title and a space, then Vorname and a trailing space. Example:
        /// "Dr. Anna ". An empty Vorname still yields a single space.
        /// </summary>
        public string getVornameFürDruck(ref DORRENIX_Adresse_natürlichePerson ap, bool mitAkadTitel)
        {
            string OutVorname = string.Empty;

            if (mitAkadTitel == true)
            {
                if (ap.AkadTitelWennDrOderProf != null)
                {
                    if (ap.AkadTitelWennDrOderProf.Length > 0)
                    {
                        OutVorname = OutVorname + ap.AkadTitelWennDrOderProf + " ";
                    }

                }
            }


            OutVorname = OutVorname + ap.Vorname + " ";

            return OutVorname;

        }

        /// <summary>
        /// Entities delegate to JuristischePerson's rule. Persons return
        /// ZusätzlicherAnsprechPartner when it is non-blank, otherwise "[Stamm]".
        /// </summary>
        public string GetBezeichnung3BeiGruppierung()
        {
            if (this.AdressArt == eAdressArt.juristischePerson)
            {
                return this.JuristischePerson.GetBezeichnung3BeiGruppierung();
            }

            if (string.IsNullOrWhiteSpace(this.ZusätzlicherAnsprechPartner))
            {
                return "[Stamm]";
            }
            else
            {
               return this.ZusätzlicherAnsprechPartner;
            }
        }

        #endregion
        private string _Funktion;

        [DataMember]
        public string Funktion
        {
            get { return _Funktion; }

            set { _Funktion = value; }
        }

        /// <summary>
        /// Serialized flag, false by default; no member of this class reads it.
        /// </summary>
        private bool _IstGruppiert = false;

        [DataMember]
        public bool IstGruppiert
        {
            get { return _IstGruppiert; }

            set { _IstGruppiert = value; }
        }

    }


    [Serializable()]
    [DataContract]
    public class DORRENIX_Adresse_Homepage
    {

        private string _Adresse = "";
        [DataMember]
        public string Adresse
        {
            get { return _Adresse; }

            set { _Adresse = value; }
        }

        private string _Beschreibung = "";
        [DataMember]
        public string Beschreibung
        {
            get { return _Beschreibung; }

            set { _Beschreibung = value; }
        }

        public DORRENIX_Adresse_Homepage()
        {
        }

        public DORRENIX_Adresse_Homepage(string Adresse)
        {
            this.Adresse = Adresse;
        }

        public DORRENIX_Adresse_Homepage(string Adresse, string Beschreibung)
        {
            this.Adresse = Adresse;
            this.Beschreibung = Beschreibung;
        }

        public void Aufrufen()
        {
            string tmp = Adresse;

            if (!tmp.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !tmp.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                tmp = "http://" + tmp;
            }
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(tmp) { UseShellExecute = true });

        }

    }

    [Serializable()]
    [DataContract]
    public class DORRENIX_Adresse_EmailAdresse
    {
        private string _EMailAdresse = "";
        [DataMember]
        public string EMailAdresse
        {
            get { return _EMailAdresse; }

            set { _EMailAdresse = value; }
        }

        private string _Beschreibung = "";
        [DataMember]
        public string Beschreibung
        {
            get { return _Beschreibung; }

            set { _Beschreibung = value; }
        }

        public DORRENIX_Adresse_EmailAdresse()
        {
        }

        /// <summary>
        /// Returns "Beschreibung: address" when Beschreibung is non-blank, otherwise only the
        /// address.
        /// </summary>
        public string GetEinzeiligeSchreibweise()
        {
            string functionReturnValue = string.Empty;
            if (!string.IsNullOrWhiteSpace(this.Beschreibung))
            {
                functionReturnValue = this.Beschreibung + ": ";
            }
            functionReturnValue += this.EMailAdresse;
            return functionReturnValue;
        }

        public DORRENIX_Adresse_EmailAdresse(string EmailAdresse, string Beschreibung)
        {
            this.EMailAdresse = EmailAdresse;
            this.Beschreibung = Beschreibung;
        }

        /// <summary>
        /// Skips an empty address; EMailAdresse must be non-null for the Length check. The mailto
        /// text is handed to the shell's default handler.
        /// </summary>
        public void Mailto()
        {
            if (this.EMailAdresse.Length > 0)
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mailto://" + this.EMailAdresse) { UseShellExecute = true });
            }
        }
        
    }

    [Serializable()]
    [DataContract]
    public class DORRENIX_Adresse_TelekommunikationsMittel
    {
        /// <summary>
        /// getKommunikationsMittelAlsString prints only Telefon and Fax; Mobil entries never appear
        /// there.
        /// </summary>
        public enum eArt
        {
            Telefon,
            Mobil,
            Fax
        }

        private eArt _Art = eArt.Telefon;
        [DataMember]
        public DORRENIX_Adresse_TelekommunikationsMittel.eArt Art
        {
            get { return _Art; }

            set { _Art = value; }
        }

        public DORRENIX_Adresse_TelekommunikationsMittel()
        {
        }

        /// <summary>
        /// This constructor stores null or whitespace-only Nummer and Beschreibung as "", while the
        /// parameterless constructor leaves both null.
        /// </summary>
        public DORRENIX_Adresse_TelekommunikationsMittel(DORRENIX_Adresse_TelekommunikationsMittel.eArt Art, string Nummer, string Beschreibung)
        {
            this.Art = Art;
            if (!string.IsNullOrWhiteSpace(Nummer))
            {
                this.Nummer = Nummer;
            }
            else
            {
                this.Nummer = "";
            }
            if (!string.IsNullOrWhiteSpace(Beschreibung))
            {
                this.Beschreibung = Beschreibung;
            }
            else
            {
                this.Beschreibung = "";
            }
        }

        private string _Nummer;

        [DataMember]
        public string Nummer
        {
            get { return _Nummer; }

            set { _Nummer = value; }
        }

        private string _Beschreibung;

        [DataMember]
        public string Beschreibung
        {
            get { return _Beschreibung; }

            set { _Beschreibung = value; }
        }

        /// <summary>
        /// Returns "Beschreibung: Nummer" when Beschreibung is non-blank, otherwise only the
        /// number.
        /// </summary>
        public string GetEinzeiligeSchreibweise()
        {
            string functionReturnValue = string.Empty;
            if (!string.IsNullOrWhiteSpace(this.Beschreibung))
            {
                functionReturnValue = this.Beschreibung + ": ";
            }
            functionReturnValue += this.Nummer;
            return functionReturnValue;
        }

        /// <summary>
        /// Returns the trimmed ZiffernFilter result, or DBNull.Value when that result is empty.
        /// </summary>
        private object getAmtNurNummer()
        {
            string tmpNummerAmt = IXRITRA.Funktionen.Funktionen.ZiffernFilter(this.Nummer.Trim(), false).Trim();
            if (tmpNummerAmt.Length > 0)
            {
                return tmpNummerAmt;
            }
            else
            {
                return DBNull.Value;
            }
        }


        /// <summary>
        /// Compares the raw Nummer case- and space-sensitively with five fixed prefixes. "01701234"
        /// returns true, while " 0170" and "+49 170" return false. Nummer must be non-null.
        /// </summary>
        public bool istHandyNummer()
        {
            if (this.Nummer.StartsWith("01") | this.Nummer.StartsWith("00491") | this.Nummer.StartsWith("+491") | this.Nummer.StartsWith("+49-1") | this.Nummer.StartsWith("0049-1"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Anrufen()
        {
        }

    }

    [Serializable]
    [DataContract]
    public class DORRENIX_Adresse_Anschrift
    {
        /// <summary>
        /// Every part starts as "", so the formatters below can call Trim unless a caller sets a
        /// part to null.
        /// </summary>
        private string _Straße = "";
        private string _Hausnummer = "";
        private string _HausnummerZusatz = "";
        private string _Land = "";
        private string _PLZ = "";
        private string _Ort = "";
        /// <summary>
        /// Straße, ohne Hausnummer
        /// </summary>
        [DataMember]
        public string Straße
        {
            get { return _Straße; }
            set { _Straße = value; }
        }

        [DataMember]
        public string Hausnummer
        {
            get { return _Hausnummer; }
            set { _Hausnummer = value; }
        }

        [DataMember]
        public string HausnummerZusatz
        {
            get { return _HausnummerZusatz; }
            set { _HausnummerZusatz = value; }
        }

        [DataMember]
        public string Land
        {
            get
            {
                return _Land;
            }

            set
            {
                _Land = value;

            }
        }

        [DataMember]
        public string PLZ
        {
            get { return _PLZ; }

            set { _PLZ = value; }
        }

        [DataMember]
        public string Ort
        {
            get { return _Ort; }

            set { _Ort = value; }
        }

        /// <summary>
        /// Builds two lines, "Straße HausnummerZusatz" and "PLZ Ort". Hausnummer is not trimmed and
        /// is joined to the suffix without a space, so "12" and "a" give "12a". Land is added as a
        /// third line unless it starts with ".", "Deutschland" or "DEU" (case-sensitive). An empty
        /// Land passes this test and adds an empty line.
        /// </summary>
        public string GetFormatierteAnschrift()
        {
            string Erg = (this.Straße.Trim() + " " + this.Hausnummer + this.HausnummerZusatz.Trim() + Environment.NewLine + this.PLZ.Trim() + " " + this.Ort.Trim());

            if (this.Land != null)
            {
                if (this.Land != null)
                {
                    if (!this.Land.StartsWith(".") && !this.Land.StartsWith("Deutschland") && !this.Land.StartsWith("DEU"))
                    {
                        Erg += Environment.NewLine + this.Land;
                    }
                }
            }

            return Erg;
        }

        /// <summary>
        /// Same parts as GetFormatierteAnschrift on one line with ", " between street and place,
        /// and without Land.
        /// </summary>
        public string GetFormatierteAnschrift2()
        {
            string Erg = (this.Straße.Trim() + " " + this.Hausnummer + this.HausnummerZusatz.Trim() + ", " + this.PLZ.Trim() + " " + this.Ort.Trim());

            return Erg;
        }

        /// <summary>
        /// Appends only the non-blank parts, each followed by a space, so the result ends with a
        /// space unless it is empty. Here Hausnummer and its suffix are separated: "Hauptstr. 5 a
        /// 12345 Stadt ".
        /// </summary>
        public string getAnrschriftAlsOneLine()
        {
            StringBuilder tmpgetAnschriftAlsOneLine = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(this.Straße))
            {
                tmpgetAnschriftAlsOneLine.Append(this.Straße + " ");
            }

            if (!string.IsNullOrWhiteSpace(Hausnummer))
            {
                tmpgetAnschriftAlsOneLine.Append(Hausnummer + " ");
            }

            if (!string.IsNullOrWhiteSpace(this.HausnummerZusatz))
            {
                tmpgetAnschriftAlsOneLine.Append(this.HausnummerZusatz + " ");
            }

            if (!string.IsNullOrWhiteSpace(PLZ))
            {
                tmpgetAnschriftAlsOneLine.Append(PLZ + " ");
            }

            if (!string.IsNullOrWhiteSpace(Ort))
            {
                tmpgetAnschriftAlsOneLine.Append(Ort + " ");
            }

            return tmpgetAnschriftAlsOneLine.ToString();
        }



    }

}
