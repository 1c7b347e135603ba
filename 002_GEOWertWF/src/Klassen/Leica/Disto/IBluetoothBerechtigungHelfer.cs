using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GEOWertWF.Klassen.Leica.Disto
{
    /// <summary>
    /// Platform part for the Bluetooth permissions, registered in the DependencyService.
    /// </summary>
    public interface IBluetoothBerechtigungHelfer
    {
        /// <summary>Checks the Bluetooth permissions and asks the user for missing ones.</summary>
        Task<PermissionStatus> CheckAndRequestBluetoothPermissionsAsync();
    }
}
