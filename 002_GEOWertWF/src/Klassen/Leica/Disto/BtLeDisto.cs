/*
 * Keeps a Bluetooth LE connection to a measuring device through Plugin.BLE and turns its
 * notifications into distance and angle events. The constructor hooks the shared adapter's events,
 * and StartScanningIfNotScanningAsync checks permissions and Bluetooth, drops current connections
 * and restarts the scan. Adapter_DeviceDiscovered connects to the first device matched by IstDisto
 * or istXiaomi while nothing is connected and subscribes C_ValueUpdated to every notifying
 * characteristic. C_ValueUpdated decodes the payload by characteristic id, stores LetzteDistanz or
 * LetzterWinkel and raises DistanzEmpfangen or WinkelEmpfangen. Disconnects, lost connections and
 * scan timeouts all restart scanning in the background, so the instance keeps looking for a
 * device.
 */
using System;
using System.Collections.Generic;

using System.Threading;
using System.Threading.Tasks;

using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Contracts;

using System.Diagnostics;
using static Xamarin.Essentials.Permissions;
using Xamarin.Essentials;

using Xamarin.Forms;
namespace GEOWertWF.Klassen.Leica.Disto
{
    public class BtLeDisto
    {
        public event EventHandler<EventArgs> VerbindungsstatusAktualisiert;
        public event EventHandler<DistValueEventHandler> DistanzEmpfangen;
        public event EventHandler<DistValueEventHandler> WinkelEmpfangen;

        /// <summary>
        /// Compared with the device Id in istXiaomi; the other Guid fields are matched against
        /// characteristic ids in C_ValueUpdated.
        /// </summary>
        Guid xiaomi = Guid.Parse("0000fe95-0000-1000-8000-00805f9b34fb");
        Guid Guid_XIAOMI_CHARACTERISTIC_DISTANCE = Guid.Parse("0000fea8-0000-1000-8000-00805f9b34fb");
        Guid Guid_DISTO_CHARACTERISTIC_XSERIE = Guid.Parse("3ab1010d-f831-4395-b29d-570977d5bf94");
        Guid Guid_DISTO_CHARACTERISTIC_DISTANCE = Guid.Parse("3ab10101-f831-4395-b29d-570977d5bf94");
        Guid Guid_DISTO_CHARACTERISTIC_INCLINATION = Guid.Parse("3ab10103-f831-4395-b29d-570977d5bf94");
        /// <summary>
        /// Compared with the lower-cased device name, so this prefix must be lower case to match
        /// anything.
        /// </summary>
        string DistoName = "disto";

        /// <summary>
        /// Both values keep their last successful reading; the angle is stored after conversion
        /// with Mathe.BogenmaßZuGrad.
        /// </summary>
        public float LetzteDistanz { get; private set; }
        public float LetzterWinkel { get; private set; }

        public BtLeDisto()
        {

            // These handlers go on the adapter shared through CrossBluetoothLE.Current, so each
            // new instance adds its own set.
            CrossBluetoothLE.Current.Adapter.DeviceDiscovered += Adapter_DeviceDiscovered;
            CrossBluetoothLE.Current.Adapter.DeviceConnected += Adapter_DeviceConnected;
            CrossBluetoothLE.Current.Adapter.DeviceDisconnected += Adapter_DeviceDisconnected;
            CrossBluetoothLE.Current.Adapter.DeviceConnectionLost += Adapter_DeviceConnectionLost;
            CrossBluetoothLE.Current.Adapter.ScanTimeoutElapsed += Adapter_ScanTimeoutElapsed;
            // The timeout is int.MaxValue milliseconds, so a scan practically never times out, and
            // Adapter_ScanTimeoutElapsed restarts it if it does.
            CrossBluetoothLE.Current.Adapter.ScanTimeout = int.MaxValue;
        }


        public bool IstVerbunden
        {
            get
            {
                // Counts every device connected to the adapter, not only those matched by IstDisto
                // or istXiaomi.
                return CrossBluetoothLE.Current.Adapter.ConnectedDevices.Count > 0;
            }
        }




        private void Adapter_ScanTimeoutElapsed(object sender, EventArgs e)
        {
            Serilog.Log.Logger.Information("BLE Adapter_ScanTimeoutElapsed;");
            Serilog.Log.Logger.Warning("BLE Adapter_ScanTimeoutElapsed;");
            // A timed-out scan is restarted at once, so scanning keeps running.
            StartScanningIfNotScanning();
        }

        private void Adapter_DeviceConnectionLost(object sender, DeviceErrorEventArgs e)
        {
            try
            {

                // Events without a device or device name are ignored; otherwise listeners are told
                // and a new scan starts.
                if (e.Device != null && e.Device.Name != null)
                {
                    if (VerbindungsstatusAktualisiert != null)
                    {
                        VerbindungsstatusAktualisiert(this, new EventArgs());
                    }
                   
                    
                    StartScanningIfNotScanning();
                }
   
            }
            catch (Exception ex)
            {
                // Errors are tracked and not rethrown, since an exception here would escape into
                // the adapter's event dispatch.
                App.TrackError(ex, "BLE Adapter_DeviceConnectionLost;");
            }
        }

        public void StartScanningIfNotScanning()
        {
            Serilog.Log.Logger.Information("BLE StartScanningIfNotScanning;");

            // Fire-and-forget without a token: the caller returns at once and does not see whether
            // the scan started or failed.
            Task.Run(async () =>
            {
                await StartScanningIfNotScanningAsync(null);
            });

        }

        public async Task<bool> HasCorrectPermissions()
        {
            var permissionStatus = await DependencyService.Get<IBluetoothBerechtigungHelfer>().CheckAndRequestBluetoothPermissionsAsync();
            // Any status other than Granted opens the app's settings page and reports false, so
            // scanning does not start.
            if (!(permissionStatus is PermissionStatus.Granted))
            {
                AppInfo.ShowSettingsUI();
                return false;
            }
            return true;
        }

        public async Task StartScanningIfNotScanningAsync(CancellationTokenSource cts)
        {

            Serilog.Log.Logger.Information("BLE StartScanningIfNotScanning;");

            if (!await HasCorrectPermissions())
            {
                return;
            }
            else if (!CrossBluetoothLE.Current.IsOn)
            {
                Serilog.Log.Logger.Debug("BLE IsOn = false");
                // Cancelling the caller's token tells whoever waits on it that no scan will run
                // while Bluetooth is off.
                cts?.Cancel();
                await Shell.Current.DisplayAlert("", "Bitte aktivieren Sie Bluetooth um fortfahren zu können.", "OK");
                return;
            }




            try
            {
                // The connected devices are copied first, so disconnecting does not change the
                // collection being enumerated.
                List<IDevice> gerätelöschen = new List<IDevice>();
                foreach (IDevice cd in CrossBluetoothLE.Current.Adapter.ConnectedDevices)
                {
                    gerätelöschen.Add(cd);
                }
                foreach (IDevice cd in gerätelöschen)
                {
                    await CrossBluetoothLE.Current.Adapter.DisconnectDeviceAsync(cd);
                }
            }
            catch (Exception ex)
            {
                // A failed disconnect is only tracked; the scan restart below still runs.
                App.TrackError(ex, "BLE StartScanningIfNotScanning; Verbundene Geräte trennen");
            }

            if (CrossBluetoothLE.Current.Adapter.IsScanning)
            {
                await CrossBluetoothLE.Current.Adapter.StopScanningForDevicesAsync();
                // A running scan is stopped and given one second before restarting; with a token
                // this wait can be cancelled and then throws to the caller.
                await Task.Delay(1000, cts?.Token ?? CancellationToken.None);
            }

            if (cts == null)
            {
                await CrossBluetoothLE.Current.Adapter.StartScanningForDevicesAsync();
            }
            else
            {
                // With a token the scan uses empty filter options and stops when the caller
                // cancels; without one it runs until stopped or the timeout elapses.
                await CrossBluetoothLE.Current.Adapter.StartScanningForDevicesAsync(new Plugin.BLE.Abstractions.ScanFilterOptions(), null, false, cts.Token);
            }
        }

        public void StopScanning()
        {
            Serilog.Log.Logger.Information("BLE StopScanning;");
            if (CrossBluetoothLE.Current.Adapter.IsScanning)
            {
                // Stopping is not awaited, so the scan may still be running when this method
                // returns.
                Task.Run(async () => { await CrossBluetoothLE.Current.Adapter.StopScanningForDevicesAsync(); });
            }
        }


        private void Adapter_DeviceDisconnected(object sender, DeviceEventArgs e)
        {
            try
            {
                // Same handling as a lost connection: listeners are told and scanning resumes to
                // find the device again.
                if (e.Device != null && e.Device.Name != null)
                {
                    if (VerbindungsstatusAktualisiert != null)
                    {
                        VerbindungsstatusAktualisiert(this, new EventArgs());
                    }
                   
                   
                    StartScanningIfNotScanning();
                }


            }
            catch (Exception ex)
            {
                App.TrackError(ex, "BLE Adapter_DeviceDisconnected;");
            }
        }

        private bool IstDisto(IDevice Gerät)
        {
            Serilog.Log.Logger.Information("BLE IstDisto;");
            // Only the device name is lower-cased, so the match ignores its case; for example
            // "DISTO-7" becomes "disto-7" and matches the prefix.
            if (Gerät != null && Gerät.Name != null && Gerät.Name.ToLower().StartsWith(DistoName))
            {
                return true;
            }
            return false;
        }

        private bool istXiaomi(IDevice Gerät)
        {

            // Unlike IstDisto, this check has no null guard on the device.
            Console.WriteLine(Gerät.Name);
            // Matches either on the exact device Id or on a case-sensitive name prefix, unlike the
            // lower-cased check in IstDisto.
            if (Gerät.Id.Equals(xiaomi) || (Gerät.Name != null && Gerät.Name.StartsWith("xjiang")))
            {
                return true;
            }

            return false;
        }

        private void Adapter_DeviceConnected(object sender, DeviceEventArgs e)
        {
            // Only devices matched by IstDisto raise the status event and end scanning here; other
            // connections change nothing.
            if (IstDisto(e.Device))
            {
                if (VerbindungsstatusAktualisiert != null)
                {
                    VerbindungsstatusAktualisiert(this, new EventArgs());
                }
                if (CrossBluetoothLE.Current.Adapter.IsScanning)
                {
                    // The stop is not awaited, so the handler returns before scanning has ended.
                    CrossBluetoothLE.Current.Adapter.StopScanningForDevicesAsync();
                }
            }
        }

        private async void Adapter_DeviceDiscovered(object sender, DeviceEventArgs e)
        {
            try
            {
                // Discoveries are ignored once any device is connected, so only the first matching
                // device is used.
                if (!IstVerbunden)
                {
                    if (IstDisto(e.Device))
                    {

                        // After connecting, every service is walked and C_ValueUpdated is attached
                        // to each characteristic that can notify, so the payload type is only
                        // decided later by characteristic id.
                        await CrossBluetoothLE.Current.Adapter.ConnectToDeviceAsync(e.Device);
                        IReadOnlyList<IService> services = await e.Device.GetServicesAsync();
                        foreach (IService ser in services)
                        {
                            IReadOnlyList<ICharacteristic> cha = await ser.GetCharacteristicsAsync();
                            foreach (ICharacteristic schar in cha)
                            {
                                if (schar.CanUpdate)
                                {
                                    schar.ValueUpdated += C_ValueUpdated;
                                    await schar.StartUpdatesAsync();
                                }
                            }
                        }

                    }
                    else if (istXiaomi(e.Device))
                    {
                        // Same connection and subscription steps as the IstDisto branch, for
                        // devices matched by istXiaomi.
                        await CrossBluetoothLE.Current.Adapter.ConnectToDeviceAsync(e.Device);
                        IReadOnlyList<IService> services = await e.Device.GetServicesAsync();

                        foreach (IService ser in services)
                        {
                            IReadOnlyList<ICharacteristic> cha = await ser.GetCharacteristicsAsync();

                            foreach (ICharacteristic schar in cha)
                            {
                                if (schar.CanUpdate)
                                {

                                    schar.ValueUpdated += C_ValueUpdated;
                                    await schar.StartUpdatesAsync();

                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while connecting or subscribing is tracked, and listeners are told
                // so they can read IstVerbunden again.
                App.TrackError(ex, "BLE Adapter_DeviceDiscovered;");
                if (VerbindungsstatusAktualisiert != null)
                {
                    VerbindungsstatusAktualisiert(this, new EventArgs());
                }

            }
        }

        async void C_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            // The payload is treated as two consecutive little-endian floats, distance first and
            // then an angle passed through Mathe.BogenmaßZuGrad; an 8-byte payload yields both,
            // while a 4-byte one raises only the distance.
            if (e.Characteristic.Id.Equals(Guid_DISTO_CHARACTERISTIC_XSERIE))
            {
                using (var memStream = new System.IO.MemoryStream(e.Characteristic.Value))
                using (var reader = new System.IO.BinaryReader(memStream))
                {
                    try
                    {
                        LetzteDistanz = reader.ReadSingle();
                        if (DistanzEmpfangen != null)
                        {
                            DistanzEmpfangen(this, new DistValueEventHandler(LetzteDistanz));
                        }
                    }
                    catch (Exception ex)
                    {
                        App.TrackError(ex, "BLE Parse Leica Distanz; X Serie");
                    }
                    // Reading the angle has its own try, so a payload too short for a second float
                    // fails here after the distance has already been raised.
                    try
                    {
                        LetzterWinkel = reader.ReadSingle();
                        LetzterWinkel = Convert.ToSingle(IXRITRA.Funktionen.Mathe.BogenmaßZuGrad(LetzterWinkel));
                        if (WinkelEmpfangen != null)
                        {
                            WinkelEmpfangen(this, new DistValueEventHandler(LetzterWinkel));
                        }
                    }
                    catch (Exception ex)
                    {
                        App.TrackError(ex, "BLE Parse Leica WINKEL; X Serie");
                    }
                }
            }
            else if (e.Characteristic.Id.Equals(Guid_DISTO_CHARACTERISTIC_DISTANCE))
            {
                try
                {

                    // The first four bytes are read as a float in machine byte order; a payload
                    // shorter than four bytes throws and is only tracked.
                    float distanz = BitConverter.ToSingle(e.Characteristic.Value, 0);
                    LetzteDistanz = distanz;
                    if (DistanzEmpfangen != null)
                    {
                        DistanzEmpfangen(this, new DistValueEventHandler(LetzteDistanz));
                    }
                }
                catch (Exception ex)
                {
                    App.TrackError(ex, "BLE Parse Leica Distanz; D SERIE");
                }
            }
            else if (e.Characteristic.Id.Equals(Guid_DISTO_CHARACTERISTIC_INCLINATION))
            {
                try
                {

                    float inclination = BitConverter.ToSingle(e.Characteristic.Value, 0);
                    // The raw reading goes through Mathe.BogenmaßZuGrad and is narrowed back to
                    // float before being stored and raised.
                    LetzterWinkel = Convert.ToSingle(IXRITRA.Funktionen.Mathe.BogenmaßZuGrad(inclination));
                    if (WinkelEmpfangen != null)
                    {
                        WinkelEmpfangen(this, new DistValueEventHandler(LetzterWinkel));
                    }
                }
                catch (Exception ex)
                {
                    App.TrackError(ex, "BLE Parse Leica WINKEL; D SERIE");
                }
            }
            else if (e.Characteristic.Id.Equals(Guid_XIAOMI_CHARACTERISTIC_DISTANCE))
            {

                byte[] data = e.Characteristic.Value;
                // Only payloads whose first byte is 209 are acted on; all others from this
                // characteristic are ignored.
                if (data[0] == 209)
                {

                   
                    // The other two characteristics are looked up in the same service that sent
                    // the notification.
                    var berechtigung =e.Characteristic.Service;

                    if (berechtigung != null)
                    {
                        try
                        {
                            ICharacteristic HasLight;
                            HasLight = await berechtigung.GetCharacteristicAsync(Guid.Parse("0000fea7-0000-1000-8000-00805f9b34fb"));

                            if (HasLight != null)
                            {
                                if (HasLight.CanWrite)
                                {
                                    // Each write happens only when the characteristic exists and
                                    // is writable, so a missing one skips just its own write.
                                    await HasLight.WriteAsync(new byte[] { 0x01 });
                                }
                            }
                            ICharacteristic writelasermode;
                            writelasermode = await berechtigung.GetCharacteristicAsync(Guid.Parse("0000fea9-0000-1000-8000-00805f9b34fb"));

                            if (writelasermode != null)
                            {
                                if (writelasermode.CanWrite)
                                {
                                    // Errors from these lookups and writes are swallowed without
                                    // tracking, so a failed write leaves no trace.
                                    await writelasermode.WriteAsync(new byte[] { 0x01 });
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
    }
}
