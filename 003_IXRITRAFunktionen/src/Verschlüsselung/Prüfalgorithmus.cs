namespace IXRITRA.Funktionen.Verschlüsselung
{
    /// <summary>
    /// Basisklasse für alle Prüfalgorithmen
    /// </summary>
    public abstract class Prüfalgorithmus
    {

        public abstract string Hinweis { get; }

        /// <summary>
        /// Wie viel Prozent an Gewichtung hat diese Art von Prüfung an der Bewertung des Passwortes.
        /// </summary>
        public abstract int Gewichtung { get; }
        

        /// <summary>
        /// Returns true if the password passes this check. On false, the caller adds Gewichtung and
        /// records a Sicherheitshinweis.
        /// </summary>
        public abstract bool Prüfen(string Passwort, KomplexePasswörter kp);


        private Sicherheitshinweis.eSchweregrad _Schweregrad;

        public Sicherheitshinweis.eSchweregrad Schweregrad
        {
            get
            {
                return _Schweregrad;
            }
        }

        /// <summary>
        /// Subclasses also need a public parameterless constructor, because KomplexePasswörter
        /// creates them via Activator.CreateInstance.
        /// </summary>
        public Prüfalgorithmus(Sicherheitshinweis.eSchweregrad Schweregrad)
        {
            _Schweregrad = Schweregrad;
        }

        /// <summary>
        /// A subclass may change severity during Prüfen. Auswertung_nicht_möglich keeps its weight
        /// out of HöchsterSicherheitsIndex.
        /// </summary>
        protected void AktualisiereSchweregrad(Sicherheitshinweis.eSchweregrad Schweregrad)
        {
            _Schweregrad = Schweregrad;
        }


    }
}
