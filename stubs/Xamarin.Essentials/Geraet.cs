// Stand-in for Xamarin.Essentials (AppInfo, DeviceInfo, DeviceDisplay, Vibration, Permissions): device facts of this machine.
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        /// <summary>Version of the started program.</summary>
        public static Version Version => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0);

        /// <summary>This machine has no settings page per app; the request is printed.</summary>
        public static void ShowSettingsUI() => Console.WriteLine("Einstellungen der App geöffnet (Berechtigungen prüfen)");
    }

    public static class DeviceInfo
    {
        public static string Manufacturer => Environment.OSVersion.Platform.ToString();

        public static string Model => Environment.MachineName;
    }

    public static class DeviceDisplay
    {
        /// <summary>This machine's screen is not switched off by the app; the wish is only kept.</summary>
        public static bool KeepScreenOn { get; set; }
    }

    public static class Vibration
    {
        /// <summary>This machine has no vibration motor: the console shows it instead.</summary>
        public static void Vibrate(double duration) => Console.WriteLine($"(vibriert {duration} ms)");
    }

    public enum PermissionStatus { Granted }

    public static class Permissions
    {
        public abstract class BasePermission { }
        public class Camera : BasePermission { }
        /// <summary>This machine has no permission prompts: every permission is granted.</summary>
        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
    }
}
