/*
 * Exercises SqlDatabase and the business objects against an encrypted database.sdf in the store,
 * with SqlDatabase.Instance as the shared static context. The constructor rebuilds that context on
 * a fresh file before every test. Reopen disposes and recreates it, so assertions read what was
 * persisted rather than objects still tracked in memory. The tests cover schema version and
 * upgrade, the password, the Disposed flag, and round trips of users, accounts, turnovers,
 * messages, settings and other stores. They also cover deletion of turnovers and accounts together
 * with their photo files, the bank code list, encrypted image files and UmsatzWrapper
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Media.Imaging;
using Data;
using Data.BusinessObjects;
using Microsoft.Data.Sqlite;
using Microsoft.Phone.Data.Linq;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Calls SqlDatabase and the business objects as the app does, on database.sdf in the
    /// isolated store.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// Password for the database file, used by the constructor and by Reopen unless a test
        /// passes another.
        /// </summary>
        private const string Password = "Geheim#1";

        /// <summary>
        /// Runs before every test. Instance is null before the first initialization, so the reset
        /// of earlier data is guarded. Disposed is static and one test sets it to true, so it is
        /// cleared here after InitializeDatabase.
        /// </summary>
        public DataTests()
        {
            if (SqlDatabase.Instance != null)
                SqlDatabase.ResetApplicationData();
            Store.Clear();
            SqlDatabase.InitializeDatabase(Password);
            SqlDatabase.Disposed = false;
        }

        /// <summary>
        /// As at the app's next start: a new Instance on the existing file, tracking nothing yet.
        /// </summary>
        private static void Reopen(string password = Password)
        {
            // The old context is disposed before a new one opens the same file.
            SqlDatabase.Instance.Dispose();
            SqlDatabase.InitializeDatabase(password);
        }

        /// <summary>
        /// Saves a turnover of amount 10 for the account and returns the saved object, so tests can
        /// check that lookups give back this same instance.
        /// </summary>
        private static Umsatz NeuerUmsatz(Konto k, DateTime buchung, string zweck, bool vorgemerkt = false)
        {
            Umsatz u = new Umsatz { IDKonto = k.ID, BuchungsDatum = buchung, Verwendungszweck = zweck, Vorgemerkt = vorgemerkt, Betrag = 10 };
            SqlDatabase.Save(u);
            return u;
        }

        /// <summary>
        /// Fills the text, date and amount fields with fixed values so the UmsatzWrapper round trip
        /// can compare them. Only Verwendungszweck and NeuerUmsatz vary between calls.
        /// </summary>
        private static Umsatz SerializableUmsatz(string zweck, bool neu)
        {
            return new Umsatz
            {
                BankReferenz = "B", Blz = "10050000", BuchungsDatum = new DateTime(2024, 1, 2), BuchungsSchluessel = "051",
                BuchungsText = "Lastschrift", Kontonummer = "123", KundenReferenz = "K", Name = "Stadtwerke", Primanota = "P",
                Verwendungszweck = zweck, WaehrungOriginalbetrag = "EUR", WertstellungsDatum = new DateTime(2024, 1, 3),
                Betrag = -45.99, TurnoverType = UmsatzTyp.Kreditkartenkonto, NeuerUmsatz = neu, SollKennung = true
            };
        }

        /// <summary>
        /// Copies the CSV files from the output's Resources folder into the store under Resources/,
        /// so the bank code tests find them there.
        /// </summary>
        private static void PutBlzFilesIntoStore()
        {
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "*.csv"))
                Store.Write("Resources/" + Path.GetFileName(file), File.ReadAllBytes(file));
        }

        /// <summary>
        /// Reads the non-public RootDirectory property of IsolatedStorageFile by reflection to get
        /// the real directory, so a raw SqliteConnection can open database.sdf directly.
        /// </summary>
        private static string DatabasePath()
        {
            using (IsolatedStorageFile store = Store.Open())
                return Path.Combine((string)typeof(IsolatedStorageFile).GetProperty("RootDirectory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(store), "database.sdf");
        }

        [Fact]
        public void Database_IsCreatedEncryptedAtVersion4_ContextsAreSeparate_ResetDeletesIt()
        {
            // A plain SQLite file starts with the ASCII text SQLite format 3; this file must not,
            // since it is encrypted with the password.
            Assert.NotEqual("SQLite format 3", Encoding.ASCII.GetString(Store.Read("database.sdf"), 0, 15));
            Assert.Equal(4, SqlDatabase.Instance.CreateDatabaseSchemaUpdater().DatabaseSchemaVersion);

            Konto konto = new Konto { KontoNr = "1" };
            konto.Insert();
            // CreateContext opens a second context on the same file: it sees the inserted row but
            // materialises its own object.
            using (SqlDatabase other = SqlDatabase.CreateContext())
            {
                Assert.NotSame(SqlDatabase.Instance, other);
                Konto read = other.Konten.Single();
                Assert.NotSame(konto, read);
                Assert.Equal("1", read.KontoNr);
            }
            Assert.Single(SqlDatabase.GetAllAccounts());

            // Reset deletes the file, and afterwards the account list is empty.
            SqlDatabase.ResetApplicationData();
            Assert.False(Store.Exists("database.sdf"));
            Assert.Empty(SqlDatabase.GetAllAccounts());
        }

        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        public void Database_AnOlderFileIsUpgradedToVersion4(int version)
        {
            SqlDatabase.Instance.Dispose();
            // Pooling is off, so disposing this connection really closes the file before Reopen
            // opens it again.
            using (SqliteConnection raw = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DatabasePath(), Password = Password, Pooling = false }.ToString()))
            {
                raw.Open();
                // Removes the tables and columns that the upgrade to version 4 is expected to
                // recreate, then writes the older version into user_version.
                List<string> sql = new List<string> { "DROP TABLE DepotBestandPosten", "DROP TABLE DepotBestandUnterposten",
                    "ALTER TABLE Settings DROP COLUMN ImageKey", "ALTER TABLE Settings DROP COLUMN ImageCounter",
                    "ALTER TABLE Umsatz DROP COLUMN VerwendungszweckVoll", "PRAGMA user_version = " + version };
                // For i from 1 to 6, both turnover tables lose Image{i}File and
                // Image{i}ThumbnailFile, which makes 24 drops in all.
                for (int i = 1; i <= 6; i++)
                {
                    foreach (string table in new[] { "Umsatz", "KreditkarteUmsatz" })
                    {
                        sql.Add("ALTER TABLE " + table + " DROP COLUMN Image" + i + "File");
                        sql.Add("ALTER TABLE " + table + " DROP COLUMN Image" + i + "ThumbnailFile");
                    }
                }
                foreach (string s in sql)
                {
                    using (SqliteCommand command = raw.CreateCommand())
                    {
                        command.CommandText = s;
                        command.ExecuteNonQuery();
                    }
                }
            }

            // InitializeDatabase runs on the downgraded file and must bring it back to version 4.
            Reopen();

            Assert.Equal(4, SqlDatabase.Instance.CreateDatabaseSchemaUpdater().DatabaseSchemaVersion);
            // Each object written here uses one of the recreated tables or columns, and the reads
            // after the second Reopen show they exist again.
            Konto k = new Konto { KontoNr = "1", DepotpostenErneuert = true };
            k.DepotPosten = new List<DepotBestandPosten> { new DepotBestandPosten { Unterposten = new List<DepotBestandUnterposten> { new DepotBestandUnterposten() } } };
            k.NeueUmsaetze = new List<Umsatz> { new Umsatz { Image6ThumbnailFile = "images/img1.jpg" } };
            k.NeueKreditkarteUmsaetze = new List<KreditkarteUmsatz> { new KreditkarteUmsatz { Image6ThumbnailFile = "images/img2.jpg" } };
            SqlDatabase.Save(k);
            SqlDatabase.Save(new Settings { ImageKey = "key", ImageCounter = 3 });
            Reopen();
            Assert.Equal("images/img1.jpg", SqlDatabase.Instance.Umsaetze.Single().Image6ThumbnailFile);
            Assert.Equal("images/img2.jpg", SqlDatabase.Instance.KreditkarteUmsaetze.Single().Image6ThumbnailFile);
            Assert.Single(SqlDatabase.GetDepotunterpostenForPosten(SqlDatabase.GetDepotpostenForAccount(k).Single()));
            Assert.Equal(3, SqlDatabase.Instance.Settings.Single().ImageCounter);
        }

        [Fact]
        public void Database_AWrongPasswordIsRefused()
        {
            SqlDatabase.Save(new Vorlage { Empfaenger = "Max" });

            // The bad password is expected to fail on the first query, not in InitializeDatabase.
            Reopen("falsch");
            Assert.ThrowsAny<SqliteException>(() => SqlDatabase.Instance.Vorlagen.ToList());

            // Reopening with the right password still reads the earlier data.
            Reopen();
            Assert.Equal("Max", SqlDatabase.Instance.Vorlagen.Single().Empfaenger);
        }

        [Fact]
        public void Database_WhileDisposed_ReadsGiveEmptyResults()
        {
            Konto k = new Konto { KontoNr = "1", KontoSaldo = new Saldo { Wert = 1 } };
            SqlDatabase.Save(k);
            Benutzer b = new Benutzer { BenutzerKennung = "max" };
            b.KontoUpdDictionary[k.ID] = new List<UpdRequestTyp> { UpdRequestTyp.SAL };
            SqlDatabase.Save(b);
            SqlDatabase.Save(new Nachricht { Betreff = "Hallo" });
            SqlDatabase.Save(new Banner { IdBanner = 1 });
            SqlDatabase.Save(new Branding { EmailLink = "info@bank.de" });
            // Reopen first, so the reads below load rows from the file instead of returning
            // objects already in memory.
            Reopen();
            SqlDatabase.Disposed = true;

            // While Disposed is set, list reads are empty and Banner and Branding come back as
            // defaults. Loaded users and accounts lack their dictionaries, accounts and balances,
            // though the rows themselves can still be queried.
            Assert.Empty(SqlDatabase.GetAllNachrichten());
            Assert.Empty(SqlDatabase.GetSpecifiedNachrichten(NachrichtTyp.Nachricht));
            Assert.Empty(SqlDatabase.GetAllAccounts(true));
            Assert.Equal(0, Banner.GetBanner().IdBanner);
            Assert.False(Branding.GetBranding().HasContactData);
            Benutzer read = SqlDatabase.Instance.Benutzer.Single();
            Assert.Empty(read.KontoUpdDictionary);
            Assert.Null(read.GetKonten());
            Assert.Null(SqlDatabase.Instance.Konten.Single().KontoSaldo);
        }

        [Fact]
        public void Users_SaveStoresTheUserWithAllItsParts_AndTheyReadBack()
        {
            Konto konto = new Konto { KontoNr = "1234", Blz = "10050000" };
            konto.Insert();
            Benutzer b = new Benutzer { BenutzerKennung = "max", Bank = new Bank { Blz = "10050000", BankName = "Berliner Sparkasse" } };
            b.KontoUpdDictionary[konto.ID] = new List<UpdRequestTyp> { UpdRequestTyp.SAL, UpdRequestTyp.KAZ };
            // TempKontoUpdDictionary keys are plain strings; this one joins 1234, 10050000 and 1.
            b.TempKontoUpdDictionary["1234100500001"] = new List<UpdRequestTyp> { UpdRequestTyp.UEB };
            b.TanVerfahrenListe = new List<TanVerfahren> { new TanVerfahren { Code = "942", TanVerfahrenName = "mobileTAN" } };
            b.TanMediumListe = new List<TanMedium> { new TanMedium { Name = "Handy", Phone = "0170 1234" } };
            b.AktTanVerfahren = b.TanVerfahrenListe[0];
            b.AktTanMedium = b.TanMediumListe[0];
            b.BdpDictionary["HIBPA"] = "HIBPA:5:3+1";
            b.Zsv.Add("900");
            b.Zsv.Add("942");
            SqlDatabase.Save(b);

            Reopen();

            // Find matches on user id and bank code. After Reopen it returns a new object with
            // every nested part restored, and a different bank code gives null.
            Benutzer read = Benutzer.Find("max", "10050000");
            Assert.NotSame(b, read);
            Assert.Equal("Berliner Sparkasse", read.Bank.BankName);
            Assert.Equal(new[] { UpdRequestTyp.SAL, UpdRequestTyp.KAZ }, read.KontoUpdDictionary[konto.ID]);
            Assert.Equal(new[] { UpdRequestTyp.UEB }, read.TempKontoUpdDictionary["1234100500001"]);
            Assert.Equal("HIBPA:5:3+1", read.BdpDictionary["HIBPA"]);
            Assert.Equal(new[] { "900", "942" }, read.Zsv);
            Assert.Equal("mobileTAN", read.AktTanVerfahren.TanVerfahrenName);
            Assert.Equal("0170 1234", read.AktTanMedium.Phone);
            Assert.Equal("1234", read.GetKonten().Single().KontoNr);
            Assert.Null(Benutzer.Find("max", "20050550"));
        }

        [Fact]
        public void Accounts_SaveStoresTurnoversDepotAndBalances()
        {
            Konto k = new Konto { KontoNr = "1" };
            k.NeueUmsaetze = new List<Umsatz> { new Umsatz { Verwendungszweck = "Gehalt" } };
            k.NeueKreditkarteUmsaetze = new List<KreditkarteUmsatz> { new KreditkarteUmsatz { TransaktionsBeschreibung = "Hotel" } };
            k.DepotPosten = new List<DepotBestandPosten> { new DepotBestandPosten { Bezeichnung = "Fonds", Unterposten = new List<DepotBestandUnterposten> { new DepotBestandUnterposten { Verwahrart = 'S' } } } };
            k.DepotpostenErneuert = true;
            k.KontoSaldo = new Saldo { Wert = 10.5, SaldoTyp = SaldoTyp.Kontosaldo };
            k.VormerkSaldo = new Saldo { Wert = -3, SaldoTyp = SaldoTyp.Vorgemerkt };
            SqlDatabase.Save(k);
            // Save consumes the new turnovers and clears NeueUmsaetze.
            Assert.Null(k.NeueUmsaetze);

            Reopen();

            Konto read = Konto.Find(k.ID);
            Assert.Equal(10.5, read.KontoSaldo.Wert);
            Assert.Equal(SaldoTyp.Vorgemerkt, read.VormerkSaldo.SaldoTyp);
            Assert.Equal("Gehalt", SqlDatabase.GetTurnoversForAccount(read).Single().Verwendungszweck);
            Assert.Equal("Hotel", SqlDatabase.GetCreditcardTurnoversForAccount(read).Single().TransaktionsBeschreibung);
            DepotBestandPosten posten = SqlDatabase.GetDepotpostenForAccount(read).Single();
            Assert.Equal('S', SqlDatabase.GetDepotunterpostenForPosten(posten).Single().Verwahrart);
            // Both Find overloads look up by position id and return the instance the context
            // already tracks.
            Assert.Same(posten, DepotBestandPosten.Find(new MiniDepotBestandPosten { Id = posten.Id }));
            Assert.Same(posten, DepotBestandPosten.Find(new SearchItem { ID = posten.Id }));

            // With DepotpostenErneuert set, Save replaces the positions: the old position and its
            // subposition are gone afterwards.
            read.DepotPosten = new List<DepotBestandPosten> { new DepotBestandPosten { Bezeichnung = "Aktie" } };
            read.DepotpostenErneuert = true;
            SqlDatabase.Save(read);
            Assert.Equal("Aktie", SqlDatabase.GetDepotpostenForAccount(read).Single().Bezeichnung);
            Assert.Empty(SqlDatabase.GetDepotunterpostenForPosten(posten));

            // Insert also stores both balances, which gives two Salden rows for the new account.
            Konto inserted = new Konto { KontoNr = "2", KontoSaldo = new Saldo { Wert = 1 }, VormerkSaldo = new Saldo { Wert = 2 } };
            inserted.Insert();
            Assert.Equal(2, SqlDatabase.Instance.Salden.Count(s => s.IDKonto == inserted.ID));
        }

        [Fact]
        public void Accounts_CacheIsSortedAndReloaded_LookupsAndPermissionsWork()
        {
            // SortingOrder decides the cache order: a, with 3, comes before b, with 5, although b
            // was inserted first.
            Konto b = new Konto { KontoNr = "2", Blz = "B", SortingOrder = 5, KontoArt = KontoTyp.Giro };
            b.Insert();
            Konto a = new Konto { KontoNr = "1", Blz = "A", SortingOrder = 3, Unterkontomerkmal = "01" };
            a.Insert();
            Assert.Equal(new[] { "1", "2" }, SqlDatabase.GetAllAccounts().Select(k => k.KontoNr));
            // Inserting does not refresh the cache. GetAllAccounts still gives two accounts until
            // it is called with true, which reloads and puts account 3, with order 1, first.
            new Konto { KontoNr = "3", SortingOrder = 1 }.Insert();
            Assert.Equal(2, SqlDatabase.GetAllAccounts().Count);
            Assert.Equal("3", SqlDatabase.GetAllAccounts(true)[0].KontoNr);
            new Konto { KontoNr = "4", SortingOrder = 9 }.Insert();
            // The refresh is awaited with SpinUntil for up to five seconds, since it may finish
            // after the call returns.
            SqlDatabase.RefreshAccountCache();
            Assert.True(SpinWait.SpinUntil(() => SqlDatabase.GetAllAccounts().Count == 4, 5000));

            // Find by bank code, account number and sub-account mark needs all three to match, so
            // an empty mark misses a.
            Assert.Same(a, Konto.Find("A", "1", "01"));
            Assert.Null(Konto.Find("A", "1", ""));
            Assert.Same(b, Konto.Find(b.ID));
            // GetSortOrderBase gives 9, the highest SortingOrder among the four accounts.
            Assert.Equal(9, Konto.GetSortOrderBase());
            Assert.True(a.Match(new Konto { KontoNr = "1", Blz = "A", Unterkontomerkmal = "01" }));
            Assert.False(a.Match(b));

            Benutzer user = new Benutzer { BenutzerKennung = "max" };
            user.KontoUpdDictionary[a.ID] = new List<UpdRequestTyp> { UpdRequestTyp.SAL };
            // The setup key for b joins its number 2, its bank code B and the numeric Giro type.
            user.TempKontoUpdDictionary["2B" + (int)KontoTyp.Giro] = new List<UpdRequestTyp> { UpdRequestTyp.KAZ };
            SqlDatabase.Save(user);
            a.ActiveUserID = user.ID;
            // With ActiveUserID set, a allows only what the user's KontoUpdDictionary lists for
            // it; b has no active user and allows nothing.
            Assert.True(a.IsRequestAllowed(UpdRequestTyp.SAL));
            Assert.False(a.IsRequestAllowed(UpdRequestTyp.KAZ));
            Assert.False(b.IsRequestAllowed(UpdRequestTyp.SAL));
            // During setup the check goes through TempKontoUpdDictionary by key, so b is allowed
            // KAZ, and a, which has no key there, is not.
            Assert.True(b.IsRequestAllowedWhileAccountSetup(UpdRequestTyp.KAZ, user));
            Assert.False(a.IsRequestAllowedWhileAccountSetup(UpdRequestTyp.KAZ, user));
        }

        [Fact]
        public void Turnovers_AreFound_AndDeletedByDateKeepingPhotosForNewOnes()
        {
            Konto k = new Konto { KontoNr = "1" };
            k.Insert();
            Umsatz alt = NeuerUmsatz(k, new DateTime(2024, 1, 10), "Alt");
            Umsatz neu = NeuerUmsatz(k, new DateTime(2024, 1, 20), "Neu");
            // A pending turnover dated before the cut-off, showing that pending turnovers are
            // deleted whatever their date.
            NeuerUmsatz(k, new DateTime(2024, 1, 5), "Vorgemerkt", true);
            Assert.Same(alt, Umsatz.Find(new MiniUmsatz { Id = alt.ID }));
            Assert.Same(neu, Umsatz.Find(new SearchItem { ID = neu.ID }));

            // Neu gets a photo so it can be seen carried over into CompareUmsaetze.
            neu.Image1File = "images/img0.jpg";
            k.Umsaetze = SqlDatabase.GetTurnoversForAccount(k);
            k.CompareUmsaetze = new List<CompareUmsatz>();
            // Cut-off 2024-01-15: Neu (Jan 20) and the pending one (Jan 5) are deleted and Alt
            // (Jan 10) stays. The test then submits the context's changes itself.
            k.LoescheUmsaetzeFuerDatumUndVorgemerkte(new DateTime(2024, 1, 15));
            SqlDatabase.Instance.SubmitChanges();

            Assert.Equal(new[] { "Alt" }, SqlDatabase.GetTurnoversForAccount(k).Select(u => u.Verwendungszweck));
            Assert.Equal(new[] { "Alt" }, k.Umsaetze.Select(u => u.Verwendungszweck));
            // The deleted Neu survives as the single CompareUmsatz, with its photo path.
            Assert.Equal("images/img0.jpg", k.CompareUmsaetze.Single().Image1File);
            // An incoming turnover equal to Neu in date, text and amount is not new; one dated a
            // day later is.
            Assert.False(k.IstNeuerUmsatz(new Umsatz { BuchungsDatum = new DateTime(2024, 1, 20), Verwendungszweck = "Neu", Betrag = 10 }));
            Assert.True(k.IstNeuerUmsatz(new Umsatz { BuchungsDatum = new DateTime(2024, 1, 21), Verwendungszweck = "Neu", Betrag = 10 }));
        }

        [Fact]
        public void Turnovers_DeletedUpToASelectedOne_TakeTheirPhotosAlong()
        {
            Konto k = new Konto { KontoNr = "1" };
            k.Insert();
            Umsatz aeltester = NeuerUmsatz(k, new DateTime(2024, 1, 1), "A");
            Umsatz gewaehlt = NeuerUmsatz(k, new DateTime(2024, 1, 2), "B");
            NeuerUmsatz(k, new DateTime(2024, 1, 3), "C");
            Store.Write("images/img0.jpg", "foto");
            aeltester.Image1File = "images/img0.jpg";
            SqlDatabase.Save(aeltester);

            k.Umsaetze = SqlDatabase.GetTurnoversForAccount(k);
            // Deletes the chosen turnover and every older one, A and B, leaving C, and removes A's
            // photo file from the store. No SubmitChanges call is needed here.
            k.LoescheUmsaetzeBisDatum(gewaehlt);

            Assert.Equal(new[] { "C" }, SqlDatabase.GetTurnoversForAccount(k).Select(u => u.Verwendungszweck));
            Assert.Equal(new[] { "C" }, k.Umsaetze.Select(u => u.Verwendungszweck));
            Assert.False(Store.Exists("images/img0.jpg"));
        }

        [Fact]
        public void CreditcardTurnovers_AreSaved_AndDeletedByDate()
        {
            Konto k = new Konto { KontoNr = "1" };
            k.Insert();
            SqlDatabase.Save(new KreditkarteUmsatz { IDKonto = k.ID, BuchungsDatum = new DateTime(2024, 1, 1), TransaktionsBeschreibung = "A" });
            // UmsaetzeSpeichern saves the list under this account, as the count of four shows.
            k.UmsaetzeSpeichern(new List<KreditkarteUmsatz>
            {
                new KreditkarteUmsatz { BuchungsDatum = new DateTime(2024, 1, 2), TransaktionsBeschreibung = "B" },
                new KreditkarteUmsatz { BuchungsDatum = new DateTime(2024, 1, 3), TransaktionsBeschreibung = "C", NeuerUmsatz = true },
                new KreditkarteUmsatz { BuchungsDatum = new DateTime(2024, 1, 4), TransaktionsBeschreibung = "D", Image2File = "images/img4.jpg" },
            });
            Assert.Equal(4, SqlDatabase.GetCreditcardTurnoversForAccount(k).Count);

            k.KreditkarteUmsaetze = SqlDatabase.GetCreditcardTurnoversForAccount(k);
            k.CompareUmsaetze = new List<CompareUmsatz>();
            // Cut-off 2024-01-03 removes C and D, keeps A and B, and keeps D's photo path in
            // CompareUmsaetze.
            k.LoescheKreditkarteUmsaetzeFuerDatum(new DateTime(2024, 1, 3));
            SqlDatabase.Instance.SubmitChanges();
            Assert.Equal(new[] { "A", "B" }, SqlDatabase.GetCreditcardTurnoversForAccount(k).Select(u => u.TransaktionsBeschreibung));
            Assert.Equal("images/img4.jpg", k.CompareUmsaetze.Single().Image2File);
            // C, flagged NeuerUmsatz when saved, is expected to count as new, and
            // skipAnzahlNeueUmsätze is expected to be set.
            Assert.True(k.IstNeuerUmsatz(new KreditkarteUmsatz { BuchungsDatum = new DateTime(2024, 1, 3), TransaktionsBeschreibung = "C" }));
            Assert.True(k.skipAnzahlNeueUmsätze);

            // Deleting up to B also removes A, leaving no credit card turnovers.
            k.LoescheUmsaetzeBisDatum(k.KreditkarteUmsaetze.Single(u => u.TransaktionsBeschreibung == "B"));
            Assert.Empty(SqlDatabase.GetCreditcardTurnoversForAccount(k));
        }

        [Fact]
        public void PerformDatabaseUpdate_ResortsTurnoversByValueOrBookingDate()
        {
            Konto k = new Konto { KontoNr = "1" };
            k.Insert();
            SqlDatabase.Save(new Umsatz { IDKonto = k.ID, BuchungsDatum = new DateTime(2024, 3, 1), Verwendungszweck = "März" });
            SqlDatabase.Save(new Umsatz { IDKonto = k.ID, BuchungsDatum = new DateTime(2024, 5, 1), WertstellungsDatum = new DateTime(2024, 1, 1), Verwendungszweck = "Januar" });
            SqlDatabase.Save(new Umsatz { IDKonto = k.ID, BuchungsDatum = new DateTime(2024, 2, 1), Verwendungszweck = "Februar" });

            Assert.Equal(0, SqlDatabase.PerformDatabaseUpdate(2));
            Assert.Equal(2, SqlDatabase.PerformDatabaseUpdate(1));

            // Ordering by ID shows the rows were rewritten in date order. The date is
            // WertstellungsDatum where set, so Januar (value date Jan 1, booked May 1) comes
            // first, and BuchungsDatum otherwise.
            Assert.Equal(new[] { "Januar", "Februar", "März" }, SqlDatabase.GetTurnoversForAccount(k).OrderBy(u => u.ID).Select(u => u.Verwendungszweck));
        }

        [Fact]
        public void DeleteAccountFromDatabase_RemovesTurnoversPhotosAccount_AndAUserWithoutAccounts()
        {
            Konto k1 = new Konto { KontoNr = "1" };
            k1.Insert();
            Konto k2 = new Konto { KontoNr = "2" };
            k2.Insert();
            Benutzer user = new Benutzer { BenutzerKennung = "max" };
            user.KontoUpdDictionary[k1.ID] = new List<UpdRequestTyp>();
            user.KontoUpdDictionary[k2.ID] = new List<UpdRequestTyp>();
            SqlDatabase.Save(user);
            Store.Write("images/img0.jpg", "foto");
            Store.Write("images/img1.jpg", "foto");
            SqlDatabase.Save(new Umsatz { IDKonto = k1.ID, Image1File = "images/img0.jpg" });
            SqlDatabase.Save(new KreditkarteUmsatz { IDKonto = k1.ID, Image1ThumbnailFile = "images/img1.jpg" });
            // Loads the account cache first, so the deletion can be seen to update it.
            SqlDatabase.GetAllAccounts(true);

            // Removes k1's turnovers of both kinds with their photo files, and the account itself.
            // The user survives because k2 remains.
            SqlDatabase.DeleteAccountFromDatabase(k1);

            Assert.Empty(SqlDatabase.Instance.Umsaetze);
            Assert.Empty(SqlDatabase.Instance.KreditkarteUmsaetze);
            Assert.False(Store.Exists("images/img0.jpg"));
            Assert.False(Store.Exists("images/img1.jpg"));
            Assert.Null(Konto.Find(k1.ID));
            Assert.Equal(new[] { k2.ID }, SqlDatabase.GetAllAccounts().Select(k => k.ID));
            Assert.Single(SqlDatabase.Instance.Benutzer);
            Reopen();
            // The user's KontoUpdDictionary loses k1's key, and the change is persisted, as shown
            // after Reopen.
            Assert.Equal(new[] { k2.ID }, SqlDatabase.Instance.Benutzer.Single().KontoUpdDictionary.Keys);

            // Removing the last account also removes the user.
            SqlDatabase.DeleteAccountFromDatabase(k2);
            Assert.Empty(SqlDatabase.Instance.Konten);
            Assert.Empty(SqlDatabase.Instance.Benutzer);
        }

        [Fact]
        public void Messages_AreSavedAndSelectedByType_WithTextAndBankName()
        {
            string text = "<b>Willkommen</b>\r\nbei Ihrer Bank. Ihre neue Karte ist unterwegs zu Ihnen.";
            // This constructor takes a subject and a text containing markup and a CRLF.
            Nachricht received = new Nachricht("Hallo", text) { Blz = "10050000" };
            Nachricht sent = new Nachricht { NachrichtTyp = NachrichtTyp.Gesendet, Betreff = "Frage" };
            SqlDatabase.Save(received);
            SqlDatabase.Save(sent);
            Reopen();

            Assert.Equal(2, SqlDatabase.GetAllNachrichten().Count);
            Nachricht read = SqlDatabase.GetSpecifiedNachrichten(NachrichtTyp.Nachricht).Single();
            Assert.Equal("Frage", SqlDatabase.GetSpecifiedNachrichten(NachrichtTyp.Gesendet).Single().Betreff);
            Assert.Equal(text, read.Mitteilungstext);
            // The list text drops the tags, turns the line break into a space and keeps the first
            // 50 characters.
            Assert.Equal("Willkommen bei Ihrer Bank. Ihre neue Karte ist unterwegs".Substring(0, 50), read.MitteilungstextDisplayInList);
            PutBlzFilesIntoStore();
            // BankName resolves only once the bank code list has been loaded.
            SqlDatabase.InitializeBlzListe(false, true);
            Assert.Equal("Landesbank Berlin - Berliner Sparkasse", read.BankName);
        }

        [Fact]
        public void BankCodes_AreReadFromTheChosenFileOnce_UntilForcedToReload()
        {
            PutBlzFilesIntoStore();

            // Loads the list with false as first argument, forced.
            SqlDatabase.InitializeBlzListe(false, true);
            BlzBank first = SqlDatabase.BlzListe[0];
            Assert.Equal(new object[] { "Deutsche Bundesbank Filiale Berlin", "10000000", "MARKDEF1100", false }, new object[] { first.BankName, first.BLZ, first.BIC, first.UseInKea });
            int count = SqlDatabase.BlzListe.Count;
            // Without the force flag the existing list is kept, even though the first argument
            // differs.
            SqlDatabase.InitializeBlzListe(true);
            Assert.Equal(count, SqlDatabase.BlzListe.Count);

            // Forced with true, another list is read, and every entry in it has UseInKea set.
            SqlDatabase.InitializeBlzListe(true, true);
            Assert.NotEqual(count, SqlDatabase.BlzListe.Count);
            Assert.All(SqlDatabase.BlzListe, b => Assert.True(b.UseInKea));
        }

        [Fact]
        public void Images_AreStoredEncryptedUnderTheCounter_LoadedAndDeleted()
        {
            // 100 bytes, 0 to 99, as picture content. The bitmap only keeps bytes and SaveJpeg
            // writes them back unchanged, so they return intact through LoadImage and
            // ConvertToBytes.
            byte[] jpeg = Enumerable.Range(0, 100).Select(i => (byte)i).ToArray();
            SqlDatabase.Save(new Settings { ImageKey = "bildschluessel" });
            BitmapImage image = new BitmapImage();
            image.SetSource(new MemoryStream(jpeg));

            // Each SaveImage names the file after the counter and increments it, giving img0 and
            // then img1; the counter persists as 2.
            string name = SqlDatabase.SaveImage(image);
            string thumbnail = SqlDatabase.SaveImage(image);

            Assert.Equal("images/img0.jpg", name);
            Assert.Equal("images/img1.jpg", thumbnail);
            // The stored file is 112 bytes, 100 rounded up to the next multiple of 16, and its
            // content differs from the plain bytes.
            Assert.Equal(112, Store.Read(name).Length);
            Assert.NotEqual(jpeg, Store.Read(name).Take(100));
            Assert.Equal(jpeg, SqlDatabase.ConvertToBytes(SqlDatabase.LoadImage(name)));
            // encrypt and decrypt with the same password and salt give back the original bytes.
            Assert.Equal(jpeg, SqlDatabase.decrypt(SqlDatabase.encrypt(jpeg, "pw", "salt"), "pw", "salt"));
            Reopen();
            Assert.Equal(2, SqlDatabase.Instance.Settings.Single().ImageCounter);

            // Deleting photos removes both the image file and the thumbnail file.
            new Umsatz { Image1File = name, Image1ThumbnailFile = thumbnail }.DeletePhotosOnUmsatz();
            Assert.False(Store.Exists(name));
            Assert.False(Store.Exists(thumbnail));
        }

        [Fact]
        public void OtherStores_SaveAndReadBack()
        {
            // Sub-second ticks are added to check that the timestamp survives storage to full tick
            // precision.
            DateTime zeitpunkt = new DateTime(2024, 5, 6, 7, 8, 9).AddTicks(1234567);
            SqlDatabase.Save(new Vorlage { Empfaenger = "Max", Iban = null });
            SqlDatabase.Save(new Settings { ImageKey = "key" });
            SqlDatabase.Save(new Erinnerung { ErinnerungName = "Miete", ErinnerungZeitpunkt = zeitpunkt });
            SqlDatabase.Save(new Saldo { Wert = 99.5, SaldoTyp = SaldoTyp.Depotwert });
            SqlDatabase.Save(new TanMedium { Name = "Handy", Active = true });
            SqlDatabase.Save(new TanVerfahren { Code = "942" });
            // The links are saved with their mailto: and tel: prefixes and surrounding spaces, and
            // come back stripped of them.
            SqlDatabase.Save(new Branding { EmailLink = "mailto:info@bank.de ", TelLink = "tel: 030 123" });
            // An id above int.MaxValue (2147483647) checks that the banner id keeps 64 bits.
            SqlDatabase.Save(new Banner { IdBanner = 5000000000L, Link = "http://bank.de" });
            Sendeprotokoll protokoll = new Sendeprotokoll { Vorgang = "Umsatzabruf" };
            protokoll.AddProtocolChunk("HKIDN");
            protokoll.AddProtocolChunk("HIRMG");
            SqlDatabase.Save(protokoll);
            SqlDatabase.Instance.SubmitChanges();

            Reopen();

            SqlDatabase db = SqlDatabase.Instance;
            Assert.Null(db.Vorlagen.Single().Iban);
            Assert.Equal("key", db.Settings.Single().ImageKey);
            Assert.Equal(zeitpunkt, db.Erinnerungen.Single().ErinnerungZeitpunkt);
            Assert.Equal(SaldoTyp.Depotwert, db.Salden.Single().SaldoTyp);
            Assert.True(db.TanMedium.Single().Active);
            Assert.Equal("942", db.TanVerfahren.Single().Code);
            Branding branding = Branding.GetBranding();
            Assert.Equal("info@bank.de", branding.EmailLink);
            Assert.Equal("030 123", branding.TelLink);
            Assert.True(branding.HasContactData);
            // Without a Logo, GetImage gives null.
            Assert.Null(branding.GetImage());
            sbyte[] logo = new sbyte[] { -1, 0, 1 };
            // Each sbyte is reinterpreted as an unsigned byte: -1 becomes 255, while 0 and 1 stay.
            Assert.Equal(new byte[] { 255, 0, 1 }, SqlDatabase.ConvertToBytes(new Branding { Logo = logo }.GetImage()));
            Assert.Equal(5000000000L, Banner.GetBanner().IdBanner);
            Assert.Equal("HKIDNHIRMG", db.Sendeprotokolle.Single().Protokoll);
        }

        [Fact]
        public void UmsatzWrapper_LoadsBackWhatItSaved()
        {
            UmsatzWrapper wrapper = new UmsatzWrapper();
            Umsatz ohneReferenz = SerializableUmsatz("Erster", false);
            // A null BankReferenz comes back as an empty string.
            ohneReferenz.BankReferenz = null;
            // On load the order is kept, and NeuerUmsatz, the value date and a negative amount all
            // round-trip.
            wrapper.UmsaetzeSpeichern(new List<Umsatz> { ohneReferenz, SerializableUmsatz("Zweiter", true) });

            List<Umsatz> read = wrapper.UmsaetzeLaden();

            Assert.Equal(new[] { "Erster", "Zweiter" }, read.Select(u => u.Verwendungszweck));
            Assert.Equal(new[] { "", "B" }, read.Select(u => u.BankReferenz));
            Assert.Equal(new[] { false, true }, read.Select(u => u.NeuerUmsatz));
            Assert.Equal(new DateTime(2024, 1, 3), read[1].WertstellungsDatum);
            Assert.Equal(-45.99, read[1].Betrag);
        }
    }
}
