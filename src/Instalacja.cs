namespace LandaRo;

internal sealed class Instalacja
{
     internal Instalacja(string folder, string wersja)
     {
          Folder = folder;
          Wersja = wersja;
     }

     internal string Folder { get; }
     internal string Wersja { get; }
}
