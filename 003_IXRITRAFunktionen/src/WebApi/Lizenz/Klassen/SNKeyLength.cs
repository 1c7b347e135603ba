/*
 * Allowed serial key lengths from 16 to 32 in steps of four, each value equal to its length.
 */
using System.Runtime.Versioning;

namespace IXRITRA.Funktionen.WebApi.Lizenz.Klassen;

public enum SNKeyLength
{
    SN16 = 16,
    SN20 = 20,
    SN24 = 24,
    SN28 = 28,
    SN32 = 32
}
