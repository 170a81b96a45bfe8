/*
 * Runs one round trip through SqlDatabase. It initializes the database with a password, saves a
 * user with a bank, and saves an account with a balance and two turnovers for that user. It
 * records the update requests for the account, reads the user back by code and BLZ, and prints
 * each account with its balance and turnovers. Finally it resets the application data.
 */
using System;
using System.Collections.Generic;
using Data;
using Data.BusinessObjects;

namespace DataExample
{
    /// <summary>
    /// Calls the data library as the app does: it opens the database, saves a user with a bank and
    /// an account with a balance and turnovers, and prints what it reads back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            SqlDatabase.InitializeDatabase("example password");
            SqlDatabase.Disposed = false;

            Benutzer benutzer = new Benutzer { BenutzerKennung = "max.mustermann", Bank = new Bank { Blz = "10050000", BankName = "Berliner Sparkasse" } };
            SqlDatabase.Save(benutzer);

            // benutzer.ID is read only after the first Save of the user, so the account takes
            // whatever ID that save left on the object.
            Konto konto = new Konto { KontoNr = "1234567890", Blz = "10050000", KontoArt = KontoTyp.Giro, KontoName = "Girokonto", ActiveUserID = benutzer.ID };
            konto.KontoSaldo = new Saldo { SaldoTyp = SaldoTyp.Kontosaldo, Datum = DateTime.Today, Wert = 1523.45, Waehrung = "EUR" };
            konto.NeueUmsaetze = new List<Umsatz>
            {
                new Umsatz { Betrag = -45.99, BuchungsDatum = DateTime.Today.AddDays(-2), Name = "Stadtwerke", Verwendungszweck = "Strom Abschlag" },
                new Umsatz { Betrag = 2100.00, BuchungsDatum = DateTime.Today.AddDays(-1), Name = "Arbeitgeber GmbH", Verwendungszweck = "Gehalt" },
            };
            SqlDatabase.Save(konto);
            // Keyed by konto.ID, which is read after the account's Save; the second Save of the
            // user follows this change.
            benutzer.KontoUpdDictionary[konto.ID] = new List<UpdRequestTyp> { UpdRequestTyp.SAL, UpdRequestTyp.KAZ };
            SqlDatabase.Save(benutzer);

            Benutzer gelesen = Benutzer.Find("max.mustermann", "10050000");
            Console.WriteLine("User " + gelesen.BenutzerKennung + " at " + gelesen.Bank.BankName + " (BLZ " + gelesen.Bank.Blz + ")");
            foreach (Konto k in gelesen.GetKonten())
            {
                Console.WriteLine("Account " + k.KontoNr + " " + k.KontoName + ", balance " + k.KontoSaldo.Wert + " " + k.KontoSaldo.Waehrung);
                foreach (Umsatz u in SqlDatabase.GetTurnoversForAccount(k))
                    Console.WriteLine("  " + u.BuchungsDatum.ToShortDateString() + " " + u.Betrag + " " + u.Name + ": " + u.Verwendungszweck);
            }

            // The next run starts with a new database.
            SqlDatabase.ResetApplicationData();
        }
    }
}
