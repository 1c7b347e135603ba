/*
 * Declares one call that returns the DORRENIX app parameters as raw bytes.
 */
namespace JallaTia.Data.Datenrücktransport
{
    public interface IGTG_App
    {
        byte[] GetDORRENIX_App_Parameter();
    }

}
