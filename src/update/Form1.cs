/*
 * Runs an updater window that either replaces its own executable or fetches the application's
 * files. With "-f" in the arguments, it downloads a new copy of itself, writes a batch script that
 * swaps the copy in and restarts it, then exits. Otherwise it compares the version in config.xml
 * with the remote version text and downloads the files in order. Downloads chain through the
 * completion handler, which advances the shared index over the parallel address and file-name
 * arrays. At the end it records the new version and launches the application, while progress text
 * accumulates in the read-only box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Runtime;
using System.IO;
using System.Diagnostics;
using dravora;


namespace update
{
    public partial class Form1 : Form
    {

        public Form1(string[] args)
        {
            InitializeComponent();
            if (jest("-f", args))
            {
                try
                {
                    WebClient client = new WebClient();
                    client.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
                    client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
                    // This download is synchronous, so the file check below runs only after it
                    // finishes or fails.
                    client.DownloadFile(new Uri("http://203.0.113.10/mobile/aw-kom/update.exe"), "update_nowy.exe");
                    client.Dispose();
                }
                catch (WebException)
                {
                    richTextBox1.Text = "Połączenie z serwerem zostało przerwane";
                }
                if (File.Exists("update_nowy.exe"))
                {
                    string pathx;
                    pathx = "d.bat";
                    FileStream fsx = new FileStream(pathx, FileMode.Create, FileAccess.Write);
                    File.SetAttributes(pathx, FileAttributes.Normal);
                    StreamWriter strwx = new StreamWriter(fsx);
                    // The script force-ends the running updater, replaces update.exe with the
                    // downloaded copy, deletes the copy and starts the new updater. It runs as a
                    // separate process, so it can still work after this one exits.
                    string txtx = "@echo off\r\ntaskkill /f /im \"update.exe\"\r\ndel update.exe\r\ncopy update_nowy.exe update.exe\r\ndel update_nowy.exe\r\nstart update.exe\r\nexit";
                    strwx.Write(txtx);
                    strwx.Close();
                    fsx.Close();
                    Process.Start("d.bat");
                    Application.Exit();
                }
                else
                {
                    // No new copy was obtained, so the script is removed and the existing updater
                    // starts again without arguments, which leads to the version check.
                    File.Delete("d.bat");
                    Process.Start("update.exe");
                    Application.Exit();
                }
            }
            else
            {
                sprawdz();
            }
        }

        /// <summary>
        /// Returns true when any element of tab equals tekst exactly, with case counting. An empty
        /// array gives false.
        /// </summary>
        private bool jest(string tekst, string[] tab)
        {
            int licznik = 0;
            foreach (string wiersz in tab)
            {
                if (wiersz.Equals(tekst))
                {
                    licznik++;
                }
            }
            if (licznik > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void sprawdz()
        {
            // A script left over from a self-update is removed on the normal path.
            if (File.Exists("d.bat"))
            {
                File.Delete("d.bat"); 
            }
            // Without config.xml, every file is downloaded, starting from the current index.
            if (!File.Exists("config.xml"))
            {
                download(adresy[indeks], pliki[indeks]);
                postep += "Pobieranie komunikatora:\r\n";
            }
            else
            {
                pokaz("Sprawdzanie posiadanej wersji...");
                XMLEditor xml = new XMLEditor("config.xml", "config");
                string wersja_lokalna = xml.odczytaj_dane("wersja");
                string wersja_zdalna = null;
                WebClient client = new WebClient();
                try
                {
                    wersja_zdalna = client.DownloadString("http://203.0.113.10/mobile/aw-kom/version.txt");

                    string[] wersjaz = wersja_zdalna.Split(".".ToCharArray());
                    string[] wersjalok = wersja_lokalna.Split(".".ToCharArray());
                    // Each part is weighted into one integer for comparison, e.g. "1.2.3" gives
                    // 1*1000000 + 2*1000 + 3 = 1002003. The two lower parts must each stay below
                    // 1000 to compare correctly.
                    int numer_lokalny = Convert.ToInt32(wersjalok[0]) * 1000000 + Convert.ToInt32(wersjalok[1]) * 1000 + Convert.ToInt32(wersjalok[2]);
                    int numer_zdalny = Convert.ToInt32(wersjaz[0]) * 1000000 + Convert.ToInt32(wersjaz[1]) * 1000 + Convert.ToInt32(wersjaz[2]);
                    if (numer_lokalny < numer_zdalny)
                    {
                        postep += "Aktualizacja:\r\n";
                        // The new version is stored so that Completed writes it to config.xml only
                        // after all files arrive.
                        nowa_wersja = wersja_zdalna;
                        download(adresy[0], pliki[0]);
                    }
                    else
                    {
                        postep += "Posiadasz aktualną wersję AW-Kom";
                    }
                    pokaz("");
                }
                catch (WebException ex)
                {
                    richTextBox1.Text = ex.Message;
                }
            }
        }

        private void download(string adres, string plik)
        {
            pokaz("Pobieranie " + pliki[indeks] + "...");
            button1.Enabled = false;
            // Running instances of the application are ended before files are overwritten.
            // Failures to end them are ignored.
            if (File.Exists("aw-kom.exe"))
            {
                try
                {
                    Process[] procName = Process.GetProcessesByName("aw-kom");
                    foreach (Process prcs in procName)
                    {
                        prcs.Kill();
                        prcs.WaitForExit();
                    }
                }
                catch (Exception)
                {
                }
            }
            try
            {
                WebClient client = new WebClient();
                client.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
                client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
                // The download runs in the background. Its completion raises Completed, which
                // starts the next file.
                client.DownloadFileAsync(new Uri(adres), plik);
                client.Dispose();
            }
            catch (WebException)
            {
                richTextBox1.Text = "Połączenie z serwerem zostało przerwane";
            }
            pokaz("Pobrano.");
        }

        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
        }


        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                richTextBox1.Text = "Połączenie z serwerem zostało przerwane";
                // On error the chain stops, and the button is re-enabled so the user can retry
                // from the first file.
                button1.Enabled = true;
                return;
            }
            // Steps through the four entries of adresy and pliki. Index 3 is the last, so after it
            // the sequence finishes.
            indeks += 1;
            if (indeks <= 3)
            {
                download(adresy[indeks], pliki[indeks]);
            }
            else
            {
                pokaz("Zakończono pobieranie.");
                if (nowa_wersja != null)
                {
                    new XMLEditor("config.xml", "config").dodaj_dane("wersja", nowa_wersja);
                }
                Process.Start("AW-Kom");
                Application.Exit();
            }
        }

        private void pokaz(string tekst)
        {
            // Log text accumulates in postep, and the whole log replaces the box contents on each
            // call.
            postep += tekst+"\r\n";
            richTextBox1.Text = postep;
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Restarts the sequence at the first file.
            this.indeks = 0;
            download(adresy[0], pliki[0]);
        }


    }
}
