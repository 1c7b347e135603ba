using System;
using System.Collections.Generic;
using System.Linq;
using Serilog;

namespace GEOwert.BaupreisIndex;

/// <summary>
/// Construction price indexes (quarterly, per kind of building). No series ships with the
/// program, so the list starts empty.
/// </summary>
public class BaupreisIndex
{
    public static BaupreisIndex Instanz { get; set; }

    public ILogger logger = Log.Standard ?? Serilog.Log.Logger;

    public List<BaupreisIndexItem> Items { get; set; } = new List<BaupreisIndexItem>();

    /// <summary>
    /// The 2010 average of this kind on the base of the series, which rebases values to 2010 = 100;
    /// 100 when the series has no 2010 values.
    /// </summary>
    public decimal GetBasisJahr2010KorrekturFaktor(string Gebäudeart)
    {
        var werte = Items.Where(x => x.Jahr == 2010 && x.Gebäudeart == Gebäudeart)
            .SelectMany(x => new[] { x.Quartal1, x.Quartal2, x.Quartal3, x.Quartal4 })
            .Where(x => x > 0).ToList();
        return werte.Any() ? werte.Average() : 100;
    }

    /// <summary>
    /// Index (2010 = 100) of this kind at the date, from the latest year up to the date; -1 when
    /// there is none.
    /// </summary>
    public decimal getIndex(string Gebäudeart, DateTime Datum)
    {
        var item = Items.Where(x => x.Gebäudeart == Gebäudeart && x.Jahr <= Datum.Year).OrderBy(x => x.Jahr).LastOrDefault();
        return item == null ? -1 : item.getWert(Datum);
    }
}
