/*
 * A Windows Forms window that finds or lets the user pick the folder of the installed LandaRo
 * Chrome add-on, shows its version and enables an update button. When the window is first shown it
 * looks for an installation automatically. Picking a folder by hand checks it and tries to
 * remember it. Both paths feed PokazInstalacje, which fills the fields and decides whether
 * updating is allowed. While an update is running, the window refuses to close, and the HTTP
 * client lives exactly as long as the window.
 */
namespace LandaRo;

using System.Windows.Forms;

internal sealed partial class OknoAktualizacji : Form
{
     private readonly TextBox poleFolderu;
     private readonly Button wybierz;
     private readonly Button aktualizuj;
     private readonly Label stan;
     private readonly Label wersja;
     private readonly ProgressBar postep;
     /// <summary>
     /// Redirect responses come back as they are instead of being followed. No cookies are kept,
     /// and bodies are not decompressed automatically.
     /// </summary>
     private readonly HttpClient klient = new(new HttpClientHandler
     {
          AllowAutoRedirect = false,
          UseCookies = false,
          AutomaticDecompression = System.Net.DecompressionMethods.None
     });
     /// <summary>
     /// While this is true, closing the window is cancelled.
     /// </summary>
     private bool trwaAktualizacja;

     internal OknoAktualizacji(bool ciemny)
     {
          poleFolderu = new TextBox { ReadOnly = true, Dock = DockStyle.Fill, AccessibleName = "Folder LandaRo" };
          wybierz = new Button { Text = "Wybierz folder…", AutoSize = true, Dock = DockStyle.Fill };
          aktualizuj = new Button
          {
               Text = "Aktualizuj",
               AutoSize = true,
               Enabled = false,
               Anchor = AnchorStyles.Left,
               Padding = new Padding(14, 6, 14, 6)
          };
          stan = new Label { AutoSize = true, Dock = DockStyle.Fill };
          wersja = new Label { AutoSize = true, Dock = DockStyle.Fill };
          // The marquee bar stays hidden until something makes it visible, so it shows only
          // activity, not a percentage.
          postep = new ProgressBar { Style = ProgressBarStyle.Marquee, Visible = false, Dock = DockStyle.Fill };

          Text = "LandaRo — aktualizator Chrome";
          ClientSize = new Size(610, 325);
          MinimumSize = new Size(540, 350);
          StartPosition = FormStartPosition.CenterScreen;
          AutoScaleMode = AutoScaleMode.Font;
          Font = new Font("Segoe UI", 10f);

          var ciało = new TableLayoutPanel
          {
               Dock = DockStyle.Fill,
               ColumnCount = 2,
               Padding = new Padding(24),
               AutoScroll = true
          };
          ciało.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
          ciało.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
          var tytuł = new Label
          {
               AutoSize = true,
               Font = new Font(Font.FontFamily, 20f, FontStyle.Bold),
               Text = "LandaRo dla Chrome",
               Margin = new Padding(0, 0, 0, 6)
          };
          Wiersz(ciało, tytuł);
          Wiersz(ciało, new Label
          {
               AutoSize = true,
               Text = "Zaktualizuj dodatek w folderze, którego używa Chrome.",
               Margin = new Padding(0, 0, 0, 18)
          });
          Wiersz(ciało, new Label { Text = "Folder zainstalowanego dodatku", AutoSize = true });
          // The path row holds two controls in separate columns, so it is added by hand rather
          // than through Wiersz. The post-increment hands back the new row's index.
          int wierszŚcieżki = ciało.RowCount++;
          ciało.RowStyles.Add(new RowStyle(SizeType.AutoSize));
          ciało.Controls.Add(poleFolderu, 0, wierszŚcieżki);
          ciało.Controls.Add(wybierz, 1, wierszŚcieżki);
          wersja.Margin = new Padding(0, 8, 0, 12);
          Wiersz(ciało, wersja);
          Wiersz(ciało, aktualizuj);
          postep.Height = 6;
          postep.Margin = new Padding(0, 12, 0, 0);
          Wiersz(ciało, postep);
          stan.Margin = new Padding(0, 12, 0, 0);
          // A height of 0 leaves the height unlimited. The auto-sized label therefore wraps long
          // messages at 480 pixels instead of growing wider.
          stan.MaximumSize = new Size(480, 0);
          Wiersz(ciało, stan);
          Controls.Add(ciało);

          if (ciemny)
          {
               BackColor = Color.FromArgb(13, 23, 30);
               ForeColor = Color.FromArgb(229, 238, 242);
               poleFolderu.BackColor = Color.FromArgb(21, 35, 45);
               poleFolderu.ForeColor = ForeColor;
               wybierz.BackColor = poleFolderu.BackColor;
               wybierz.ForeColor = ForeColor;
               aktualizuj.BackColor = Color.FromArgb(255, 138, 61);
               // The button text takes the dark form background, contrasting with the orange
               // button.
               aktualizuj.ForeColor = BackColor;
          }
          AcceptButton = aktualizuj;
          // Every request from this client sends a no-cache directive.
          klient.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue { NoCache = true };
          wybierz.Click += (_, _) => WybierzFolder();
          aktualizuj.Click += async (_, _) => await Aktualizuj();
          FormClosing += (_, args) => args.Cancel = trwaAktualizacja;
          FormClosed += (_, _) => klient.Dispose();
          // The search starts only once the window is on screen, not in the constructor.
          Shown += (_, _) => ZnajdzInstalacje();
     }

     /// <summary>
     /// Appends an auto-sized row and stretches the control across both columns.
     /// </summary>
     private static void Wiersz(TableLayoutPanel układ, Control element)
     {
          int wiersz = układ.RowCount++;
          układ.RowStyles.Add(new RowStyle(SizeType.AutoSize));
          układ.Controls.Add(element, 0, wiersz);
          układ.SetColumnSpan(element, 2);
     }

     /// <summary>
     /// Input/output and access errors leave the installation null, so the window asks the user to
     /// point at the folder. Any other exception propagates.
     /// </summary>
     private void ZnajdzInstalacje()
     {
          Instalacja? instalacja = null;
          try
          {
               instalacja = FolderChrome.MozliwaInstalacja(FolderChrome.Znajdz());
          }
          catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
          {
          }
          PokazInstalacje(instalacja);
     }

     private void WybierzFolder()
     {
          using var wybór = new FolderBrowserDialog
          {
               Description = "Wybierz folder widoczny w Chrome w „Szczegóły” → „Źródło” → „Załadowane z”.",
               SelectedPath = poleFolderu.Text,
               ShowNewFolderButton = false
          };
          if (wybór.ShowDialog(this) != DialogResult.OK)
          {
               return;
          }

          var instalacja = FolderChrome.MozliwaInstalacja(wybór.SelectedPath);
          // A folder that is not recognised as an installation leaves the previous selection
          // untouched and only shows a hint naming the release channel host.
          if (instalacja is null)
          {
               stan.Text = "Wybierz folder dodatku LandaRo dla Chrome z kanału " + Aktualizator.AdresWydan.Host + ".";
               return;
          }
          PokazInstalacje(instalacja);
          // This runs after PokazInstalacje because that method clears the status label. The other
          // order would wipe this message. A false result still keeps the folder for the current
          // session.
          if (!FolderChrome.Zapamietaj(instalacja.Folder))
          {
               stan.Text = "Folder wybrano na tę sesję. Windows nie pozwolił go zapamiętać.";
          }
     }

     /// <summary>
     /// A null installation empties the folder field and disables updating. Any earlier status
     /// message is always cleared.
     /// </summary>
     private void PokazInstalacje(Instalacja? instalacja)
     {
          poleFolderu.Text = instalacja?.Folder ?? "";
          wersja.Text = instalacja is null
               ? "Wskaż folder z Chrome → Szczegóły → Źródło."
               : "Wersja w folderze " + instalacja.Wersja;
          stan.Text = "";
          aktualizuj.Enabled = instalacja is not null;
     }

     private void PokazStan(string napis)
     {
          stan.Text = napis;
     }
}
