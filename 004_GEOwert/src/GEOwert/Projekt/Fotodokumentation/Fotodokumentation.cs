/*
 * Keeps a project's photo documentation as an observable list of photo folders and answers photo
 * counts and room-based deletions over it. Counting across all photos flattens every folder, while
 * the room-based methods and the legacy import work only on the first folder, `lstMappen[0]`.
 * `UpdateUnknownNode` receives XML elements the deserializer could not map and copies their
 * content into that first folder, creating the folder first when the list is empty.
 */
using GEOwert.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace GEOwert.Projekt.Fotodokumentation
{
    public class Fotodokumentation : BindableBase
    {
        
        /// <summary>
        /// Starts as an empty collection, so a freshly constructed instance has no folder until
        /// `Init` or the import adds one.
        /// </summary>
        ObservableCollection<Fotomappe> _lstMappen = new ObservableCollection<Fotomappe>();

        public Fotodokumentation()
        {
            
        }

        public void Init()
        {
            // leere Mappe erzeugen, falls das Arr noch nicht erzeugt wurde, 
            // da erst im allerneusten Update angelegt
            if (lstMappen.Count == 0)
                lstMappen.Add(new Fotomappe());
        }

        /// <summary>
        /// Re-enumerates every folder on each read, because `FotoItems` is a lazy query rather than
        /// a stored list.
        /// </summary>
        public int AnzahlFotos => FotoItems.Count();

        /// <summary>
        /// Flattens the photos of all folders into one sequence, in folder order.
        /// </summary>
        public IEnumerable<FotoItem> FotoItems => lstMappen.SelectMany(x => x.lstFotos, (x, y) => y);

        public ObservableCollection<Fotomappe> lstMappen
        {
            get => _lstMappen;
            // Only replacing the whole collection raises the notification and marks the file
            // dirty. Adding or removing folders inside the existing collection does not pass
            // through here.
            set
            {
                if (value != _lstMappen)
                {
                    _lstMappen = value;
                    RaisePropertyChanged("lstMappen");
                    Datei.SetDirty();
                }
            }
        }

        public void löscheAlleFotosFürRaum(string RaumBezeichnung)
        {
            // Matches are collected first and removed afterwards, because removing from the
            // collection inside its own `foreach` would throw.
            List<FotoItem> FotosZumLöschen = new List<FotoItem>();
            if (lstMappen != null && lstMappen.Count > 0)
                if (lstMappen[0].lstFotos.Count > 0)
                {
                    foreach (var item in lstMappen[0].lstFotos)
                    {
                        // Room "Küche" matches "Küche_1" but not "Küche1" or "Küchenzeile_2",
                        // since the underscore belongs to the prefix.
                        if (item.Bezeichnung.StartsWith(RaumBezeichnung + "_"))
                        {
                            FotosZumLöschen.Add(item);
                        }
                    }

                    foreach (var item in FotosZumLöschen)
                    {
                        lstMappen[0].lstFotos.Remove(item);
                    }
                }
        }

        public int GetAnzahlFotosFürRaum(string RaumBezeichnung)
        {
            // Uses the same first-folder and prefix rule as `löscheAlleFotosFürRaum`. The
            // collection is filled only to be counted.
            ObservableCollection<FotoItem> _lstFotos = new ObservableCollection<FotoItem>();
            if (lstMappen != null && lstMappen.Count > 0)
                if (lstMappen[0].lstFotos.Count > 0)
                {
                    foreach (var item in lstMappen[0].lstFotos)
                    {
                        if (item.Bezeichnung.StartsWith(RaumBezeichnung + "_"))
                        {
                            _lstFotos.Add(item);
                        }
                    }
                }

            return _lstFotos.Count();
        }

        /// <summary>
        /// Receives an XML element that the deserializer could not map. Each recognised element
        /// name writes into folder 0.
        /// </summary>
        public void UpdateUnknownNode(XmlElementEventArgs e)
        {
            // das hier ist für den Alt-Import BWS
            if (e.Element.Name == "AnzahlFotosJeSeite")
            {
                if (lstMappen.Count == 0)
                    lstMappen.Add(new Fotomappe());

                switch (e.Element.InnerText)
                {
                    case "ZweiFotosJeSeite":
                        lstMappen[0].AnzahlFotosJeSeite = eAnzahlFotosJeSeite.ZweiFotosJeSeite;
                        break;
                    case "VierFotosJeSeite":
                        lstMappen[0].AnzahlFotosJeSeite = eAnzahlFotosJeSeite.VierFotosJeSeite;
                        break;
                    case "EinFotoJeSeite":
                        lstMappen[0].AnzahlFotosJeSeite = eAnzahlFotosJeSeite.EinFotoJeSeite;
                        break;
                    // Any unrecognised text falls back to two photos per page.
                    default:
                        lstMappen[0].AnzahlFotosJeSeite = eAnzahlFotosJeSeite.ZweiFotosJeSeite;
                        break;
                }

            }
            // Alt-Import BWS
            else if (e.Element.Name == "Rastergröße")
            {
                if (lstMappen.Count == 0)
                    lstMappen.Add(new Fotomappe());
                int wert = 0;
                // Non-numeric text leaves the folder's existing `Rastergröße` unchanged.
                if (int.TryParse(e.Element.InnerText, out wert))
                {
                    lstMappen[0].Rastergröße = wert;
                }
            }
            // das hier ist für den Serialisierer-Import
            else if (e.Element.Name == "lstFotos")
            {
                if (lstMappen.Count == 0)
                    lstMappen.Add(new Fotomappe());

                // Every `FotoItem` below the element is deserialized on its own. This way one
                // malformed item is logged and skipped without losing the others.
                var itemdefs = XDocument.Parse(e.Element.OuterXml).Descendants("FotoItem");
                foreach (var itemdef in itemdefs)
                {
                    try
                    {
                        string currstrFoto = itemdef.ToString();
                        var currFoto = Serialisierer.Serialisierer.Laden<FotoItem>(Encoding.UTF8.GetBytes(currstrFoto));
                        // A null result is skipped rather than added.
                        if (currFoto != null)
                            lstMappen[0].lstFotos.Add(currFoto);
                    }
                    catch (Exception ex)
                    {
                        Log.Standard.Error(ex, "");
                    }
                }
            }
            else
            {
                // der fall tritt ein, wenn es einen neuen Fall, welchen der Deserialiser nicht kennt
                if (Debugger.IsAttached)
                    Debugger.Break();
            }
        }
    }
}
