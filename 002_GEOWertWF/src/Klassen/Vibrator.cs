/*
 * Drives device vibration through Xamarin.Essentials: two fixed-length pulses and a Morse pattern,
 * in which Morsen waits a short gap before each symbol, then vibrates for the symbol's length and
 * waits the same time.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GEOWertWF.Klassen
{
    public class Vibrator
    {
        public async static Task SOS()
        {
            await Morsen("... --- ...");
        }

        async static Task Morsen(string MorseCode)
        {
            // The unit is 10 ms: a dash lasts 30 ms, a space 70 ms, and any other character the 10
            // ms default. SOS takes 400 ms: three dots at 10+10 each, a space at 10+70, three
            // dashes at 10+30 each, another space, and three more dots.
            var Dit = 10;
            var Dah = Dit * 3;
            var WortPause = Dit * 7;

            char last = ' ';

            foreach (var itm in MorseCode)
            {
                if (last != ' ')
                {
                    await Task.Delay(Dit);
                }
                else
                {
                    await Task.Delay(Dit);
                }

                var time = Dit;



                switch (itm)
                {
                    case '-':
                        time = Dah;
                        break;
                    case '.':
                        time = Dit;
                        break;
                    case ' ':
                        time = WortPause;
                        break;

                }


                Vibration.Vibrate(time);
                // Awaiting the same duration keeps the next vibration from starting before this
                // one ends.
                await Task.Delay(time);
                last = itm;

            }

        }



        public static void OK()
        {
            // 500 ms pulse; Feedback below uses 250 ms.
            Vibration.Vibrate(500);
        }

        public static void Feedback()
        {
            Vibration.Vibrate(250);
        }
    }



}
