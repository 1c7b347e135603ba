// Stand-in for the desktop GEOWert program's receiver (not to be had here): serves
// GEOwert.Projekt.iRpcProjektÜbetragung on the project's own JSON-RPC Host<T> and writes each
// project it receives to a file.
// Start: dotnet run --project stubs/Receiver -- [port] [folder]
using GEOwert.Projekt;
using IXRITRA.Funktionen.JsonRpc;

namespace GEOWertReceiver
{
    public class Empfaenger : iRpcProjektÜbetragung
    {
        private readonly string _Ordner;

        public Empfaenger(string ordner)
        {
            _Ordner = ordner;
            Directory.CreateDirectory(ordner);
        }

        /// <summary>The file the last received project was written to.</summary>
        public string LetzteDatei { get; private set; }

        public Task<bool> PingAsync() => Task.FromResult(true);

        public Task<bool> BeginAsync() => Task.FromResult(true);

        public async Task SendAsync(byte[] daten)
        {
            string datei = Path.Combine(_Ordner, $"Projekt-{DateTime.Now:yyyyMMdd-HHmmss-fff}.wertx");
            await File.WriteAllBytesAsync(datei, daten);
            LetzteDatei = datei;
            Console.WriteLine($"Projekt empfangen: {datei} ({daten.Length} Bytes)");
        }

        /// <summary>Starts the receiver on port (0 = a free one); the QR text's part is RPC=127.0.0.1:Port.</summary>
        public Host<iRpcProjektÜbetragung> Starten(int port)
        {
            var host = new Host<iRpcProjektÜbetragung>(port);
            host.Start(this);
            while (host.Port == 0 || !host.TcpListener.Server.IsBound) Thread.Sleep(10);
            return host;
        }

        public static void Main(string[] args)
        {
            var empfaenger = new Empfaenger(args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "GEOWertReceiver"));
            var host = empfaenger.Starten(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine($"GEOWert receiver: GsQrCode;WERTX;V1.0;GUID={Guid.NewGuid()};RPC=127.0.0.1:{host.Port}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
