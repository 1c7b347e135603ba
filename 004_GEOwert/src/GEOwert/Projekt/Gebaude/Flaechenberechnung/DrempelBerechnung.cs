/*
 * Computes the floor-area deduction for one knee wall (Drempel) under a sloping roof, from its
 * height, length and roof angle. The wall's parent `BerechnungsAnsatz` provides the room width `A`
 * and a multiplier. Each input setter notifies `Abzug` so bound displays recompute. The class also
 * supplies values for named print variables.
 */
using IXRITRA.Druck;
using GEOwert.Mvvm;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GEOwert.Projekt.Gebaude.Flaechenberechnung
{
    public class DrempelBerechnung : BindableBase, iDruckObjekt, iDruckObjektTabellenZeile
    {
        decimal _Höhe;
        public decimal Höhe { get { return _Höhe; } set { if (SetDirtyProperty(ref _Höhe, value)) RaisePropertyChanged(nameof(Abzug)); } }
        decimal _Länge;
        public decimal Länge { get { return _Länge; } set { if (SetDirtyProperty(ref _Länge, value)) RaisePropertyChanged(nameof(Abzug)); } }

        decimal _Winkel;
        public decimal Winkel
        {
            get { return _Winkel; }
            set
            {
                // Angles above 90 are mirrored, so 120 is stored as 60. Either angle gives the
                // same slope steepness.
                if (value > 90)
                    value = 180 - value;
                if (SetDirtyProperty(ref _Winkel, value))
                    RaisePropertyChanged(nameof(Abzug));
            }
        }

        public void Fokus()
        {
            // Raises a change notification for the name "Fokussieren", which is not a property of
            // this class.
            RaisePropertyChanged("Fokussieren");
        }

        public string DrempelBezeichnung()
        {
            // Otherwise the label is the 1-based position in the parent's list: the first wall is
            // "#1".
            if (Parent == null)
                return "ohne Bezeichnung";
            else
                return "#" + (Parent.Drempel.IndexOf(this) + 1).ToString();
        }

        public void Entfernen()
        {
            Parent.Drempel.Remove(this);
        }

        BerechnungsAnsatz _parent;
        public BerechnungsAnsatz Parent => _parent;

        public string VordergrundFarbe
        {
            get
            {
                return null;
            }
        }

        public void SetParent(BerechnungsAnsatz Parent)
        {
            _parent = Parent;
        }

        /// <summary>
        /// Converts degrees to radians for `Math.Tan`. For example, 45° gives π/4.
        /// </summary>
        double getDachneigungAlsBogenmaß() => Math.PI / 180 * (double)Winkel;

        public bool IstDefiniert()
        {
            // A zero angle counts as undefined. This keeps `Abzug` from dividing by tan(0).
            return Länge > 0 && Winkel > 0;
        }

        decimal längeBis2Meter()
        {
            // Horizontal distance from the wall until the roof reaches 2 m: (2 − height) /
            // tan(angle).
            return ((2 - Höhe) / Convert.ToDecimal(Math.Tan(getDachneigungAlsBogenmaß())));
        }


        decimal längeBis1Meter()
        {
            return ((1 - Höhe) / Convert.ToDecimal(Math.Tan(getDachneigungAlsBogenmaß())));
        }

        decimal AbzugUnter1M()
        {
            if (Höhe < 1)
                return ((1 - Höhe) / Convert.ToDecimal(Math.Tan(getDachneigungAlsBogenmaß())) * Länge);
            else
                return 0;
        }

        decimal AbzugZwischen1und2M()
        {
            decimal m1 = AbzugUnter1M();
            // At height 0.5, 45° and length 4: the strip below 1 m is 0.5·4 = 2. Then (1.5·4 −
            // 2)/2 = 2, which is the 1 m wide strip between 1 and 2 m counted at half area.
            return ((2 - Höhe) / Convert.ToDecimal(Math.Tan(getDachneigungAlsBogenmaß())) * Länge - m1) / 2;
        }

        public decimal Abzug()
        {
            // `SetParent` must have been called, since the parent's width is read before any other
            // check.
            decimal _A = _parent.A;

            // A wall of 2 m or more leaves the whole width at full height: nothing to deduct.
            if (!IstDefiniert() || Höhe >= 2)
                return 0;

            if (Höhe < 1)
            {
                // unter 1 m Drempel
                if (längeBis1Meter() > _A)
                {
                    return (_A * Länge).KaufmännischRunden(); // ganze Breite unter 1 m: voller Abzug
                }
                else if (längeBis2Meter() > _A)
                {
                    // The 2 m line falls outside the width. Example: width A = 1 with the values
                    // above gives 2 + (1 − 0.5)·4/2 = 3.
                    return (AbzugUnter1M() + (_A - längeBis1Meter()) * Länge/2).KaufmännischRunden();
                }
                else
                {
                    return (AbzugUnter1M() + AbzugZwischen1und2M()).KaufmännischRunden();
                }
            }
            else
            {
                // Drempel über 1m
                if (längeBis2Meter() > _A)
                {
                    // The whole width lies between 1 and 2 m, so half of A·Länge is deducted.
                    return (_A * Länge / 2).KaufmännischRunden();
                }
                else
                {
                    return AbzugZwischen1und2M().KaufmännischRunden();
                }

            }
        }

        public string GetVariablenErgebnis(string Variable)
        {
            // Keys are trimmed and lower-cased. An unknown key returns an empty string, and the
            // deduction is scaled by the parent's `Multiplikator`.
            switch (Variable.Trim().ToLower())
            {
                case "drempel":
                    return Höhe.AlsDecimalText();
                case "drempellaenge":
                    return Länge.AlsDecimalText();
                case "dachneigung":
                    return Winkel.AlsDecimalText();
                case "abzugdrempel":
                    return (Abzug()*Parent.Multiplikator).AlsDecimalText();
            }
            return string.Empty;
        }

        public IEnumerable<iDruckObjekt> TabelleAbfragen(string TabellenName)
        {
            return null;
        }
    }
}
