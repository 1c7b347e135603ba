/*
 * Password check rule that passes once the password has at least eight characters; it is rated
 * critical with weight 3 and supplies a hint text.
 */
namespace IXRITRA.Funktionen.Verschlüsselung.Algorithmen
{
    class paMindestlänge : Prüfalgorithmus
    {
        #region Properties

        public override string Hinweis
        {
            get
            {
                return "Ein Passwort mit unter 8 Zeichen ist zu kurz.";
            }
        }

        public override int Gewichtung
        {
            get { return 3; }
        }

        #endregion

        #region Methoden

        public paMindestlänge() : base(Sicherheitshinweis.eSchweregrad.Kritisch)
        {
        }

        public override bool Prüfen(string Passwort, KomplexePasswörter kp)
        {
            // Counts UTF-16 chars, so seven characters fail and eight pass; a null password
            // throws.
            if (Passwort.Length >= 8)
            {
                return true;
            }
            return false;
        }
        #endregion

    }
}
