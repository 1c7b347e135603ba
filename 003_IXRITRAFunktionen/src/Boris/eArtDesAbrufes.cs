/*
 * Names three kinds of lookup input: address, coordinates and parcel identifier.
 */
namespace IXRITRA.Funktionen.Boris;

public enum eArtDesAbrufes
{
    Adresse,
    Koordinaten,
    Flurstueckskennzeichen
}
