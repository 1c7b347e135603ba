/*
 * Sign-in settings for Microsoft Graph. Each new instance starts with four base scopes, and the
 * static strings supply optional extra scopes and the Windows native-client redirect URI.
 */
using System.Collections.Generic;

namespace IXRITRA.Funktionen.CloudSpeicher.MSGraph;

public class GsGraphClientEinstellungen
{
    public List<string> Scopes { get; set; } = new List<string>();

    public GsGraphClientEinstellungen()
    {
        Scopes.Add("User.Read");
        Scopes.Add("openid");
        Scopes.Add("profile");
        Scopes.Add("offline_access");
    }
    public string ApplicationId { get; set; }
    public string RedirectUri { get; set; }

    /// <summary>
    /// These are static and not readonly, so an assignment changes the value for every user of the
    /// class.
    /// </summary>
    public static string OneDriveScope = "Files.ReadWrite";
    public static string OneDriveAppFolderScope = "Files.ReadWrite.AppFolder";

    public static string KalenderScope = "Calendars.ReadWrite";

    public static string KontakteScope = "Contacts.ReadWrite";


    public static string RedirectUriWindows = "https://login.microsoftonline.com/common/oauth2/nativeclient";
}
