/*
 * Maps a bank account row for LINQ to SQL and keeps the account's working data in memory. Column
 * properties raise change notifications; the linked user and the two balances are looked up lazily
 * through the shared SqlDatabase.Instance, while the transaction, depot and order lists are plain
 * fields set by callers. On refresh, a date-based delete method has to run before IstNeuerUmsatz,
 * because it builds the to-delete collection that IstNeuerUmsatz reads; it also removes those
 * entries, keeps their photo data in CompareUmsaetze and queues database deletes. The delete-up-to
 * methods submit at once, and UmsaetzeSpeichern inserts card entries through a separate context.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections;
using System.Runtime.Serialization;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;

using KellermanSoftware.NinjaDatabasePro;
using Microsoft.Phone.Shell;

namespace Data.BusinessObjects
{
    /// <summary>
    /// KnownType lets the data contract serializer accept a KontoExt instance wherever a Konto is
    /// declared.
    /// </summary>
    [Table]
    [KnownType(typeof(KontoExt))]
    public class Konto : BusinessObject
    {
        /// <summary>
        /// LINQ to SQL uses a version column for optimistic concurrency, so an update fails if the
        /// row changed since it was read.
        /// </summary>
        [Column(IsVersion = true)]
        private Binary version;

        // Entity attributes

        [IgnoreColumn]
        private Int32 _id;

        private Int32 _umsatzWrapperID;

        private String _kontoNr;

        private String _blz;

        private KontoTyp _kontoArt;

        private String _kontoName;

        private String _inhaber;

        /// <summary>
        /// Starts as an empty string rather than null, so an account that never sets it can be
        /// found by calling Find with an empty string.
        /// </summary>
        private String _unterkontomerkmal = String.Empty;

        private String _iban;

        /// <summary>
        /// Both dates start as the day the object was created, not as DateTime.MinValue.
        /// </summary>
        private DateTime _letzteAktualisierung = DateTime.Today;

        private DateTime _letzteAktualisierungAnzeige = DateTime.Today;

        private String _laenderKennzeichen;

        private String _kontowaehrung;

        private Int32 _sortingOrder;

        private Int32 _activeUserID;

        /// <summary>
        /// Cache for ActiveUser; it is filled on first read from ActiveUserID.
        /// </summary>
        [IgnoreColumn]
        private Benutzer _activeUser;

        private bool _rundruf;

        private Int32 _turnoverCount;

        private Int32 _anzahlNeueUmsaetze;

        private Int32 _anzahlUmsaetze;

        private Int32 _iDKontoSaldo;

        /// <summary>
        /// Cached balance objects, loaded on demand from the matching ID fields; the same pattern
        /// is used for the pending balance below.
        /// </summary>
        private Saldo _kontoSaldo;

        private Int32 _iDVormerkSaldo;

        private Saldo _vormerkSaldo;

        [IgnoreColumn]
        private List<Umsatz> _umsaetze = null;

        [IgnoreColumn]
        private List<Umsatz> _neueumsaetze = null;

        [IgnoreColumn]
        private List<KreditkarteUmsatz> _kreditkarteUmsaetze = null;

        [IgnoreColumn]
        private List<KreditkarteUmsatz> _neueKreditkarteUmsaetze = null;

        [IgnoreColumn]
        private List<DepotBestandPosten> _depotposten = null;

        /// <summary>
        /// Only a flag that callers set and read; nothing in this class changes it.
        /// </summary>
        [IgnoreColumn]
        private bool _depotpostenerneuert = false;

        [IgnoreColumn]
        private List<Terminueberweisung> _terminueberweisungen = null;

        [IgnoreColumn]
        private List<Dauerauftrag> _dauerauftraege = null;

        [IgnoreColumn]
        private List<SepaUebertragKonto> _sepaEmpfaengerKonten = null;

        /// <summary>
        /// Receives photo snapshots from the date-based delete methods. It starts null, so a caller
        /// has to assign a list before an entry with attached photos is removed.
        /// </summary>
        [IgnoreColumn]
        private List<CompareUmsatz> _compareUmsaetze = null;

        /// <summary>
        /// Recreated by each delete method and read by IstNeuerUmsatz; it holds the entries removed
        /// in the last delete call.
        /// </summary>
        [IgnoreColumn]
        public ObservableCollection<Umsatz> zuLoeschendeUmsaetze;

        [IgnoreColumn]
        public ObservableCollection<KreditkarteUmsatz> zuLoeschendeKreditkarteUmsaetze;

        /// <summary>
        /// IstNeuerUmsatz only ever sets this to true, when an incoming entry matches a removed
        /// entry that was already flagged as new; it is never reset here.
        /// </summary>
        public bool skipAnzahlNeueUmsätze = false;

        // Primary key 

        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public Int32 ID
        {
            get
            {
                return this._id;
            }
            set
            {
                // The column is database generated with AutoSync on insert, so LINQ to SQL writes
                // the identity value back here after the row is submitted.
                this.RaisePropertyChanging("ID");
                this._id = value;
            }
        }

        // Columns

        [Column]
        public Int32 UmsatzWrapperID
        {
            get
            {
                return this._umsatzWrapperID;
            }
            set
            {
                this.RaisePropertyChanging("UmsatzWrapperID");
                this._umsatzWrapperID = value;
            }
        }

        [Column]
        public String KontoNr
        {
            get
            {
                return this._kontoNr;
            }
            set
            {
                this.RaisePropertyChanging("KontoNr");
                this._kontoNr = value;
                this.RaisePropertyChanged("KontoNr");
            }
        }

        [Column]
        public String Blz
        {
            get
            {
                return this._blz;
            }
            set
            {
                this.RaisePropertyChanging("Blz");
                this._blz = value;
                this.RaisePropertyChanged("Blz");
            }
        }

        [Column]
        public KontoTyp KontoArt
        {
            get
            {
                return this._kontoArt;
            }
            set
            {
                this.RaisePropertyChanging("KontoArt");
                this._kontoArt = value;
            }
        }

        [Column]
        public String KontoName
        {
            get
            {
                return this._kontoName;
            }
            set
            {
                this.RaisePropertyChanging("KontoName");
                this._kontoName = value;
                this.RaisePropertyChanged("KontoName");
            }
        }

        [Column]
        public String Inhaber
        {
            get
            {
                return this._inhaber;
            }
            set
            {
                this.RaisePropertyChanging("Inhaber");
                this._inhaber = value;
                this.RaisePropertyChanged("Inhaber");
            }
        }

        [Column]
        public String Unterkontomerkmal
        {
            get
            {
                return this._unterkontomerkmal;
            }
            set
            {
                this.RaisePropertyChanging("Unterkontomerkmal");
                this._unterkontomerkmal = value;
            }
        }

        [Column]
        public String Iban
        {
            get
            {
                return this._iban;
            }
            set
            {
                this.RaisePropertyChanging("Iban");
                this._iban = value;
                this.RaisePropertyChanged("Iban");
            }
        }

        [Column]
        public DateTime LetzteAktualisierung
        {
            get
            {
                return this._letzteAktualisierung;
            }
            set
            {
                this.RaisePropertyChanging("LetzteAktualisierung");
                this._letzteAktualisierung = value;
                this.RaisePropertyChanged("LetzteAktualisierung");
            }
        }

        [Column]
        public DateTime LetzteAktualisierungAnzeige
        {
            get
            {
                return this._letzteAktualisierungAnzeige;
            }
            set
            {
                this.RaisePropertyChanging("LetzteAktualisierungAnzeige");
                this._letzteAktualisierungAnzeige = value;
                this.RaisePropertyChanged("LetzteAktualisierungAnzeige");
            }
        }

        [Column]
        public String LaenderKennzeichen
        {
            get
            {
                return this._laenderKennzeichen;
            }
            set
            {
                this.RaisePropertyChanging("LaenderKennzeichen");
                this._laenderKennzeichen = value;
            }
        }

        [Column]
        public String KontoWaehrung
        {
            get
            {
                return this._kontowaehrung;
            }
            set
            {
                this.RaisePropertyChanging("KontoWaehrung");
                this._kontowaehrung = value;
            }
        }

        [Column]
        public Int32 SortingOrder
        {
            get
            {
                return this._sortingOrder;
            }
            set
            {
                this.RaisePropertyChanging("SortingOrder");
                this._sortingOrder = value;
            }
        }

        [Column]
        public Int32 ActiveUserID
        {
            get
            {
                return this._activeUserID;
            }
            set
            {
                this.RaisePropertyChanging("ActiveUserID");
                this._activeUserID = value;
            }
        }

        [IgnoreColumn]
        public Benutzer ActiveUser
        {
            get
            {
                // Queries only while the cache is empty and the database is not disposed. If no
                // user has ActiveUserID, for example the default 0, the result stays null and the
                // query runs again on the next read.
                if (_activeUser == null && !SqlDatabase.Disposed)
                    _activeUser = SqlDatabase.Instance.Benutzer.Where(obj => obj.ID == this.ActiveUserID).FirstOrDefault();
                return this._activeUser;
            }
            set
            {
                // Setting null clears only the cache and leaves ActiveUserID unchanged, so the
                // next read loads the user again from that ID.
                this._activeUser = value;
                if (_activeUser != null)
                {
                    this.ActiveUserID = _activeUser.ID;
                }
            }
        }

        [Column]
        public bool Rundruf
        {
            get
            {
                return this._rundruf;
            }
            set
            {
                this.RaisePropertyChanging("Rundruf");
                this._rundruf = value;
            }
        }

        [Column]
        public Int32 TurnoverCount
        {
            get
            {
                return this._turnoverCount;
            }
            set
            {
                this.RaisePropertyChanging("TurnoverCount");
                this._turnoverCount = value;
            }
        }

        [Column]
        public Int32 AnzahlNeueUmsaetze
        {
            get
            {
                return this._anzahlNeueUmsaetze;
            }
            set
            {
                this.RaisePropertyChanging("AnzahlNeueUmsaetze");
                this._anzahlNeueUmsaetze = value;
                this.RaisePropertyChanged("AnzahlNeueUmsaetze");
            }
        }

        [Column]
        public Int32 AnzahlUmsaetze
        {
            get
            {
                return this._anzahlUmsaetze;
            }
            set
            {
                this.RaisePropertyChanging("AnzahlUmsaetze");
                this._anzahlUmsaetze = value;
                this.RaisePropertyChanged("AnzahlUmsaetze");
            }
        }

        [IgnoreColumn]
        [Column]
        public Int32 IDKontoSaldo
        {
            get
            {
                return this._iDKontoSaldo;
            }
            set
            {
                this.RaisePropertyChanging("IDKontoSaldo");
                this._iDKontoSaldo = value;
            }
        }

        public Saldo KontoSaldo
        {
            get
            {
                // An ID of 0 or less means no balance is linked, and then no query is made. The
                // setter replaces only the cached object and does not update IDKontoSaldo, so that
                // ID has to be set separately.
                if (_kontoSaldo == null && IDKontoSaldo > 0 && !SqlDatabase.Disposed)
                    _kontoSaldo = SqlDatabase.Instance.Salden.Where(obj => obj.ID == this.IDKontoSaldo).FirstOrDefault();
                return this._kontoSaldo;
            }
            set
            {
                this._kontoSaldo = value;
                this.RaisePropertyChanged("KontoSaldo");
            }
        }

        [IgnoreColumn]
        [Column]
        public Int32 IDVormerkSaldo
        {
            get
            {
                return this._iDVormerkSaldo;
            }
            set
            {
                this.RaisePropertyChanging("IDVormerkSaldo");
                this._iDVormerkSaldo = value;
            }
        }

        public Saldo VormerkSaldo
        {
            get
            {
                // Same lazy load as KontoSaldo, keyed by IDVormerkSaldo.
                if (_vormerkSaldo == null && IDVormerkSaldo > 0 && !SqlDatabase.Disposed)
                    _vormerkSaldo = SqlDatabase.Instance.Salden.Where(obj => obj.ID == this.IDVormerkSaldo).FirstOrDefault();
                return this._vormerkSaldo;
            }
            set
            {
                this._vormerkSaldo = value;
                this.RaisePropertyChanged("VormerkSaldo");
            }
        }


        /// <summary>
        /// Not persisted and null until a caller assigns it. Every delete method checks for null
        /// before scanning it.
        /// </summary>
        [IgnoreColumn]
        public List<Umsatz> Umsaetze
        {
            get
            {
                return this._umsaetze;
            }
            set
            {
                this._umsaetze = value;
            }
        }

        [IgnoreColumn]
        public List<Umsatz> NeueUmsaetze
        {
            get
            {
                return this._neueumsaetze;
            }
            set
            {
                this._neueumsaetze = value;
            }
        }

        [IgnoreColumn]
        public List<KreditkarteUmsatz> KreditkarteUmsaetze
        {
            get
            {
                return this._kreditkarteUmsaetze;
            }
            set
            {
                this._kreditkarteUmsaetze = value;
            }
        }

        [IgnoreColumn]
        public List<KreditkarteUmsatz> NeueKreditkarteUmsaetze
        {
            get
            {
                return this._neueKreditkarteUmsaetze;
            }
            set
            {
                this._neueKreditkarteUmsaetze = value;
            }
        }

        [IgnoreColumn]
        public List<DepotBestandPosten> DepotPosten
        {
            get
            {
                return this._depotposten;
            }
            set
            {
                this._depotposten = value;
            }
        }

        [IgnoreColumn]
        public bool DepotpostenErneuert
        {
            get
            {
                return this._depotpostenerneuert;
            }
            set
            {
                this._depotpostenerneuert = value;
            }
        }


        [IgnoreColumn]
        public List<Terminueberweisung> Terminueberweisungen
        {
            get
            {
                return this._terminueberweisungen;
            }
            set
            {
                this._terminueberweisungen = value;
            }
        }

        [IgnoreColumn]
        public List<Dauerauftrag> Dauerauftraege
        {
            get
            {
                return this._dauerauftraege;
            }
            set
            {
                this._dauerauftraege = value;
            }
        }


        [IgnoreColumn]
        public List<SepaUebertragKonto> SepaEmpfaengerKonten
        {
            get
            {
                return this._sepaEmpfaengerKonten;
            }
            set
            {
                this._sepaEmpfaengerKonten = value;
            }
        }

        [IgnoreColumn]
        public List<CompareUmsatz> CompareUmsaetze
        {
            get
            {
                return this._compareUmsaetze;
            }
            set
            {
                this._compareUmsaetze = value;
            }
        }

        // Constructor

        public Konto()
        {
            // Goes through the property, so even a new object raises a changing notification for
            // Rundruf.
            this.Rundruf = true;
        }

        /// <summary>
        /// Scans the entries removed by the last delete call, and the first one equal in all nine
        /// listed fields decides the result. For example, an incoming entry identical to a removed
        /// entry whose NeuerUmsatz is false returns false, so it counts as already known. If that
        /// removed entry had NeuerUmsatz true, the method returns true and sets the skip flag. An
        /// entry that matches nothing returns true.
        /// </summary>
        public bool IstNeuerUmsatz(Umsatz u)
        {
            foreach (Umsatz item in zuLoeschendeUmsaetze)
            {
                // ID and value date are not among the compared fields, so a removed stored entry
                // can match a newly downloaded copy of the same booking.
                if (item.Betrag == u.Betrag &&
                    item.Blz == u.Blz &&
                    item.BuchungsDatum == u.BuchungsDatum &&
                    item.BuchungsText == u.BuchungsText &&
                    item.Kontonummer == u.Kontonummer &&
                    item.SollKennung == u.SollKennung &&
                    item.Vorgemerkt == u.Vorgemerkt &&
                    item.WaehrungBetrag == u.WaehrungBetrag &&
                    item.Verwendungszweck == u.Verwendungszweck)
                {
                    if (item.NeuerUmsatz)
                    {
                        skipAnzahlNeueUmsätze = true;
                        return true;
                    }
                    return false;
                }
            }
            // Neuen Umsatz gefunden
            return true;
        }

        /// <summary>
        /// Card variant of the check. It compares seven fields against the removed card entries and
        /// returns in the same three ways.
        /// </summary>
        public  bool IstNeuerUmsatz(KreditkarteUmsatz u)
        {
            foreach (KreditkarteUmsatz item in zuLoeschendeKreditkarteUmsaetze)
            {
                if (item.BelegDatum == u.BelegDatum &&
                    item.BuchungsDatum == u.BuchungsDatum &&
                    item.BuchungsBetrag == u.BuchungsBetrag &&
                    item.OriginalBetrag == u.OriginalBetrag &&
                    item.BuchungsReferenz == u.BuchungsReferenz &&
                    item.TransaktionsBeschreibung == u.TransaktionsBeschreibung &&
                    item.Abgerechnet == u.Abgerechnet)
                {
                    if (item.NeuerUmsatz)
                    {
                        skipAnzahlNeueUmsätze = true;
                        return true;
                    }
                    return false;
                }
            }
            // Neuen Umsatz gefunden
            return true;
        }

        /// <summary>
        /// Selects entries booked on or after the given day, comparing date parts only, plus every
        /// pending entry whatever its date. With date = the 10th, an entry from the 10th at 23:00
        /// is removed, a booked entry from the 9th stays, and a pending entry from the 9th is
        /// removed. Deletes are only queued, so the caller has to call SubmitChanges.
        /// </summary>
        public void LoescheUmsaetzeFuerDatumUndVorgemerkte(DateTime date)
        {
            // Replaced even when Umsaetze is null; the collection then stays empty and
            // IstNeuerUmsatz reports every incoming entry as new.
            zuLoeschendeUmsaetze = new ObservableCollection<Umsatz>();
            if (this.Umsaetze != null)
            {
                foreach (Umsatz u in this.Umsaetze)
                {
                    if (u.BuchungsDatum.Date >= date.Date || u.Vorgemerkt)
                        zuLoeschendeUmsaetze.Add(u);
                }
                // The matches are collected first and removed in a second loop, because removing
                // from a List while enumerating it with foreach throws.
                foreach (Umsatz u in zuLoeschendeUmsaetze)
                {
                    // Photo references survive only as a CompareUmsatz snapshot, which holds
                    // amount, dates, purpose and the six image and thumbnail file names.
                    if (u.PhotosAttached)
                    {
                        var cu = new CompareUmsatz();
                        cu.Betrag = u.Betrag;
                        cu.BuchungsDatum = u.BuchungsDatum;
                        cu.WertstellungsDatum = u.WertstellungsDatum;
                        cu.Verwendungszweck = u.Verwendungszweck;
                        cu.Image1File = u.Image1File;
                        cu.Image2File = u.Image2File;
                        cu.Image3File = u.Image3File;
                        cu.Image4File = u.Image4File;
                        cu.Image5File = u.Image5File;
                        cu.Image6File = u.Image6File;
                        cu.Image1ThumbnailFile = u.Image1ThumbnailFile;
                        cu.Image2ThumbnailFile = u.Image2ThumbnailFile;
                        cu.Image3ThumbnailFile = u.Image3ThumbnailFile;
                        cu.Image4ThumbnailFile = u.Image4ThumbnailFile;
                        cu.Image5ThumbnailFile = u.Image5ThumbnailFile;
                        cu.Image6ThumbnailFile = u.Image6ThumbnailFile;
                        this.CompareUmsaetze.Add(cu);
                    }
                    this.Umsaetze.Remove(u);
                    // An ID of 0 marks an entry that exists only in memory, so it is only taken
                    // out of the list. Single throws if the database has no row, or several rows,
                    // with that ID.
                    if (u.ID > 0)
                    {
                        var dbUmsatz = SqlDatabase.Instance.Umsaetze.Single(u1 => u1.ID == u.ID);
                        if (dbUmsatz != null)
                            SqlDatabase.Instance.Umsaetze.DeleteOnSubmit(dbUmsatz);
                    }
                }
            }
        }

        /// <summary>
        /// Card variant that selects by booking day only, with no pending rule. In its snapshot,
        /// BuchungsBetrag becomes Betrag and TransaktionsBeschreibung becomes Verwendungszweck, and
        /// no value date is copied.
        /// </summary>
        public void LoescheKreditkarteUmsaetzeFuerDatum(DateTime date)
        {
            zuLoeschendeKreditkarteUmsaetze = new ObservableCollection<KreditkarteUmsatz>();
            if (this.KreditkarteUmsaetze != null)
            {
                foreach (KreditkarteUmsatz u in this.KreditkarteUmsaetze)
                {
                    if (u.BuchungsDatum.Date >= date.Date)
                        zuLoeschendeKreditkarteUmsaetze.Add(u);
                }
                foreach (KreditkarteUmsatz u in zuLoeschendeKreditkarteUmsaetze)
                {
                    if (u.PhotosAttached)
                    {
                        var cu = new CompareUmsatz();
                        cu.Betrag = u.BuchungsBetrag;
                        cu.BuchungsDatum = u.BuchungsDatum;
                        cu.Verwendungszweck = u.TransaktionsBeschreibung;
                        cu.Image1File = u.Image1File;
                        cu.Image2File = u.Image2File;
                        cu.Image3File = u.Image3File;
                        cu.Image4File = u.Image4File;
                        cu.Image5File = u.Image5File;
                        cu.Image6File = u.Image6File;
                        cu.Image1ThumbnailFile = u.Image1ThumbnailFile;
                        cu.Image2ThumbnailFile = u.Image2ThumbnailFile;
                        cu.Image3ThumbnailFile = u.Image3ThumbnailFile;
                        cu.Image4ThumbnailFile = u.Image4ThumbnailFile;
                        cu.Image5ThumbnailFile = u.Image5ThumbnailFile;
                        cu.Image6ThumbnailFile = u.Image6ThumbnailFile;
                        this.CompareUmsaetze.Add(cu);
                    }
                    this.KreditkarteUmsaetze.Remove(u);
                    if (u.ID > 0)
                    {
                        var dbUmsatz = SqlDatabase.Instance.KreditkarteUmsaetze.Single(u1 => u1.ID == u.ID);
                        if (dbUmsatz != null)
                            SqlDatabase.Instance.KreditkarteUmsaetze.DeleteOnSubmit(dbUmsatz);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected entry and the entries after it in scan order that are booked no
        /// later than its day, then submits at once. For example, with IDs in the order 8, 7, 6, 5
        /// and 6 selected, entries 8 and 7 are skipped because deleteNow is still false; 6 and 5
        /// are removed if they are booked on or before the selected day.
        /// </summary>
        public void LoescheUmsaetzeBisDatum(Umsatz selectedUmsatz)
        {
            DateTime date = selectedUmsatz.BuchungsDatum;
            bool deleteNow = false;
            bool flipped = false;
            zuLoeschendeUmsaetze = new ObservableCollection<Umsatz>();
            if (this.Umsaetze != null)
            {
                // Umsätze reihenfolge umdrehen (sicherheitshalber)
                if (this.Umsaetze.Count >= 2 && this.Umsaetze[0].ID < this.Umsaetze[1].ID)
                {
                    flipped = true;
                    this.Umsaetze = this.Umsaetze.Flip<Umsatz>();
                }
                foreach (Umsatz u in this.Umsaetze)
                {
                    if (u.ID == selectedUmsatz.ID)
                        deleteNow = true;
                    // The full booking timestamp is compared with midnight of the selected day.
                    if (deleteNow && u.BuchungsDatum <= date.Date)
                        zuLoeschendeUmsaetze.Add(u);
                }
                // Umsätz-Reihenfolge wiederherstellen
                if (flipped)
                    this.Umsaetze = this.Umsaetze.Flip<Umsatz>();
            }
            // Runs outside the null check; with no list the collection is empty and nothing is
            // removed.
            foreach (Umsatz u in zuLoeschendeUmsaetze)
            {
                this.Umsaetze.Remove(u);
                if (u.ID > 0)
                {
                    var dbUmsatz = SqlDatabase.Instance.Umsaetze.Single(u1 => u1.ID == u.ID);
                    if (dbUmsatz != null)
                    {
                        // Unlike the date-based methods, this one makes no CompareUmsatz snapshot;
                        // it calls DeletePhotosOnUmsatz on the stored row before queuing the
                        // delete.
                        dbUmsatz.DeletePhotosOnUmsatz();
                        SqlDatabase.Instance.Umsaetze.DeleteOnSubmit(dbUmsatz);
                    }
                }
            }
            // Submits on the shared instance, so any changes still pending there, such as deletes
            // queued by the date-based methods, are committed as well.
            SqlDatabase.Instance.SubmitChanges();
        }

        /// <summary>
        /// Card variant with the same scan, order handling, photo deletion and immediate submit.
        /// </summary>
        public void LoescheUmsaetzeBisDatum(KreditkarteUmsatz selectedUmsatz)
        {
            DateTime date = selectedUmsatz.BuchungsDatum;
            bool deleteNow = false;
            bool flipped = false;
            zuLoeschendeKreditkarteUmsaetze = new ObservableCollection<KreditkarteUmsatz>();
            if (this.KreditkarteUmsaetze != null)
            {
                // Umsätze reihenfolge umdrehen (sicherheitshalber)
                if (this.KreditkarteUmsaetze.Count >= 2 && this.KreditkarteUmsaetze[0].ID < this.KreditkarteUmsaetze[1].ID)
                {
                    flipped = true;
                    this.KreditkarteUmsaetze = this.KreditkarteUmsaetze.Flip<KreditkarteUmsatz>();
                }
                foreach (KreditkarteUmsatz u in this.KreditkarteUmsaetze)
                {
                    if (u.ID == selectedUmsatz.ID)
                        deleteNow = true;
                    if (deleteNow && u.BuchungsDatum <= date.Date)
                        zuLoeschendeKreditkarteUmsaetze.Add(u);
                }
                // Umsätz-Reihenfolge wiederherstellen
                if (flipped)
                    this.KreditkarteUmsaetze = this.KreditkarteUmsaetze.Flip<KreditkarteUmsatz>();
            }
            foreach (KreditkarteUmsatz u in zuLoeschendeKreditkarteUmsaetze)
            {
                this.KreditkarteUmsaetze.Remove(u);
                if (u.ID > 0)
                {
                    var dbUmsatz = SqlDatabase.Instance.KreditkarteUmsaetze.Single(u1 => u1.ID == u.ID);
                    if (dbUmsatz != null)
                    {
                        dbUmsatz.DeletePhotosOnUmsatz();
                        SqlDatabase.Instance.KreditkarteUmsaetze.DeleteOnSubmit(dbUmsatz);
                    }
                }
            }
            SqlDatabase.Instance.SubmitChanges();
        }

        /// <summary>
        /// Returns the first account whose bank code, account number and subaccount feature all
        /// equal the arguments, or null if none does.
        /// </summary>
        public static Konto Find(String blz, String kontonr, String unterkontomerkmal)
        {
            return SqlDatabase.Instance.Konten
                   .Where(e => e.Blz == blz &&
                               e.KontoNr == kontonr &&
                               e.Unterkontomerkmal == unterkontomerkmal)
                   .FirstOrDefault();
        }

        public static Konto Find(int ID)
        {
            return SqlDatabase.Instance.Konten
                   .Where(e => e.ID == ID)
                   .FirstOrDefault();
        }

        /// <summary>
        /// Loads every account and returns the highest SortingOrder, or 0 when there are none; the
        /// count check is needed because Max throws on an empty sequence. With orders 1, 4 and 2 it
        /// returns 4.
        /// </summary>
        public static Int32 GetSortOrderBase()
        {
            Int32 retInt = 0;
            List<Konto> accounts = SqlDatabase.Instance.Konten.ToList<Konto>();
            if (accounts.Count > 0)
                retInt = accounts.Max<Konto>(k => k.SortingOrder);
            return retInt;
        }

        /// <summary>
        /// Equality depends on ID alone, so two unsaved accounts, both with ID 0, are equal to each
        /// other.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Konto)
            {
                Konto objAsKonto = (Konto)obj;
                if (objAsKonto.ID == this.ID)
                    return true;
            }
            return false;
        }

        public bool Match(Konto k)
        {
            // Each side is one string of account number, bank code, subaccount feature and the
            // numeric account type; for example "123", "456", "" and type 1 give "1234561". A null
            // part adds nothing.
            string left = k.KontoNr + k.Blz + k.Unterkontomerkmal + (int)k.KontoArt;
            string right = KontoNr + Blz + Unterkontomerkmal + (int)KontoArt;

            if (left == right)
                return true;
            return false;
        }

        /// <summary>
        /// Returns true only when there is an active user, this account's ID is a key in that
        /// user's KontoUpdDictionary, and the list under that key contains gvtyp.
        /// </summary>
        public bool IsRequestAllowed(UpdRequestTyp gvtyp)
        {
            bool found = false;
            if (this.ActiveUser != null)
            {
                foreach (int i in this.ActiveUser.KontoUpdDictionary.Keys)
                {
                    if (i == this.ID)
                    {
                        List<UpdRequestTyp> list;
                        this.ActiveUser.KontoUpdDictionary.TryGetValue(this.ID, out list);
                        if (list.IndexOf(gvtyp) != -1)
                        {
                            found = true;
                            break;
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Keys here are the same concatenated string that Match builds, so the check works from
        /// the account data alone, without a database ID. It returns false when no key matches or
        /// the list lacks gvtyp.
        /// </summary>
        public bool IsRequestAllowedWhileAccountSetup(UpdRequestTyp gvtyp, Benutzer b)
        {
            bool found = false;
            foreach (string s in b.TempKontoUpdDictionary.Keys)
            {
                string left = KontoNr + Blz + Unterkontomerkmal + (int)KontoArt;
                if (s == left)
                {
                    List<UpdRequestTyp> list;
                    b.TempKontoUpdDictionary.TryGetValue(s, out list);
                    if (list.IndexOf(gvtyp) != -1)
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }

/// <summary>
/// Uses its own short-lived context rather than the shared instance. Every entry is linked to this
/// account, but only entries with ID 0 are inserted. Insert errors are caught and ignored; a failed
/// submit is thrown on to the caller. A null or empty list does nothing.
/// </summary>
public void UmsaetzeSpeichern(IList<KreditkarteUmsatz> umsatzListe)
        {
            if (umsatzListe == null || umsatzListe.Count == 0)
                return;
            using (SqlDatabase db = SqlDatabase.CreateContext())
            {
                foreach (KreditkarteUmsatz k in umsatzListe)
                {
                    // Set before the ID test, so new rows carry this account's key when inserted.
                    // This needs the account to have its database ID, since an unsubmitted Konto
                    // still has ID 0.
                    k.IDKonto = this.ID;
                    if (k.ID == 0)
                    {
                        try
                        {
                            db.KreditkarteUmsaetze.InsertOnSubmit(k);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                db.SubmitChanges();
            }
        }
    }
}
