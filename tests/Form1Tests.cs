/*
 * Drives Form1 end to end against a Python stub server that serves a temporary folder holding four
 * fake payload files and a version.txt of 1.2.0. The constructor fills that folder, starts the
 * stub, waits until its port accepts connections, and only then switches to an empty current
 * folder. Dispose kills the stub. The proxy, PATH and current folder are process-wide, so these
 * tests must not run in parallel. Each test builds a Form1 and then checks richTextBox1, the files
 * that appear locally and the version stored in config.xml.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using update;
using Xunit;

namespace tests
{
    // Each test runs Form1 in a fresh current folder; its fixed server address goes through
    // the proxy, which points at stubs/serwer.py on 127.0.0.1 (or at a closed port there).
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// Resolved four levels up from the test binary folder, so it depends on the build output
        /// layout.
        /// </summary>
        static readonly string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
        /// <summary>
        /// PlikiZSerwera compares each of these files byte for byte after a full download.
        /// </summary>
        static readonly string[] pliki = { "aw-kom.exe", "beep.wav", "Newtonsoft.Json.dll", "WebSocket4Net.dll" };
        /// <summary>
        /// The field initializer runs for every test, because xUnit creates a new instance per
        /// test.
        /// </summary>
        readonly string serwer = NowyFolder();
        readonly Process python;

        public Form1Tests()
        {
            // The port is released before the stub binds it, so another process could take it in
            // between.
            int port = WolnyPort();
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            string path = Environment.GetEnvironmentVariable("PATH");
            // The constructor runs once per test, so this prefix check keeps PATH from gaining a
            // duplicate entry each time.
            if (!path.StartsWith(stubs + ":"))
            {
                Environment.SetEnvironmentVariable("PATH", stubs + ":" + path);
            }
            foreach (string plik in pliki)
            {
                // Each file gets distinct content; for example, beep.wav holds "dane beep.wav".
                File.WriteAllText(Path.Combine(serwer, plik), "dane " + plik);
            }
            // Server version 1.2.0 means a local 1.0.0 should update and a local 1.2.0 should
            // download nothing.
            File.WriteAllText(Path.Combine(serwer, "version.txt"), "1.2.0");
            python = Process.Start(new ProcessStartInfo("python3", "\"" + stubs + "/serwer.py\" \"" + serwer + "\" " + port) { UseShellExecute = false });
            // Without this poll, the form's first request could reach the proxy port before the
            // stub listens.
            Czekaj(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });
            // With no config.xml in the new folder, a bare Form1 takes the first-install path.
            Directory.SetCurrentDirectory(NowyFolder());
        }

        public void Dispose()
        {
            python.Kill();
        }

        [Fact]
        public void PierwszaInstalacjaPobieraCzteryPlikiIUruchamiaKomunikator()
        {
            Form1 form = new Form1(new string[0]);
            Czekaj(() => File.Exists("komunikator.log"));
            Assert.EndsWith("Zakończono pobieranie.\r\n", form.Controls["richTextBox1"].Text);
            PlikiZSerwera();
        }

        [Fact]
        public void NowszaWersjaNaSerwerzeAktualizujeKonfigIPliki()
        {
            File.WriteAllText("config.xml", "<config><wersja>1.0.0</wersja></config>");
            Form1 form = new Form1(new string[0]);
            // The constructor has already written these lines when it returns, but the downloads
            // finish later, hence the wait below.
            Assert.StartsWith("Sprawdzanie posiadanej wersji...\r\nAktualizacja:\r\n", form.Controls["richTextBox1"].Text);
            Czekaj(() => File.Exists("komunikator.log"));
            Assert.Equal("1.2.0", new dravora.XMLEditor("config.xml", "config").odczytaj_dane("wersja"));
            PlikiZSerwera();
        }

        [Fact]
        public void NieudanePobranieNieZapisujeWersjiINieUruchamiaKomunikatora()
        {
            // Removing one payload file makes its download fail partway through the update.
            File.Delete(Path.Combine(serwer, "beep.wav"));
            File.WriteAllText("config.xml", "<config><wersja>1.0.0</wersja></config>");
            Form1 form = new Form1(new string[0]);
            // This wait is expected to time out. It only pumps messages for 2 seconds so the
            // failure can reach the form.
            Czekaj(() => File.Exists("komunikator.log"), 2);
            Assert.Equal("Połączenie z serwerem zostało przerwane", form.Controls["richTextBox1"].Text);
            Assert.False(File.Exists("komunikator.log"));
            Assert.Equal("1.0.0", new dravora.XMLEditor("config.xml", "config").odczytaj_dane("wersja"));
        }

        [Fact]
        public void TaSamaWersjaNiczegoNiePobiera()
        {
            File.WriteAllText("config.xml", "<config><wersja>1.2.0</wersja></config>");
            Form1 form = new Form1(new string[0]);
            Czekaj(() => false, 1);
            Assert.EndsWith("Posiadasz aktualną wersję AW-Kom\r\n", form.Controls["richTextBox1"].Text);
            // A folder holding only config.xml shows that nothing was downloaded.
            Assert.Equal(new[] { "config.xml" }, Array.ConvertAll(Directory.GetFiles("."), Path.GetFileName));
            Assert.Equal("<config><wersja>1.2.0</wersja></config>", File.ReadAllText("config.xml"));
        }

        [Fact]
        public void SerwerNiedostepnyPokazujeKomunikatWyjatku()
        {
            // Points the proxy at a port nothing listens on, so every request fails to connect.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + WolnyPort());
            File.WriteAllText("config.xml", "<config><wersja>1.0.0</wersja></config>");
            // Captures the exact exception message the same request produces, which the form must
            // show verbatim.
            WebException ex = Assert.Throws<WebException>(() => new WebClient().DownloadString("http://203.0.113.10/mobile/aw-kom/version.txt"));
            Form1 form = new Form1(new string[0]);
            Czekaj(() => false, 1);
            Assert.Equal(ex.Message, form.Controls["richTextBox1"].Text);
            Assert.Equal(new[] { "config.xml" }, Array.ConvertAll(Directory.GetFiles("."), Path.GetFileName));
        }

        [Fact]
        public void AktualizujPobieraWszystkoPonownie()
        {
            File.WriteAllText("config.xml", "<config><wersja>1.2.0</wersja></config>");
            Form1 form = new Form1(new string[0]);
            // PerformClick raises Click only on a control that can be selected, which requires a
            // visible form.
            form.Show();
            ((Button)form.Controls["button1"]).PerformClick();
            Czekaj(() => File.Exists("komunikator.log"));
            PlikiZSerwera();
        }

        [Fact]
        public void ZakonczZamykaOkno()
        {
            File.WriteAllText("config.xml", "<config><wersja>1.2.0</wersja></config>");
            Form1 form = new Form1(new string[0]);
            form.Show();
            ((Button)form.Controls["button2"]).PerformClick();
            Czekaj(() => !form.Visible);
            Assert.False(form.Visible);
        }

        [Fact]
        public void ParametrFPobieraNowaKopieIPiszeSkryptZamiany()
        {
            File.WriteAllText(Path.Combine(serwer, "update.exe"), "nowy update");
            // Construction is expected to throw only after update_nowy.exe and d.bat are written,
            // so the asserts below check those files.
            Assert.Throws<Win32Exception>(() => new Form1(new[] { "-f" }));
            Assert.Equal("nowy update", File.ReadAllText("update_nowy.exe"));
            Assert.Equal("@echo off\r\ntaskkill /f /im \"update.exe\"\r\ndel update.exe\r\ncopy update_nowy.exe update.exe\r\ndel update_nowy.exe\r\nstart update.exe\r\nexit", File.ReadAllText("d.bat"));
        }

        void PlikiZSerwera()
        {
            Assert.True(File.Exists("komunikator.log"));
            foreach (string plik in pliki)
            {
                Assert.Equal(File.ReadAllText(Path.Combine(serwer, plik)), File.ReadAllText(plik));
            }
        }

        /// <summary>
        /// Polls every 10 ms and calls DoEvents so that form callbacks marshalled to this thread
        /// can run. On timeout it returns silently, and the caller's asserts then fail. With a
        /// condition that is always false, it just pumps for the given number of seconds.
        /// </summary>
        static void Czekaj(Func<bool> warunek, int sekundy = 20)
        {
            Stopwatch zegar = Stopwatch.StartNew();
            while (!warunek() && zegar.Elapsed.TotalSeconds < sekundy)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        static string NowyFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        static int WolnyPort()
        {
            // Port 0 lets the OS choose a free port, which is read back and freed again for the
            // stub.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
