using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GEOWertWF.Kamera2.ViewModels
{
    public class CameraViewModel
    {
        /// <summary>
        /// Asks for the camera permission where it is missing; true when granted.
        /// </summary>
        public async Task<bool> CheckCameraPermission()
        {
            return await Permissions.RequestAsync<Permissions.Camera>() == PermissionStatus.Granted;
        }
    }
}
