using System.Text;
using JallaTia.Data.Datenhaltung.DORRENIX_Auftrag;
using JallaTia.Data.Datenhaltung.DORRENIX_Programmparameter;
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
            var cmd = new DORRENIX_Fremdprogramm_Command { Auftrag = new DORRENIX_Auftrag("20240815", new DORRENIX_Programmparameter_Auftragsart()) };
            byte[] json = Encoding.UTF8.GetBytes(cmd.AsJson());
            var gelesen = JsonDatenSpeicherung.FromByte<DORRENIX_Fremdprogramm_Command>(ref json);
            Assert.Equal(cmd.Auftrag.AuftragsnummerIntern, gelesen.Auftrag.AuftragsnummerIntern);
            // The order number is the internal number without its first two digits: "20240815" →
            // "240815".
            Assert.Equal("240815", gelesen.Auftrag.Auftragsnummer);
        }
    }
}
