namespace LandaRo;

using System.Configuration;
using System.IO.Compression;

internal static class Aktualizator
{
     internal static Uri AdresWydan => new(ConfigurationManager.AppSettings["AdresWydan"]);

     /// <summary>
     /// The release is unpacked and recognised in a temporary folder first, so that a download
     /// that is not the add-on leaves the folder as it was.
     /// </summary>
     internal static async Task<Instalacja> Aktualizuj(HttpClient klient, Uri adres, string folder)
     {
          using var odpowiedź = await klient.GetAsync(adres);
          odpowiedź.EnsureSuccessStatusCode();
          using var wydanie = new ZipArchive(await odpowiedź.Content.ReadAsStreamAsync());
          string tymczasowy = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
          Instalacja? nowa;
          try
          {
               wydanie.ExtractToDirectory(tymczasowy);
               nowa = FolderChrome.MozliwaInstalacja(tymczasowy);
               if (nowa is null)
               {
                    throw new InvalidDataException("Pobrane wydanie nie jest dodatkiem LandaRo dla Chrome.");
               }
          }
          finally
          {
               if (Directory.Exists(tymczasowy))
               {
                    Directory.Delete(tymczasowy, true);
               }
          }
          foreach (string plik in Directory.GetFiles(folder))
          {
               File.Delete(plik);
          }
          foreach (string katalog in Directory.GetDirectories(folder))
          {
               Directory.Delete(katalog, true);
          }
          wydanie.ExtractToDirectory(folder);
          return new Instalacja(folder, nowa.Wersja);
     }
}
