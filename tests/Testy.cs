namespace LandaRo;

using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

public sealed class Testy
{
     private static string Dodatek(string wersja, string nazwa = "LandaRo dla Chrome")
     {
          string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
          File.WriteAllText(Path.Combine(folder, "manifest.json"), $"{{\"name\": \"{nazwa}\", \"version\": \"{wersja}\"}}");
          return folder;
     }

     /// <summary>
     /// Serves one answer on loopback, as the release channel would.
     /// </summary>
     private static Uri Kanał(HttpStatusCode status, byte[] treść)
     {
          var wolny = new TcpListener(IPAddress.Loopback, 0);
          wolny.Start();
          string adres = $"http://127.0.0.1:{((IPEndPoint)wolny.LocalEndpoint).Port}/";
          wolny.Stop();
          var serwer = new HttpListener();
          serwer.Prefixes.Add(adres);
          serwer.Start();
          serwer.GetContextAsync().ContinueWith(zadanie =>
          {
               var odpowiedź = zadanie.Result.Response;
               odpowiedź.StatusCode = (int)status;
               odpowiedź.OutputStream.Write(treść, 0, treść.Length);
               odpowiedź.Close();
               serwer.Stop();
          });
          return new Uri(adres + "landaro-chrome.zip");
     }

     private static HttpClient Klient() => new(new HttpClientHandler { AllowAutoRedirect = false });

     [Fact]
     public void StartPokazujeZapamiętanyFolder()
     {
          string folder = Dodatek("1.4");
          Assert.True(FolderChrome.Zapamietaj(folder));
          using var okno = new OknoAktualizacji(false);
          okno.Show();
          Application.DoEvents();
          var kontrolki = okno.Controls[0].Controls.Cast<Control>().ToList();
          Assert.Equal(folder, kontrolki.OfType<TextBox>().Single().Text);
          Assert.Contains(kontrolki, k => k.Text == "Wersja w folderze 1.4");
          Assert.True(kontrolki.Single(k => k.Text == "Aktualizuj").Enabled);
     }

     [Fact]
     public void MozliwaInstalacjaOdrzucaObcyFolder()
     {
          Assert.Null(FolderChrome.MozliwaInstalacja(Dodatek("1.0", "Inny dodatek")));
          string pusty = Dodatek("1.0");
          File.Delete(Path.Combine(pusty, "manifest.json"));
          Assert.Null(FolderChrome.MozliwaInstalacja(pusty));
          File.WriteAllText(Path.Combine(pusty, "manifest.json"), "name: LandaRo dla Chrome");
          Assert.Null(FolderChrome.MozliwaInstalacja(pusty));
     }

     [Fact]
     public async Task AktualizacjaZastępujeStareWydanie()
     {
          string wydanie = Dodatek("2.0");
          File.WriteAllText(Path.Combine(wydanie, "nowy.js"), "");
          string zip = wydanie + ".zip";
          ZipFile.CreateFromDirectory(wydanie, zip);
          string folder = Dodatek("1.0");
          File.WriteAllText(Path.Combine(folder, "stary.js"), "");

          var nowa = await Aktualizator.Aktualizuj(Klient(), Kanał(HttpStatusCode.OK, File.ReadAllBytes(zip)), folder);

          Assert.Equal("2.0", nowa.Wersja);
          Assert.Equal(new[] { "manifest.json", "nowy.js" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
     }

     [Fact]
     public async Task PrzekierowanieNieZmieniaFolderu()
     {
          string folder = Dodatek("1.0");

          await Assert.ThrowsAsync<HttpRequestException>(() => Aktualizator.Aktualizuj(Klient(), Kanał(HttpStatusCode.Found, []), folder));

          Assert.Equal("1.0", FolderChrome.MozliwaInstalacja(folder)!.Wersja);
     }
}
