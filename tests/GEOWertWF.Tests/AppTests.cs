using Xunit;

namespace GEOWertWF.Tests
{
    [Collection("App")]
    public class ProjektlisteTests
    {
        private readonly AppSitzung _app;
        public ProjektlisteTests(AppSitzung app) => _app = app;

        [Fact]
        public void Neues_Projekt_wird_angelegt_und_geöffnet()
        {
            string bild = _app.NeuesProjekt("Haus Test");
            Assert.Contains("Neues Gebäude", bild);
            Assert.Single(Directory.GetFiles(_app.Appdaten, "Haus Test.wertx", SearchOption.AllDirectories));
            Assert.Contains("Haus Test", _app.Projektliste());
        }
    }
}
