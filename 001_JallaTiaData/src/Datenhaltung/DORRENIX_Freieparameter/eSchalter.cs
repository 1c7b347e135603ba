/*
 * Names switch settings by explicit integer codes that do not follow declaration order.
 * AußendienstTrupp_Mitarbeiter5 is 14 while the later members use 7 to 13, so order in the list
 * says nothing about the numeric value.
 */
namespace JallaTia.Data.Datenhaltung.DORRENIX_Freieparameter
{
    public enum eSchalter
    {
        ArtDerStundeneingabe = 0,

        NachStartStopKilometerabfragen = 1,
        NächstenTachoStandVorschlagen = 2,
        AußendienstTrupp_Mitarbeiter1 = 3,
        AußendienstTrupp_Mitarbeiter2 = 4,
        AußendienstTrupp_Mitarbeiter3 = 5,
        AußendienstTrupp_Mitarbeiter4 = 6,
        AußendienstTrupp_Mitarbeiter5 = 14,
        AußendienstTrupp_Fahrzeug = 7,
        HöchsterEingetragenerTachoStand = 8,
        AuftragNachImportLöschen = 9,
        FahrzeitZurAuftragsZeitAddieren = 10,
        AbzugMittagspause = 11,
        GefahreneStreckenBerechnen = 12,
        ZuletztGewählterZeitkontoAnwender = 13
    }
}
