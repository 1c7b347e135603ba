/*
 * Plain data holders: PointD pairs two decimal coordinates, and ExistAntwort carries an exists
 * flag with gemarkung, kennzeichen, numeric parcel parts and a PointD.
 */
namespace IXRITRA.Funktionen.Boris;


public class PointD
{

    public decimal X;
    public decimal Y;

    public PointD(decimal X, decimal Y)
    {
        this.X = X;
        this.Y = Y;
    }
}

public class ExistAntwort
{
    public bool exists { get; set; }
    public string gemarkung { get; set; }
    public string kennzeichen { get; set; }
    public int gemarkungsnummer { get; set; }
    public int flur { get; set; }
    public int nenner { get; set; }
    public int zaehler { get; set; }
    public PointD coordinates { get; set; }
}
