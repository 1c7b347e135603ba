using System.IO;
using System.Xml.Serialization;
using GEOwert.Mvvm;

namespace GEOwert.Projekt
{
    /// <summary>
    /// The project file (.wertx): information and parameters, written and read as XML through the
    /// Serialisierer. The last file created or loaded is <see cref="Instanz"/>; the model reads its
    /// settings from there and marks it dirty on every change.
    /// </summary>
    public class Datei : BindableBase
    {
        #region Statisch

        public static Datei Instanz { get; set; }

        /// <summary>
        /// True while a file is being read, so setters do not count loaded values as edits.
        /// </summary>
        public static bool WirdDeserialisiert { get; private set; }

        /// <summary>
        /// Marks the current project file as changed; the same as <see cref="DateiDirty"/> on
        /// <see cref="Instanz"/>. Ignored while a file is being read.
        /// </summary>
        public static void SetDirty()
        {
            if (!WirdDeserialisiert)
                Instanz?.DateiDirty();
        }

        #endregion

        #region Konstruktoren

        /// <summary>
        /// New empty project with one valuation subarea. While a file is read, XmlSerializer uses
        /// this constructor too, and then nothing is added.
        /// </summary>
        public Datei()
        {
            if (WirdDeserialisiert)
                return;
            Instanz = this;
            Information.Flurstuecke.lstBewertungsteilbereiche.Add(new Flurstuecke.Bewertungsteilbereich());
        }

        /// <summary>
        /// Loads a project from the bytes of a .wertx file and restores the parent links.
        /// </summary>
        public Datei(byte[] Data)
        {
            Instanz = this;
            WirdDeserialisiert = true;
            try
            {
                var geladen = Serialisierer.Serialisierer.Laden<Datei>(Data);
                Information = geladen.Information;
                Parameter = geladen.Parameter;
            }
            finally
            {
                WirdDeserialisiert = false;
            }
            if (Information.Flurstuecke.lstBewertungsteilbereiche.Count == 0)
                Information.Flurstuecke.lstBewertungsteilbereiche.Add(new Flurstuecke.Bewertungsteilbereich());
            foreach (var bwt in Information.Flurstuecke.lstBewertungsteilbereiche)
            {
                bwt.Gebaeude.parent = bwt;
                foreach (var gebaude in bwt.Gebaeude.lstGebaeude)
                {
                    gebaude.parent = bwt.Gebaeude;
                    gebaude.AfterDeserialisierung();
                }
            }
            Dirty = false;
        }

        #endregion

        #region Eigenschaften

        public Information Information { get; set; } = new Information();

        public GEOwertParameter Parameter { get; set; } = new GEOwertParameter();

        private bool _Dirty;

        /// <summary>
        /// True when the project changed since it was loaded or saved.
        /// </summary>
        [XmlIgnore]
        public bool Dirty
        {
            get => _Dirty;
            private set
            {
                if (_Dirty != value)
                {
                    _Dirty = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Marks this project file as changed.
        /// </summary>
        public void DateiDirty()
        {
            Dirty = true;
        }

        /// <summary>
        /// The project as .wertx bytes; afterwards the file counts as saved unless DirtyBeibehalten.
        /// </summary>
        public byte[] Speichern(bool DirtyBeibehalten)
        {
            var bytes = Serialisierer.Serialisierer.getBytes(this);
            if (!DirtyBeibehalten)
                Dirty = false;
            return bytes;
        }

        /// <summary>
        /// Writes the .wertx bytes to the stream; afterwards the file counts as saved.
        /// </summary>
        public void SpeichernAsStream(Stream stream)
        {
            stream.Write(Speichern(false));
        }

        #endregion
    }
}
