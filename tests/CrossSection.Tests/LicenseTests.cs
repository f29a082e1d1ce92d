using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using My_Project;
using Xunit;

namespace CrossSection.Tests
{
    /// <summary>Runs the licence server stand-in on a free port of this machine.</summary>
    public sealed class LicenseServerFixture : IDisposable
    {
        /// <summary>
        /// Runs until Dispose kills it, since the server loops forever.
        /// </summary>
        private readonly Process server;
        public readonly string Url;

        public LicenseServerFixture()
        {
            int port = FreePort();
            Url = "http://127.0.0.1:" + port;
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LicenseServer.exe");
            // The server runs under mono, with the quoted exe path and the port as its first
            // argument, which the server parses. Stdout is redirected so the next line can wait on
            // it.
            server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {port}") { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine(); // it names its address once it listens
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port, and stopping the probe frees that port
            // for the caller.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            server.Kill();
            server.Dispose();
        }
    }

    /// <summary>
    /// xUnit builds one fixture for the class, so all its tests share one server.
    /// </summary>
    public class LicenseTests : IClassFixture<LicenseServerFixture>
    {
        private readonly LicenseServerFixture server;

        public LicenseTests(LicenseServerFixture server)
        {
            this.server = server;
            // xUnit constructs the class again for each test, so the URL is reset before every
            // test even after one test changes it.
            Ui.Settings["LicenseServerUrl"] = server.Url;
            // Mono's settings provider reads the entry assembly's .config, and the test host has none:
            // point it at the program's own, as when the program runs.
            object files = Ui.Get<object>(Ui.Settings.Providers["LocalFileSettingsProvider"], "impl");
            Ui.Get<System.Configuration.ExeConfigurationFileMap>(files, "exeMapCurrent").ExeConfigFilename = typeof(LicenseManager).Assembly.Location + ".config";
        }

        [Fact]
        public void StartShowsTheRefusalAndOpensNoMainWindow()
        {
            // The setter stores the key, so start-up validates START-KEY and shows the server's
            // refusal.
            LicenseManager.CurrentLicenseKey = "START-KEY";
            MethodInfo main = typeof(Form45).Assembly.EntryPoint;
            Ui.WithDialogs(() => main.Invoke(null, null), Ui.Press("OK", "License key 'START-KEY' is not valid."));
            Assert.Empty(Application.OpenForms.OfType<Form45>());
        }

        [Fact]
        public async Task ValidationIsRefusedWithTheServersText()
        {
            LicenseInfo info = await LicenseManager.ValidateLicenseAsync("ABC-123");
            Assert.False(info.Valid);
            // The error text is the /validate body's own, passed through unchanged.
            Assert.Equal("License key 'ABC-123' is not valid.", info.Error);
        }

        [Fact]
        public async Task FreeTrialIsRefusedWithTheServersOwnText()
        {
            LicenseInfo info = await LicenseManager.RequestFreeTrialAsync("Ann", "ann@example.org");
            Assert.False(info.Valid);
            // The server answers 403 here, yet the error comes from its body rather than from the
            // status.
            Assert.Equal("No free trial can be granted to ann@example.org.", info.Error);
        }

        [Fact]
        public async Task FailuresComeBackAsInvalid()
        {
            // A server that answers with an error status.
            Ui.Settings["LicenseServerUrl"] = server.Url + "/nowhere";
            LicenseInfo info = await LicenseManager.ValidateLicenseAsync("ABC-123");
            Assert.False(info.Valid);
            Assert.Equal("Server error: NotFound", info.Error);

            // No server listening.
            Ui.Settings["LicenseServerUrl"] = "http://127.0.0.1:" + LicenseServerFixture.FreePort();
            // A freshly freed port has no listener, so the request cannot connect.
            info = await LicenseManager.ValidateLicenseAsync("ABC-123");
            Assert.False(info.Valid);
            Assert.StartsWith("Connection error", info.Error);
        }

        [Fact]
        public void FeatureRules()
        {
            // Null or invalid licences unlock nothing. A valid one unlocks the feature when its
            // product is Full Features, GeoTools Pro or the feature's own name, or when its type
            // is Free.
            Assert.False(LicenseManager.IsFeatureEnabled("Cross Section", null));
            Assert.False(LicenseManager.IsFeatureEnabled("Cross Section", new LicenseInfo { Valid = false, Product = "Full Features" }));
            Assert.True(LicenseManager.IsFeatureEnabled("Cross Section", new LicenseInfo { Valid = true, Product = "Full Features" }));
            Assert.True(LicenseManager.IsFeatureEnabled("Cross Section", new LicenseInfo { Valid = true, Product = "GeoTools Pro" }));
            Assert.True(LicenseManager.IsFeatureEnabled("Cross Section", new LicenseInfo { Valid = true, Product = "Other", License_Type = "Free" }));
            Assert.True(LicenseManager.IsFeatureEnabled("Cross Section", new LicenseInfo { Valid = true, Product = "Cross Section" }));
            Assert.False(LicenseManager.IsFeatureEnabled("Cross Section", new LicenseInfo { Valid = true, Product = "Well Log" }));
        }

        [Fact]
        public void KeyIsKeptInTheSettingsAndMachineIdFallsBackToTheName()
        {
            LicenseManager.CurrentLicenseKey = "SAVED-KEY";
            // Reload drops the in-memory values and rereads the stored ones, so the key must have
            // been saved.
            Ui.Settings.Reload();
            Assert.Equal("SAVED-KEY", LicenseManager.CurrentLicenseKey);
            // No BIOS serial can be read here.
            Assert.Equal(Environment.MachineName, LicenseManager.GetMachineId());
        }
    }
}
