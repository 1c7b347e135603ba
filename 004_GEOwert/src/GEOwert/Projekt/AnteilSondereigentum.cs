/*
 * Keeps the wording for a unit of separate ownership and its special-use right: the unit, its
 * floor, its position and the numbers of the related plans. The defaults form a complete example
 * entry. Each setter goes through SetDirtyProperty. The four bool setters also raise a change for
 * a combined flag that ANDs two of them, so a bound view refreshes that flag whenever either input
 * changes.
 */
using GEOwert.Mvvm;

namespace GEOwert.Projekt
{
    public class AnteilSondereigentum : BindableBase
    {
        /// <summary>
        /// All flags start true, so both combined flags are true on a new instance.
        /// </summary>
        private bool _SondereigentumDefiniert = true;
        private bool _SondernutzungsrechtDefiniert = true;
        private string _Sondernutzungsrecht = "einen Stellplatz";
        private bool _MitSondernutzungsrechtplan = true;
        private string _Sondernutzungsrechtplan = "im Aufteilungsplan";
        /// <summary>
        /// Plan numbers are kept as strings, so a value such as "1" is stored and shown as text and
        /// never parsed.
        /// </summary>
        private string _SondernutzungsrechtplanNr = "1";

        private string _Sondereigentum = "der Wohnung";
        private string _Geschoss = "EG";
        private string _Lage = "links";
        private bool _MitAufteilungsplan = true;
        private string _AufteilungsplanNr = "1";

        public bool SondereigentumDefiniert
        {
            get => _SondereigentumDefiniert;
            set
            {
                SetDirtyProperty(ref _SondereigentumDefiniert, value);
                // The name passed is a plain string and must match the property name exactly, or
                // the refresh silently stops. The result of SetDirtyProperty is not checked, so
                // this raise happens on every assignment.
                RaisePropertyChanged("SondereigentumDefiniertUndMitAufteilungsplan");
            }
        }

        public bool SondernutzungsrechtDefiniert
        {
            get => _SondernutzungsrechtDefiniert;
            set
            {
                SetDirtyProperty(ref _SondernutzungsrechtDefiniert, value);
                RaisePropertyChanged("SondernutzungsrechtUndAufteilungsplanDefiniert");
            }
        }

        /// <summary>
        /// Computed on every read with no backing field. Its only change notifications come from
        /// the setters of SondernutzungsrechtDefiniert and MitSondernutzungsrechtplan.
        /// </summary>
        public bool SondernutzungsrechtUndAufteilungsplanDefiniert => SondernutzungsrechtDefiniert && MitSondernutzungsrechtplan;

        public string Sondernutzungsrecht
        {
            get => _Sondernutzungsrecht;
            set => SetDirtyProperty(ref _Sondernutzungsrecht, value);
        }

        /// <summary>
        /// Changing this also raises a change for
        /// SondernutzungsrechtUndAufteilungsplanDefiniert, so a bound view re-reads the
        /// combined value.
        /// </summary>
        public bool MitSondernutzungsrechtplan
        {
            get => _MitSondernutzungsrechtplan;
            set
            {
                SetDirtyProperty(ref _MitSondernutzungsrechtplan, value);
                RaisePropertyChanged("SondernutzungsrechtUndAufteilungsplanDefiniert");
            }
        }

        public string Sondernutzungsrechtplan
        {
            get => _Sondernutzungsrechtplan;
            set => SetDirtyProperty(ref _Sondernutzungsrechtplan, value);
        }

        public string SondernutzungsrechtplanNr
        {
            get => _SondernutzungsrechtplanNr;
            set => SetDirtyProperty(ref _SondernutzungsrechtplanNr, value);
        }

        public string Sondereigentum
        {
            get => _Sondereigentum;
            set => SetDirtyProperty(ref _Sondereigentum, value);
        }

        public string Geschoss
        {
            get => _Geschoss;
            set => SetDirtyProperty(ref _Geschoss, value);
        }

        public string Lage
        {
            get => _Lage;
            set => SetDirtyProperty(ref _Lage, value);
        }

        /// <summary>
        /// True only when both SondereigentumDefiniert and MitAufteilungsplan are true; the setters
        /// of both inputs raise its change.
        /// </summary>
        public bool SondereigentumDefiniertUndMitAufteilungsplan => SondereigentumDefiniert && MitAufteilungsplan;

        public bool MitAufteilungsplan
        {
            get => _MitAufteilungsplan;
            set
            {
                SetDirtyProperty(ref _MitAufteilungsplan, value);
                RaisePropertyChanged("SondereigentumDefiniertUndMitAufteilungsplan");
            }
        }

        public string AufteilungsplanNr
        {
            get => _AufteilungsplanNr;
            set => SetDirtyProperty(ref _AufteilungsplanNr, value);
        }
    }
}
