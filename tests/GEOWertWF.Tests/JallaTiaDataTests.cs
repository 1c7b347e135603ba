/*
 * Unit tests for three data classes of the JallaTia library, run without the app screen: an order
 * command round-tripped through JSON, free parameters stored in a temporary LiteDB file, and a
 * timesheet recalculated from a bare duration.
 */
using System.Text;
using IXRITRA.Funktionen.Kompatibilitaet.Datenbank.LiteDb;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag;
using JallaTia.Data.Datenhaltung.DORRENIX_Freieparameter;
using JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter;
using JallaTia.Data.Datenhaltung.DORRENIX_TIM_Stundenzettel;
using JallaTia.Data.Datenhaltung.JsonDB;
using JallaTia.Data.Fremdprogramm;
using Xunit;

namespace GEOWertWF.Tests
{
    public class JallaTiaDataTests
    {
        [Fact]
        public void Fremdprogramm_Command_liest_Auftrag_aus_Json_zurück()
        {
            // The command carries an order built from an internal number and an empty order type,
            // and only the order's number fields are compared afterwards.
            var cmd = new DORRENIX_Fremdprogramm_Command { Auftrag = new DORRENIX_Auftrag("20240815", new DORRENIX_Programmparameter_Auftragsart()) };
            byte[] json = Encoding.UTF8.GetBytes(cmd.AsJson());
            // FromByte takes the buffer by ref, so the bytes must sit in a local variable first.
            var gelesen = JsonDatenSpeicherung.FromByte<DORRENIX_Fremdprogramm_Command>(ref json);
            Assert.Equal(cmd.Auftrag.AuftragsnummerIntern, gelesen.Auftrag.AuftragsnummerIntern);
            // The short order number is expected to be the internal number without its first two
            // characters: "20240815" gives "240815".
            Assert.Equal("240815", gelesen.Auftrag.Auftragsnummer);
        }

        /// <summary>The fifth crew member and the mileage switch shared one stored key.</summary>
        [Fact]
        public void Freieparameter_jeder_Schalter_hat_seinen_eigenen_Wert()
        {
            // Each run gets a fresh database file under the temp folder, so values stored by
            // earlier runs cannot leak in.
            using var db = new GsLiteDatabase(Path.Combine(Path.GetTempPath(), "fp-" + Guid.NewGuid() + ".litedb"));
            var parameter = new DORRENIX_Freieparameter();
            parameter.Datenladen(db);
            parameter.SetWert(eSchalter.AußendienstTrupp_Mitarbeiter5, "Meier");
            // The mileage switch is set after the crew member so the test sees whether it
            // overwrites the fifth member's name.
            parameter.SetWert(eSchalter.GefahreneStreckenBerechnen, true);
            // An array equal to just "Meier" means no other crew slot picked up a value.
            Assert.Equal(new[] { "Meier" }, parameter.Mitarbeiter);
        }

        /// <summary>A duration of 2:30 without clock times counted as clock times, and recalculating wiped it.</summary>
        [Fact]
        public void Stundenzettel_nur_mit_Dauer_bleibt_beim_Umrechnen()
        {
            var zettel = new DORRENIX_TIM_Stundenzettel { Stunden = 2, Minuten = 30 };
            // Only hours and minutes are set, no clock times, so the sheet must count as
            // duration-only.
            Assert.True(zettel.hatNurDauerDefiniert);
            zettel.BerechneDauerAusUhrzeiten();
            // The duration survives recalculation, 2 hours and 30 minutes reading "2:30".
            Assert.Equal("2:30", zettel.Zeit);
        }
    }
}
