// Stand-in for Plugin.BLE (contracts and event args, called members only).
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// Empty here, unlike Plugin.BLE, whose ScanFilterOptions carries filters such as service UUIDs
    /// and device addresses; none can be set through this stub.
    /// </summary>
    public class ScanFilterOptions { }
}

namespace Plugin.BLE.Abstractions.Contracts
{
    public interface IBluetoothLE
    {
        bool IsOn { get; }
        IAdapter Adapter { get; }
    }

    /// <summary>
    /// Plugin.BLE's IAdapter has further members, such as connecting to a known device by id.
    /// </summary>
    public interface IAdapter
    {
        event EventHandler<DeviceEventArgs> DeviceDiscovered;
        event EventHandler<DeviceEventArgs> DeviceConnected;
        event EventHandler<DeviceEventArgs> DeviceDisconnected;
        event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;
        event EventHandler ScanTimeoutElapsed;

        /// <summary>Milliseconds.</summary>
        int ScanTimeout { get; set; }
        bool IsScanning { get; }
        IReadOnlyList<IDevice> ConnectedDevices { get; }

        Task StartScanningForDevicesAsync(ScanFilterOptions scanFilterOptions = null, Func<IDevice, bool> deviceFilter = null, bool allowDuplicatesKey = false, CancellationToken cancellationToken = default);
        Task StopScanningForDevicesAsync();
        Task ConnectToDeviceAsync(IDevice device, CancellationToken cancellationToken = default);
        Task DisconnectDeviceAsync(IDevice device);
    }

    public interface IDevice
    {
        Guid Id { get; }
        string Name { get; }
        Task<IReadOnlyList<IService>> GetServicesAsync(CancellationToken cancellationToken = default);
    }

    public interface IService
    {
        Guid Id { get; }
        Task<IReadOnlyList<ICharacteristic>> GetCharacteristicsAsync();
        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }

    public interface ICharacteristic
    {
        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;
        Guid Id { get; }
        byte[] Value { get; }
        IService Service { get; }
        bool CanUpdate { get; }
        bool CanWrite { get; }
        Task StartUpdatesAsync(CancellationToken cancellationToken = default);
        Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken = default);
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    using Plugin.BLE.Abstractions.Contracts;

    public class DeviceEventArgs : System.EventArgs
    {
        public IDevice Device { get; set; }
    }

    public class DeviceErrorEventArgs : DeviceEventArgs
    {
        public string ErrorMessage { get; set; }
    }

    public class CharacteristicUpdatedEventArgs : System.EventArgs
    {
        public CharacteristicUpdatedEventArgs(ICharacteristic characteristic) { Characteristic = characteristic; }
        public ICharacteristic Characteristic { get; }
    }
}
