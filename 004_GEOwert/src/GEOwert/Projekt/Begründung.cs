/*
 * A printable heading-and-text pair whose setters record changes through BindableBase's
 * SetDirtyProperty. Both getters replace a null field with an empty string and return it trimmed,
 * so copies via the copy constructor or Set receive trimmed values. The iDruckObjekt members
 * answer print variable lookups by lower-cased name and supply no tables.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using IXRITRA.Druck;
using GEOwert.Mvvm;

namespace GEOwert.Projekt;

public class Begründung : BindableBase, iDruckObjekt
{
    #region Members

    private string _Überschrift = string.Empty;
    private string _Text = string.Empty;

    /// <summary>
    /// Not written to XML, and neither the copy constructor nor Set copies it.
    /// </summary>
    [XmlIgnore]
    public string Zusatz { get; set; } = string.Empty;

    #endregion

    #region Konstruktoren

    public Begründung()
    {
    }

    public Begründung(Begründung begründung)
    {
        Überschrift = begründung.Überschrift;
        Text = begründung.Text;
    }

    #endregion

    #region Properties

    public string Überschrift
    {
        get
        {
            if (_Überschrift == null)
            {
                _Überschrift = string.Empty;
            }

            return _Überschrift.Trim();
        }
        set => SetDirtyProperty(ref _Überschrift, value, "Überschrift");
    }

    public string Text
    {
        get
        {
            if (_Text == null)
            {
                _Text = string.Empty;
            }

            return _Text.Trim();
        }
        set => SetDirtyProperty(ref _Text, value, "Text");
    }

    /// <summary>
    /// Each "\n" becomes the "#linebreak" marker; a "\r" from "\r\n" stays in place.
    /// </summary>
    public string TextMitLinebreakDekoriert => Text.Replace("\n", "#linebreak");

    #endregion

    #region Methoden

    public string GetTextMitStartenderLeerzeile()
    {
        return "#linebreak" + TextMitLinebreakDekoriert;
    }

    /// <summary>
    /// The getter already trims, so whitespace-only text counts as absent.
    /// </summary>
    public bool BegründungVorhanden()
    {
        return !string.IsNullOrWhiteSpace(Text);
    }

    public bool ÜberschriftVorhanden()
    {
        return !string.IsNullOrWhiteSpace(Überschrift);
    }

    public void Set(Begründung begründung)
    {
        Text = begründung.Text;
        Überschrift = begründung.Überschrift;
    }

    public string GetVariablenErgebnis(string Variable)
    {
        // Unknown names give an empty string; a null name throws NullReferenceException from
        // ToLower.
        switch (Variable.ToLower())
        {
            case "text":
                return Text;
            case "überschrift":
                return Überschrift;
            case "zusatz":
                return Zusatz;
        }

        return string.Empty;
    }

    public IEnumerable<iDruckObjekt> TabelleAbfragen(string TabellenName)
    {
        // Yields null rather than an empty sequence, so callers have to handle null.
        return null;
    }

    #endregion
}
