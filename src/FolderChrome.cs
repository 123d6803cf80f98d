namespace LandaRo;

using Microsoft.Win32;
using System.Runtime.Serialization.Json;
using System.Security;
using System.Xml;
using System.Xml.Linq;

internal static class FolderChrome
{
     private const string Klucz = @"HKEY_CURRENT_USER\Software\LandaRo";

     internal static string? Znajdz() => Registry.GetValue(Klucz, "Folder", null) as string;

     internal static bool Zapamietaj(string folder)
     {
          try
          {
               Registry.SetValue(Klucz, "Folder", folder);
               return true;
          }
          catch (Exception ex) when (ex is SecurityException or UnauthorizedAccessException or IOException)
          {
               return false;
          }
     }

     internal static Instalacja? MozliwaInstalacja(string? folder)
     {
          if (folder is null or "" || !File.Exists(Path.Combine(folder, "manifest.json")))
          {
               return null;
          }
          XElement manifest;
          try
          {
               manifest = XElement.Load(JsonReaderWriterFactory.CreateJsonReader(
                    File.ReadAllBytes(Path.Combine(folder, "manifest.json")), XmlDictionaryReaderQuotas.Max));
          }
          catch (XmlException)
          {
               return null;
          }
          return (string?)manifest.Element("name") == "LandaRo dla Chrome"
               ? new Instalacja(folder, (string?)manifest.Element("version") ?? "")
               : null;
     }
}
