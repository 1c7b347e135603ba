// Stand-in for Plugin.BLE (CrossBluetoothLE): an adapter that finds one simulated Leica DISTO; the host delivers its readings.
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        public static IBluetoothLE Current { get; } = new SimulierterBluetoothLE();
    }

    /// <summary>
    /// The simulated laser meter "DISTO X3": service 3ab10100-…, notifying characteristic 3ab1010d-… whose value is
    /// two float32 little-endian: distance in metres, inclination in radians.
    /// </summary>
    public static class SimulierteDisto
    {
        internal static readonly SimuliertesGerät Gerät = new SimuliertesGerät();

        /// <summary>
        /// Sends one reading as a notification, as the DISTO does after a measurement. False when the DISTO is not
        /// connected or nothing listens to its notifications (the reading is then lost, as on the device).
        /// </summary>
        public static bool Messen(float meter, float? grad = null)
        {
            var daten = new byte[8];
            BitConverter.GetBytes(meter).CopyTo(daten, 0);
            BitConverter.GetBytes((float)((grad ?? 0f) * Math.PI / 180.0)).CopyTo(daten, 4);
            return Gerät.Messwert.Senden(daten);
        }
    }

    internal class SimulierterBluetoothLE : IBluetoothLE
    {
        /// <summary>
        /// Always true, unlike Plugin.BLE, where IsOn follows the state of the phone's Bluetooth.
        /// </summary>
        public bool IsOn => true;
        public IAdapter Adapter { get; } = new SimulierterAdapter();
    }

    internal class SimulierterAdapter : IAdapter
    {
        private readonly List<IDevice> verbunden = new List<IDevice>();
        private CancellationTokenSource scanAbbruch;

        public event EventHandler<DeviceEventArgs> DeviceDiscovered;
        public event EventHandler<DeviceEventArgs> DeviceConnected;
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;
        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;
        public event EventHandler ScanTimeoutElapsed;

        public int ScanTimeout { get; set; } = 10000;
        public bool IsScanning { get; private set; }
        public IReadOnlyList<IDevice> ConnectedDevices { get { lock (verbunden) return verbunden.ToList(); } }

        /// <summary>Completes when the scan ends: stopped, cancelled or timed out.</summary>
        public async Task StartScanningForDevicesAsync(ScanFilterOptions scanFilterOptions = null, Func<IDevice, bool> deviceFilter = null, bool allowDuplicatesKey = false, CancellationToken cancellationToken = default)
        {
            lock (verbunden)
            {
                if (IsScanning)
                    return;
                IsScanning = true;
            }
            scanAbbruch = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var token = scanAbbruch.Token;
            try
            {
                await Task.Delay(500, token);
                // A real scan reports each advertising device nearby; here the one simulated DISTO
                // is reported once after half a second, and scanFilterOptions and
                // allowDuplicatesKey are ignored.
                if (deviceFilter == null || deviceFilter(SimulierteDisto.Gerät))
                    DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = SimulierteDisto.Gerät });
                await Task.Delay(ScanTimeout, token);
                IsScanning = false;
                ScanTimeoutElapsed?.Invoke(this, EventArgs.Empty);
            }
            catch (TaskCanceledException)
            {
            }
            finally
            {
                IsScanning = false;
            }
        }

        public Task StopScanningForDevicesAsync()
        {
            scanAbbruch?.Cancel();
            IsScanning = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Always succeeds at once, unlike Plugin.BLE, where a failed connection throws;
        /// DeviceConnectionLost is never raised by this adapter.
        /// </summary>
        public Task ConnectToDeviceAsync(IDevice device, CancellationToken cancellationToken = default)
        {
            lock (verbunden)
                if (!verbunden.Contains(device))
                    verbunden.Add(device);
            DeviceConnected?.Invoke(this, new DeviceEventArgs { Device = device });
            return Task.CompletedTask;
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            lock (verbunden)
                verbunden.Remove(device);
            // As on a real device, the next connection discovers new service and characteristic objects.
            SimulierteDisto.Gerät.Messwert = new SimulierteCharakteristik(SimulierteDisto.Gerät);
            DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = device });
            return Task.CompletedTask;
        }

        internal bool IstVerbunden(IDevice device) { lock (verbunden) return verbunden.Contains(device); }
    }

    internal class SimuliertesGerät : IDevice, IService
    {
        public SimuliertesGerät() { Messwert = new SimulierteCharakteristik(this); }

        public Guid Id { get; } = Guid.Parse("00000000-0000-0000-0000-00a0501d1570");
        public string Name => "DISTO X3";
        internal SimulierteCharakteristik Messwert { get; set; }

        Guid IService.Id => Guid.Parse("3ab10100-f831-4395-b29d-570977d5bf94");

        /// <summary>
        /// The device is also its own single service, unlike Plugin.BLE's separate device and
        /// service objects; Senden relies on this when it casts Service back to IDevice.
        /// </summary>
        public Task<IReadOnlyList<IService>> GetServicesAsync(CancellationToken cancellationToken = default) => Task.FromResult<IReadOnlyList<IService>>(new IService[] { this });

        public Task<IReadOnlyList<ICharacteristic>> GetCharacteristicsAsync() => Task.FromResult<IReadOnlyList<ICharacteristic>>(new ICharacteristic[] { Messwert });

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id) => Task.FromResult<ICharacteristic>(id == Messwert.Id ? Messwert : null);
    }

    internal class SimulierteCharakteristik : ICharacteristic
    {
        public SimulierteCharakteristik(IService service) { Service = service; }

        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;
        public Guid Id { get; } = Guid.Parse("3ab1010d-f831-4395-b29d-570977d5bf94");
        public byte[] Value { get; private set; } = new byte[8];
        public IService Service { get; }
        public bool CanUpdate => true;
        public bool CanWrite => false;
        private bool Benachrichtigen;

        public Task StartUpdatesAsync(CancellationToken cancellationToken = default)
        {
            Benachrichtigen = true;
            return Task.CompletedTask;
        }

        public Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken = default) => throw new InvalidOperationException("Characteristic does not support write.");

        internal bool Senden(byte[] daten)
        {
            if (!Benachrichtigen || !((SimulierterAdapter)CrossBluetoothLE.Current.Adapter).IstVerbunden((IDevice)Service))
                return false;
            Value = daten;
            ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
            return true;
        }
    }
}
