// Stand-in for Xamarin.Essentials (Connectivity, Share): network state and sharing on this machine.
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { None, Internet }

    public static class Connectivity
    {
        /// <summary>
        /// Internet while a network interface other than loopback is up. GEOWERT_OFFLINE=1 reports None,
        /// GEOWERT_OFFLINE=0 always Internet.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get
            {
                switch (Environment.GetEnvironmentVariable("GEOWERT_OFFLINE"))
                {
                    case "1": return NetworkAccess.None;
                    case "0": return NetworkAccess.Internet;
                }
                return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    ? NetworkAccess.Internet
                    : NetworkAccess.None;
            }
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }
        public ShareFile File { get; set; }
    }

    /// <summary>
    /// The machine has no share sheet: the file is copied to the folder Share in the app data folder.
    /// </summary>
    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            var ziel = Path.Combine(Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Share")).FullName, Path.GetFileName(request.File.FullPath));
            System.IO.File.Copy(request.File.FullPath, ziel, true);
            Console.WriteLine($"{request.Title}: geteilt als {ziel}");
            return Task.CompletedTask;
        }
    }
}
