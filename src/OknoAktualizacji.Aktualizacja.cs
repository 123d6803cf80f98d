namespace LandaRo;

internal sealed partial class OknoAktualizacji
{
     private async Task Aktualizuj()
     {
          trwaAktualizacja = true;
          wybierz.Enabled = aktualizuj.Enabled = false;
          postep.Visible = true;
          try
          {
               var instalacja = await Aktualizator.Aktualizuj(klient, Aktualizator.AdresWydan, poleFolderu.Text);
               PokazInstalacje(instalacja);
               PokazStan("Zaktualizowano do wersji " + instalacja.Wersja + ".");
          }
          catch (Exception ex) when (ex is HttpRequestException or IOException or InvalidDataException or UnauthorizedAccessException)
          {
               PokazStan("Aktualizacja nie powiodła się: " + ex.GetBaseException().Message);
          }
          finally
          {
               postep.Visible = false;
               wybierz.Enabled = aktualizuj.Enabled = true;
               trwaAktualizacja = false;
          }
     }
}
