/*
 * Holds the distance of a timesheet kilometre entry, either as a single typed value or as the
 * difference of two odometer readings, plus optional start and stop coordinates. The Strecke
 * getter picks the mode: once both readings are above zero, it computes Tachostand2 minus
 * Tachostand1 and ignores the stored value. The string properties parse user input and format
 * values for binding. Each setter that changes a reading raises change notifications for the
 * dependent display properties, so bound views refresh.
 */
using System;
using System.Runtime.Serialization;
using System.Globalization;
using IXRITRA.Funktionen.MVVM;

namespace JallaTia.Data.Datenhaltung.DORRENIX_TIM_Stundenzettel
{
    [Serializable]
    [DataContract]
    public class DORRENIX_TIM_Stundenzettel_Kilometer : gsBindableBase
    {
        /// <summary>
        /// Single-value distance, returned only while at least one odometer reading is zero.
        /// </summary>
        private int _Strecke;

        [DataMember]
        public int Strecke { get
            {
                // Example: readings 12000 and 12150 give 150; if the end reading is lower than the
                // start, the result is negative.
                if (istStreckePerTachostand())
                {
                    return Tachostand2 - Tachostand1;
                } else
                {
                    return this._Strecke;
                }

            } set
            {
                this._Strecke = value;
            }
        }

        private Koordinate _StopKoordinate;

        [DataMember]
        public Koordinate StopKoordinate { get { return _StopKoordinate; } set { _StopKoordinate = value; } }

        private Koordinate _StartKoordinate;

        [DataMember]
        public Koordinate StartKoordinate { get { return _StartKoordinate; } set { _StartKoordinate = value; } }

        public bool istEinzelwertStrecke() { return !istStreckePerTachostand(); }

        /// <summary>
        /// Both readings must be above zero, because a zero reading counts as not entered.
        /// </summary>
        public bool istStreckePerTachostand() { return Tachostand1 > 0 & Tachostand2 > 0; }



        /// <summary>
        /// Returns the larger reading whichever of the two fields holds it.
        /// </summary>
        public int getHöchstenTachostand()
        {
            return (Tachostand1 > Tachostand2 ? Tachostand1 : Tachostand2);

        }



        private int _Tachostand1;

        [DataMember]
        public int Tachostand1 { 
            get { return _Tachostand1; } 
            set 
            {
                _Tachostand1 = value;
                // Strecke and the display texts depend on this reading, so the derived property
                // names are raised as well.
                RaisePropertyChanged("Tachostand1");
                RaisePropertyChanged("KMInterpteriert");
                RaisePropertyChanged("Tachostand1Interpretiert");

            } 
        }

        public string Tachostand1Interpretiert
        {
            get
            {
                if (this.Tachostand1 == 0)
                {
                    return string.Empty;
                } else
                {
                    return this.Tachostand1.ToString("N0") + " km";
                }
            } set
            {                
                // Accepts text such as "12.345 km": the unit is stripped and the current culture's
                // group separators are allowed, giving 12345 under a culture that groups with '.'.
                // Unparsable text resets the reading to 0, which the getter shows as empty.
                value = value.Trim().Replace("km", "");
                
                int t;
                if (!int.TryParse(value, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out t))
                {
                    this.Tachostand1 = 0;
                }
                else
                {
                    this.Tachostand1 = t;
                }
                RaisePropertyChanged("KMInterpteriert");
            }
        }

        private int _Tachostand2;

        [DataMember]
        public int Tachostand2
        {
            get { return _Tachostand2; }
            set
            {
                _Tachostand2 = value;
                RaisePropertyChanged("Tachostand2");
                RaisePropertyChanged("KMInterpteriert");
                RaisePropertyChanged("Tachostand2Interpretiert");

            }
        }

        public string Tachostand2Interpretiert
        {
            get
            {
                if (this.Tachostand2 == 0)
                {
                    return string.Empty;
                }
                else
                {
                    return this.Tachostand2.ToString("N0") + " km";
                }

            }
            set
            {
                // Parsed the same way as Tachostand1Interpretiert, and a failed parse stores 0.
                value = value.Trim().Replace("km", "");
                int t;
                if (!int.TryParse(value, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out t))
                {
                    this.Tachostand2 = 0;
                }
                else
                {
                    this.Tachostand2 = t;
                }

                RaisePropertyChanged("KMInterpteriert");
            }
        }


        public string KMText
        {
            get
            {
                return (this.Strecke.ToString() + " km");
            }
        }


        public string KMInterpteriert
        {
            get
            {
                // Checked first, so equal readings (difference 0) show as empty rather than as a
                // message.
                if (this.Strecke == 0)
                {
                    return string.Empty; 

                } else if (istStreckePerTachostand())
                {
                    if (this.Tachostand2 > this.Tachostand1) {
                        return this.Strecke.ToString("N0") + " km";
                    } else if (this.Tachostand1 > this.Tachostand2 & this.Tachostand2 > 0)
                    {
                        return "ungültiger Tachostand";
                    } else if (this.Tachostand1 > 0 & this.Tachostand2 == 0)
                    {
                        return "kein Endstand";
                    } else
                    {
                        return "";
                    }
                    
                } else
                {
                    return this.Strecke.ToString("N0") + " km";
                }
            }
            set
            {
                value = value.Trim().Replace("km", "");
                // Clearing both readings switches the entry to single-value mode, so the Strecke
                // getter returns the typed number instead of a difference.
                if (Funktionen.IsNumeric(value))
                {
                    this.Tachostand1 = 0;
                    this.Tachostand2 = 0;

                    this.Strecke = Convert.ToInt32(value);
                } else
                {
                    this.Strecke = 0;
                }
                

                RaisePropertyChanged("KMInterpteriert");
            }
        }
    }
}
