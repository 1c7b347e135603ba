/*
 * Internal SQLite database type that only passes its connection string on to GsSQLiteDatabase and
 * adds no members of its own.
 */
using IXRITRA.Funktionen.Datenbank;
using IXRITRA.Funktionen.Datenbank.SQLite;
using System.Security.Cryptography;
using JallaTia.Data.Datenhaltung.DORRENIX_Termin;

namespace JallaTia.Data.Datenhaltung.SQLiteDatenbank
{
    class DORRENIX_Datenbank : GsSQLiteDatabase
    {
        public DORRENIX_Datenbank(string connectionString) : base(connectionString)
        {
        }
    }
}
