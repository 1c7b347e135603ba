/*
 * Holds one static, shared iPRIRILORRsVerbindung slot, Current, and the fixed status texts
 * ANWESEND and ABWESEND.
 */
namespace JallaTia.Data.TIM.Zeitkonto
{
    public class Datenbank
    {
        
        public static iPRIRILORRsVerbindung Current;
    }
    public class Texte
    {
        
        public const string constAnwesendText = "ANWESEND";
        public const string constAbwesendText = "ABWESEND";
    }
}
