/*
 * Shows one project as a row in a DXCollectionView, using its bound ProjektDatei. The row can be
 * collapsed or expanded, and its options sheet lets the user rename, delete, share or save the
 * project. The expand and collapse events reached through ProjektDatei drive the row height and
 * the visibility of stack; a tap also collapses every other project in the same list. Saving tries
 * the public documents folder first and falls back to the Download folder. Sharing writes the
 * project to the app cache and then opens the system share sheet.
 */
using DevExpress.XamarinForms.CollectionView;
using GEOmobileLT.Controls;
using static GEOmobileLT.Controls.GsActionSheet;
using IXRITRA.XF.Funktionen;
using IXRITRA.XF.Forms.Progress;
using GEOWertWF.Klassen;
using System;
using System.Collections.ObjectModel;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static GEOWertWF.Klassen.Konstanten.Icons;

namespace GEOWertWF.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ctrlProjekteItem : ContentView
	{
		/// <summary>
		/// These items are kept as fields so every sheet reuses the same instances. The choice is
		/// matched by its title text in btnOptionen_Clicked, so any title change here must also
		/// change the case labels there.
		/// </summary>
		readonly GsActionSheetItem _GSActionLoeschen = new GsActionSheetItem("Projekt löschen", Löschen.Hell);
		readonly GsActionSheetItem _GSActionUmbenennen = new GsActionSheetItem("Projekt umbenennen", EditIcon.Hell);
		readonly GsActionSheetItem _GSActionExportieren = new GsActionSheetItem("Projekt exportieren", Export.Hell);
		readonly GsActionSheetItem _GSActionAllesExportieren = new GsActionSheetItem("in Dateisystem speichern", Export.Hell);
		readonly GsActionSheetItem _GSActionFotosExportieren = new GsActionSheetItem("nur Fotos speichern", Gallerie.Hell);

        public ctrlProjekteItem()
		{
			InitializeComponent();
			// 64 is the collapsed height; expanding sets 128 and shows stack.
			HeightRequest = 64;
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (BindingContext != null)
			{
				// Removing the handlers before adding them again keeps each handler subscribed at
				// most once when the binding context is set more than once.
				ProjektDatei.AufklappenEvent -= ProjektDatei_AufklappenEvent;
				ProjektDatei.ZuklappenEvent -= ProjektDatei_ZuklappenEvent;

				ProjektDatei.AufklappenEvent += ProjektDatei_AufklappenEvent;
				ProjektDatei.ZuklappenEvent += ProjektDatei_ZuklappenEvent;
			}
		}

		private async void btnOptionen_Clicked(object sender, EventArgs e)
		{
			// The "-" item only separates project actions from file-system saves; no case handles
			// it.
			var items = new GsActionSheetItem[]
			{
				_GSActionUmbenennen, 
				_GSActionExportieren, 
				_GSActionLoeschen,
				new GsActionSheetItem("-"),
				_GSActionAllesExportieren,
				_GSActionFotosExportieren,
			};

			// Returns the title of the chosen item; cancelling gives a value that matches no case,
			// so nothing happens.
			var method = await GsActionSheet.DisplayActionSheetAsync(Shell.Current, "Optionen", "Abbruch", null, items);

			switch (method)
			{
				case "Projekt umbenennen":
					ProjektUmbennen();
					break;

				case "Projekt löschen":
					ProjektLöschen();
					break;

				case "Projekt exportieren":
					ExportierenAsStream();
					break;

				case "in Dateisystem speichern":
					AllesInDateisystemSpeichernAsStream();
					break;

				case "nur Fotos speichern":
					FotosInDateisystemSpeichern();
					break;
			};
		}

		/// <summary>
		/// Builds the whole project with its photos in memory as a byte array, then writes it as
		/// "&lt;Projektname&gt;.wertx". WriteAllBytes replaces any existing file with that name.
		/// </summary>
		public async void AllesInDateisystemSpeichern()
		{
			try
			{
				using (var frmp = new frmProgress())
				{
					frmp.Show("Bitte warten, Projekt wird gespeichert");

					var data = await ProjektDatei.SpeichernMitFotosAsync();
					var fn = ProjektDatei.Projektname + ".wertx";
					var filepath = Path.Combine(Dateisystem.GetPublicDocumentsPath(), fn);

					try
					{
						// Any failure here, such as a missing write permission, leads to a retry
						// in the Download folder; if the retry also fails, the outer catch shows
						// the exception text.
						File.WriteAllBytes(filepath, data);
						await Shell.Current.DisplayAlert("", "Projekt erfolgreich in Dokumente gespeichert", "OK");
					}
					catch (Exception) 
					{
						// wenn in /storage/emulated/0/Documents nicht gespeichert werden kann	
						// in Android-Ordner /storage/emulated/0/Download speichern							
						filepath = System.IO.Path.Combine("/storage/emulated/0/Download", fn);
						File.WriteAllBytes(filepath, data);						
						await Shell.Current.DisplayAlert("", "Projekt erfolgreich in Download gespeichert", "OK");						
					}
				}
			}
			catch (Exception e)
			{
				await Shell.Current.DisplayAlert("Fehler", e.ToString(), "OK");
			}
		}

		/// <summary>
		/// Same flow as AllesInDateisystemSpeichern, but the project is written straight into the
		/// file stream instead of being held as one array. File.Create empties an existing file of
		/// the same name.
		/// </summary>
		public async void AllesInDateisystemSpeichernAsStream()
		{
			try
			{
				using (var frmp = new frmProgress())
				{
					frmp.Show("Bitte warten, Projekt wird gespeichert");

					var fn = ProjektDatei.Projektname + ".wertx";
					var filepath = Path.Combine(Dateisystem.GetPublicDocumentsPath(), fn);

					try
					{
						// The stream is disposed before the success alert, so the file is closed
						// when the message appears.
						using (FileStream filestream = File.Create(filepath))
							await ProjektDatei.SpeichernMitFotosAsStreamAsync(filestream);

						await Shell.Current.DisplayAlert("", "Projekt erfolgreich in Dokumente gespeichert", "OK");
					}
					catch (Exception)
					{
						// wenn in /storage/emulated/0/Documents nicht gespeichert werden kann	
						// in Android-Ordner /storage/emulated/0/Download speichern							
						filepath = System.IO.Path.Combine("/storage/emulated/0/Download", fn);
						using (FileStream filestream = File.Create(filepath))
							await ProjektDatei.SpeichernMitFotosAsStreamAsync(filestream);
						await Shell.Current.DisplayAlert("", "Projekt erfolgreich in Download gespeichert", "OK");
					}
				}
			}
			catch (Exception e)
			{
				await Shell.Current.DisplayAlert("Fehler", e.ToString(), "OK");
			}
		}

		public async void FotosInDateisystemSpeichern()
		{
			try
			{
				// Checked before the progress form opens; a count of zero or less ends with a hint
				// and no file-system access.
				if (ProjektDatei.Projekt.Information.Fotodokumentation.AnzahlFotos <= 0)
				{
					await Shell.Current.DisplayAlert("Hinweis", "Projekt enthält keine Fotos", "OK");
					return;
				}

				using (var frmp = new frmProgress())
				{
					var dirname = ProjektDatei.Projektname + "-Fotos";
					try
					{
						// Unlike the project file, photos never overwrite anything: they go into a
						// new folder with a free name.
						var path = NaechsterFreierOrdnername(Dateisystem.GetPublicDocumentsPath(), dirname);
						Directory.CreateDirectory(path);
						// The progress form is handed to SpeichernNurFotos rather than shown here.
						await ProjektDatei.SpeichernNurFotos(path, frmp);
						await Shell.Current.DisplayAlert("", "Fotos erfolgreich in Dokumente gespeichert", "OK");
					}
					catch (Exception)
					{
						// wenn in /storage/emulated/0/Documents nicht gespeichert werden kann	
						// in Android-Ordner /storage/emulated/0/Download speichern
						var path = NaechsterFreierOrdnername("/storage/emulated/0/Download", dirname);
						Directory.CreateDirectory(path);
						await ProjektDatei.SpeichernNurFotos(path, frmp);
						await Shell.Current.DisplayAlert("", "Fotos erfolgreich in Download gespeichert", "OK");
					}
				}
			}
			catch (Exception e)
			{
				await Shell.Current.DisplayAlert("Fehler", e.ToString(), "OK");
			}
		}

		/// <summary>
		/// Only checks existence; the caller creates the folder. Example: if "Haus-Fotos" and
		/// "Haus-Fotos (2)" exist, the loop tries "", then " (2)", then " (3)" and returns the path
		/// ending in "Haus-Fotos (3)".
		/// </summary>
		static string NaechsterFreierOrdnername(
			string pfad,
			string ordnername)
		{
			var n = "";
			ushort i = 2;
			while (Directory.Exists(System.IO.Path.Combine(pfad, ordnername + n)))
			{
				n = $" ({i++})";
			}

			return System.IO.Path.Combine(pfad, ordnername + n);
		}

		/// <summary>
		/// Byte-array variant of sharing. The progress form closes once the data is built, before
		/// the file is written and shared.
		/// </summary>
		public async void Exportieren()
		{
			if (BindingContext != null)
			{
				byte[] data;
				using (var frmp = new frmProgress())
				{
					frmp.Show("Bitte warten, Projekt wird gespeichert");
					data = await ProjektDatei.SpeichernMitFotosAsync();
				}
				// Filename
				var filename = ProjektDatei.Projektname + ".wertx";
				// The cache file keeps the project name, so each export of the same project
				// replaces the previous file.
				var filepath = Path.Combine(FileSystem.CacheDirectory, filename);

				File.WriteAllBytes(filepath, data);

				// Run App
				var md = new ShareFileRequest()
				{
					Title = "Projekt exportieren",
					File = new ShareFile(filepath)
				};

				await Share.RequestAsync(md);
			}
		}

		public async void ExportierenAsStream()
		{
			// Without a bound project there is nothing to export.
			if (BindingContext == null)
				return;

			using (var frmp = new frmProgress())
			{
				frmp.Show("Bitte warten, Projekt wird gespeichert");
				
				// Filename
				var filename = ProjektDatei.Projektname + ".wertx";
				var filepath = Path.Combine(FileSystem.CacheDirectory, filename);

				// The stream is closed before sharing so the receiving app gets the complete file;
				// the progress form stays open until the share request returns.
				using (FileStream fstream = File.Create(filepath))
					await ProjektDatei.SpeichernMitFotosAsStreamAsync(fstream);
				// Run App
				var md = new ShareFileRequest()
				{
					Title = "Projekt exportieren",
					File = new ShareFile(filepath)
				};

				await Share.RequestAsync(md);
			}
		}

		public async void ProjektUmbennen()
		{
			await ProjektDatei.ProjektUmbenennenAsync();

			// The type must match exactly; a parent of a subclass of DXCollectionView skips the
			// refresh.
			if ((Parent != null) && (Parent.GetType() == typeof(DXCollectionView)))
			{
				// The page's own list is refilled from ProjektManager so that the renamed project
				// shows its new name; a new collection in its place would leave the page deleting
				// and adding in a list no longer shown (IndexOf -1 throws on the next delete).
				var items = (ObservableCollection<ProjektDatei>)((DXCollectionView)Parent).ItemsSource;
				items.Clear();
				foreach (var item in ProjektManager.Current.GetProjekte())
				{
					items.Add(item);
				}
			}
		}

        /// <summary>
        /// Also called directly by Zuklappen, which passes null event arguments.
        /// </summary>
        private void ProjektDatei_ZuklappenEvent(object sender, EventArgs e)
		{
			HeightRequest = 64;
			stack.IsVisible = false;
		}

        private void Zuklappen()
        {
            ProjektDatei_ZuklappenEvent(this, null);
        }

        private void Aufklappen()
		{
			ProjektDatei_AufklappenEvent(this, null);
		}

		private void ProjektDatei_AufklappenEvent(object sender, EventArgs e)
		{
			// Doubles the collapsed height to make room for stack.
			HeightRequest = 128;
			stack.IsVisible = true;

            // damit das Control im Viewbereich bleibt, rückgängig z.B. sorgt bei letzten Projekt in der Liste dafür daß es nicht im unsichtberaen Bereich angezeigt wird
            if ( (Parent != null) && (Parent.GetType() == typeof(DXCollectionView))  )
            {
                // The project's position in the source list is turned into the view's item handle,
                // which ScrollTo needs.
                var _items = (Parent as DXCollectionView).ItemsSource as ObservableCollection<ProjektDatei>;
                var index = (Parent as DXCollectionView).GetItemHandle(_items.IndexOf(BindingContext as ProjektDatei));
                (Parent as DXCollectionView).ScrollTo(index);
            }
		}

		/// <summary>
		/// Null when nothing is bound; any other BindingContext type throws InvalidCastException on
		/// access.
		/// </summary>
		private ProjektDatei ProjektDatei => (ProjektDatei)BindingContext;

		/// <summary>
		/// Keeps only one row expanded. This requires Parent to be a DXCollectionView whose
		/// ItemsSource is an ObservableCollection&lt;ProjektDatei&gt;.
		/// </summary>
		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// alle anderen Projekt im Kontext der ObservableCollection zuklappen
			foreach (ProjektDatei itempd  in (Parent as DXCollectionView).ItemsSource as ObservableCollection<ProjektDatei>)
			{                
                // Reference comparison, so only this row's own project is left out of collapsing.
                if ( itempd != BindingContext )
                    ((ProjektDatei)itempd).Zuklappen(); 
			}
			Aufklappen();
		}

        private void btnÖffnen_Clicked(object sender, EventArgs e)
        {
            // Loading is handed to the selection page; the row then collapses.
            frmProjektauswahl.Current.ProjektLaden(ProjektDatei);
            Zuklappen();
        }

        private void ProjektLöschen()
        {
            // The page asks for confirmation and performs the delete; the row collapses whatever
            // the answer.
            frmProjektauswahl.Current.ProjektLöschenMitAbfrage(ProjektDatei);
            Zuklappen();
        }

		private void btnTeilen_Clicked(object sender, EventArgs e)
		{
			frmProjektauswahl.Current.ProjektÜbertragen(ProjektDatei);
			Zuklappen();
		}
	}
}
