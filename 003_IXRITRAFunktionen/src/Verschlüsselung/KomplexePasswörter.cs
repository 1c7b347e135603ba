using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace IXRITRA.Funktionen.Verschlüsselung
{
    /// <summary>
    /// Passwort Generator und Prüfer, der selbst entscheidet welche Zeichen erhlaubt sind.
    /// Der Username wird geprüft ob er im Passwort vorkommt.
    /// Auch wird geprüft ob die Zeichen des Passwortes nicht denen des Usernamens zu stark ähneln.
    /// Punkte die nach der Prüfung des Passwortes einen Schweregrad zugewiesen bekommen, z.B. bei der Prüfung 
    /// auf Palindrome
    /// </summary>
    public class KomplexePasswörter : IPasswort
    {
        /// <summary>
        /// User Login Name,
        /// wird er im Password erkannt, kann dies ein Sicherheitsrisiko darstellen.
        /// </summary>
        public string Login { get; set; }


        /// <summary>
        /// Steuert welche Prüfalgorithmen ausgeführt werden sollen.
        /// Ist die Liste leer wird sie automatisch mit allen Algorithmen aufgefüllt,
        /// von denen es Child-Klassen gibt.
        /// </summary>
        public List<Prüfalgorithmus> Ausschließlich { get; set; } = new List<Prüfalgorithmus>();

        /// <summary>
        /// Fügt man hier Prüfalgorithmen hinzu -  entweder den Typ angeben, oder
        /// eine neue Instanz eines abgeleiteten Types, werden diese bei der Passwort Prüfung nicht berücksichtigt.
        /// </summary>
        public List<Prüfalgorithmus> Ausgeschlossen { get; set; } = new List<Prüfalgorithmus>();

        private int _SicherheitsIndex;

        private int _HöchsterSicherheitsIndex;

        private Sicherheitshinweis[] _Hinweise;

        /// <summary>
        /// Sicherheitsindex:
        /// Der Sicherheitsindex drückt in Prozent aus, wie gut ein Passwort gewählt wurde.
        /// 100% sind einwandfrei, alles darunter wird von den Prüfroutinen negativ bewertet und dokumentiert.
        /// 
        /// Zu bedenken sind 2 Punkte:
        /// Längere Passwörter sind immer sicherer!
        /// Die Länge der Passwortes hat keinen Einfluss auf den erreichbaren Sicherheitsindex.
        /// 
        /// Unterschiedliche Prüfroutinen können Einfluss auf die Gewichtung haben. So kann die Abwesenheit einer Ziffer
        /// im Passwort mehr als ein Fehler gewichtet werden, als es der Fall ist, wenn das Passwort keine Kleinbuchstaben
        /// enthällt.
        /// 
        /// </summary>
        public int SicherheitsIndex
        {
            get { return _SicherheitsIndex; }
        }

        /// <summary>
        /// Der höchste mängelfreie Index ist aktuell der Index ohne aktive Algorithmen,
        /// die keinerlei Gewichtung einbringen, in den Prüflauf einfließen.
        /// </summary>
        public int HöchsterSicherheitsIndex
        {
            get { return _HöchsterSicherheitsIndex; }
        }

        /// <summary>
        /// Eine Liste der Hinweise ausgehend von den Fehlern absteigend nach Gewichtung sortiert.
        /// </summary>
        public Sicherheitshinweis[] Hinweise
        {
            get { return _Hinweise; }
        }

        /// <summary>
        /// Teste ein Passwort auf Folgen die verboten sind, dem Username zu ähnlich werden
        /// oder den Anforderungen in Bezug auf Groß- und Kleinbuchstaben, Ziffern oder andere Zeichen entsprechen.
        /// </summary>
        /// <param name="Passwort"></param>
        public void Prüfen(string Passwort)
        {
            // If Ausschließlich has entries, only those run and Ausgeschlossen is ignored.
            // Otherwise every Prüfalgorithmus type in all loaded assemblies is created, except the
            // exact runtime types listed in Ausgeschlossen.
            List<Prüfalgorithmus> Algorithmen;

            if(Ausschließlich.Count>0)
            {
                Algorithmen = Ausschließlich;
            }
            else
            {
                Algorithmen = new List<Prüfalgorithmus>();

                // Alle Prüfalgorithmen ermitteln
                Type baseType = typeof(Prüfalgorithmus);
                // Every found type needs a public parameterless constructor for
                // Activator.CreateInstance. GetTypes throws ReflectionTypeLoadException for an
                // assembly whose types cannot be loaded.
                Type[] scProjektTypes = AppDomain.CurrentDomain.GetAssemblies().SelectMany(x => x.GetTypes()).Where(x => baseType.IsAssignableFrom(x) && !(x.Name.Equals(baseType.Name))).ToArray();


                // Evtl ausgeschlossene rausfiltern
                List<Type> Ausgeschlossen = new List<Type>();

                foreach (Prüfalgorithmus p in this.Ausgeschlossen)
                {
                    Ausgeschlossen.Add(p.GetType());
                }

                foreach(Type t in scProjektTypes)
                {
                    if (!Ausgeschlossen.Contains(t))
                    {
                        // Instanziieren und in die Algorithmen Liste schreiben
                        Prüfalgorithmus Algorithmus = (Prüfalgorithmus)Activator.CreateInstance(t);

                        Algorithmen.Add(Algorithmus);
                    }
                }
            }

          

            // Both index fields are reset here, so each call starts its totals from zero.
            _SicherheitsIndex = 0;
            _HöchsterSicherheitsIndex = 0;
            List<Sicherheitshinweis> Hinweise = new List<Sicherheitshinweis>();

       
            // Algorithmen durchlaufen
            foreach (Prüfalgorithmus pr in Algorithmen)
            {
                // Prüfen
                if (!pr.Prüfen(Passwort, this))
                {
                    // Nicht ok 
                    _SicherheitsIndex += pr.Gewichtung;
                    Hinweise.Add(new Sicherheitshinweis(pr));                  
                }

                // Schweregrad is read after Prüfen, so a check that set Auswertung_nicht_möglich
                // during Prüfen adds nothing to the maximum.
                if (pr.Schweregrad != Sicherheitshinweis.eSchweregrad.Auswertung_nicht_möglich)
                {
                    _HöchsterSicherheitsIndex += pr.Gewichtung;
                }
            }


            // Sorted by Gewichtung descending, so the heaviest failed checks come first.
            _Hinweise =  Hinweise.OrderByDescending(x => x.Gewichtung).ToArray();

        }

        public KomplexePasswörter()
        { 
        
        }

        public KomplexePasswörter(string Login)
        {
            this.Login = Login;
        }


        /// <summary>
        /// Neues Passwort erstellen.
        /// Enthalten sind Ziffern 0-9, Großbuchstaben A-Z, Kleinbuchstaben a-z und Sonderzeichen.
        /// </summary>
        /// <param name="Länge">Die Länge in Zeichen</param>
        /// <returns>Das Passwort</returns>
        public string getPasswort(int Länge)
        {
            // Characters are drawn class by class, then reordered by random sort keys so a
            // position does not reveal its class.
            char[] Buffer = new char[Länge];

            for(int x = 0; x<Buffer.Length; x++)
            {
                Buffer[x] = generiereZeichen();
            }


            // Mischen
            Buffer = (from x in Buffer orderby RandomNumberGenerator.GetInt32(int.MaxValue) select x).ToArray();
            return string.Join("", Buffer);
        }

        /// <summary>
        /// The last drawn value per class is kept across getPasswort calls; -1 means nothing has
        /// been drawn yet.
        /// </summary>
        private int letzterGroßbuchstabe = -1;
        private int letzterKleinbuchstabe = -1;
        private int letzteZiffer = -1;
        private int letztesSonderzeichen = -1;

        List<Func<char>> generator = new List<Func<char>>();

        /// <summary>
        /// generator holds one function per character class, and each draw removes the one it used.
        /// The list refills with all four once empty, and that state persists across calls.
        /// </summary>
        private char generiereZeichen()
        {
            if (generator.Count == 0)
            {
                // Generatorfunktionen
                generator.Add(generiereGroßbuchstabe);
                generator.Add(generiereKleinbuchstabe);
                generator.Add(generiereZiffer);
                generator.Add(generiereSonderzeichen);
            }

     
            // Zufällig die Funktion auswählen
            int i = RandomNumberGenerator.GetInt32(Math.Max(generator.Count - 1, 1));

            char c = generator[i]();

            // Funktion aus Liste löschen
            generator.RemoveAt(i);

            return c;
          
        }

        /// <summary>
        /// Codes 65 to 90, i.e. A-Z, never the same letter twice in a row.
        /// </summary>
        private char generiereGroßbuchstabe()
        {
            int i = 0;
            do
            {
                i = RandomNumberGenerator.GetInt32(65, 91);
            } while (i == letzterGroßbuchstabe);
            letzterGroßbuchstabe = i;
            return Convert.ToChar(i);
        }

        /// <summary>
        /// Codes 97 to 122, i.e. a-z, never the same letter twice in a row.
        /// </summary>
        private char generiereKleinbuchstabe()
        {
            int i = 0;
            do
            {
                i = RandomNumberGenerator.GetInt32(97, 123);
            } while (i == letzterKleinbuchstabe);

            letzterKleinbuchstabe = i;
            return Convert.ToChar(i);
        }

        /// <summary>
        /// Same digit rule as in EinfachePasswörter, with its own last-digit state.
        /// </summary>
        private char generiereZiffer()
        {
            int i = 0;
            do
            {
                i = RandomNumberGenerator.GetInt32(48, 58);
            } while (i == letzteZiffer);
            letzteZiffer = i;
            return Convert.ToChar(i);
        }

        /// <summary>
        /// GetInt32(1, 5) yields 1 to 4, each mapped to one of ! % + ?. The mapped value is
        /// compared, so the same character never repeats twice in a row.
        /// </summary>
        private char generiereSonderzeichen()
        {
            int i = 0;
            do
            {
                i = RandomNumberGenerator.GetInt32(1, 5);
                switch (i)
                {
                    case 1: i = 33; break;
                    case 2: i = 37; break;
                    case 3: i = 43; break;
                    case 4: i = 63; break;
                }

            } while (i == letztesSonderzeichen);

            letztesSonderzeichen = i;
            return Convert.ToChar(i);
        }
    }
}
