/*
 * Splits semicolon-separated text rows into lists of field strings, one list per row, in input
 * order. A double quote toggles a quoted mode in which semicolons stay part of the field; the
 * quote characters themselves are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GEOwert
{
    internal class CSVReader
    {
        public static List<List<string>> Laden(List<string> csvRows)
        {
            List<List<string>> result = new List<List<string>>();

            foreach (string row in csvRows)
            {
                List<string> valuesInRow = new List<string>();
                string workingString = "";

                var leseModus = false;

                for (int i = 0; i < row.Length; i++)
                {
                    string aktuellesZeichen = row.ElementAt(i).ToString();

                    if (string.Compare(aktuellesZeichen, "\"") == 0)
                    {
                        leseModus = !leseModus;
                    }

                    // Example: the row a;"b;c" gives the two values a and b;c.
                    if (string.Compare(aktuellesZeichen, ";") == 0 && leseModus == false)
                    {
                        valuesInRow.Add(workingString);
                        workingString = "";
                    }
                    else
                    {
                        if (string.Compare(aktuellesZeichen, "\"") != 0)
                        {
                            workingString += aktuellesZeichen;
                        }
                    }
                }

                // A last field is added only if it is non-empty, so a;b; yields two values and an
                // empty row yields an empty list.
                if (!String.IsNullOrEmpty(workingString))
                {
                    valuesInRow.Add(workingString);
                    workingString = "";
                }

                result.Add(valuesInRow);
            }

            return result;
        }
    }
}
