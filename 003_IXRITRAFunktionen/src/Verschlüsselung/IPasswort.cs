/*
 * Produces a password string of the requested length.
 */
namespace IXRITRA.Funktionen.Verschlüsselung;

public interface IPasswort
{
    string getPasswort(int Länge);
}
