/*
 * Maps a banking user to a LINQ to SQL table and holds its login identifiers, PIN, bank link,
 * chosen TAN procedure and medium, and per-account and bank parameter data. Scalar column
 * properties call RaisePropertyChanging before storing the new value, and a few also call
 * RaisePropertyChanged afterwards. The collection properties are caches filled on first read from
 * SqlDatabase.Instance, filtered by this user's ID, and only while the cache is empty and
 * SqlDatabase.Disposed is false. An empty query result leaves the cache empty, so the next read
 * queries again, and the ID should be set before these properties are read. The selected TAN
 * procedure and medium are stored as a code or name and resolved against the loaded lists on each
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using IgnoreColumn = KellermanSoftware.NinjaDatabasePro.IgnoreColumnAttribute;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Members marked Column are persisted by LINQ to SQL; the dictionary and list properties carry
    /// no Column and are loaded from their own tables instead.
    /// </summary>
    [Table]
    public class Benutzer : BusinessObject
    {
        /// <summary>
        /// Holds the version number of the row for use by Linq
        /// </summary>
        [Column(IsVersion = true)]
        private Binary version;

        /// <summary>
        /// The backing field is excluded; the mapped key is the ID property, which
        /// AutoSync.OnInsert refreshes after an insert.
        /// </summary>
        [IgnoreColumn]
        private int _id;

        private String _benutzerKennung;
        private String _benutzerKennungHiupa;
        private String _labelBenutzerKennung;
        private String _kundenId;
        private String _labelKundenId;
        private Boolean _kundenIdBenoetigt;

        /// <summary>
        /// Keyed by account ID, the same value GetKonten matches against Konto.ID, with the request
        /// types allowed for that account.
        /// </summary>
        private Dictionary<int, List<UpdRequestTyp>> _KontoUpdDictionary;
        /// <summary>
        /// Same shape as the account dictionary but keyed by the string Identifizierer of
        /// TempKontoUpdDictionaries rows.
        /// </summary>
        private Dictionary<String, List<UpdRequestTyp>> _tempKontoUpdDictionary;
        /// <summary>
        /// Starts at 1 January 2011 until a stored or assigned value replaces it.
        /// </summary>
        private DateTime _tanMediumRefreshTimestamp = new DateTime(2011, 1, 1);
        private String _kundenSystemId;

        private int _iDBank;
        /// <summary>
        /// Cache for the Bank property; IDBank is the persisted link and the Bank is only looked up
        /// from it while this is null.
        /// </summary>
        private Bank _bank;

        private String _pin;
        /// <summary>
        /// Hbci uses a different format and will not store the pin. Store it here.
        /// </summary>
        [IgnoreColumn]
        private String _hbciPin;
        /// <summary>
        /// The pin save dialog is asynchroniced. Until it aws not answered the pin is
        /// stored in the property HbciPin
        /// </summary>
        [IgnoreColumn]
        private Boolean _savePinRequested;

        /// <summary>
        /// Public switch; when true, TanVerfahrenListe returns whatever list it holds without
        /// touching the database.
        /// </summary>
        public bool doNotLoadTanVerfahrenListe = false;
        private List<TanVerfahren> _tanVerfahrenListe;
        private String _aktVerfahren;
        /// <summary>
        /// Public switch; when true, TanMediumListe returns whatever list it holds without touching
        /// the database.
        /// </summary>
        public bool doNotLoadTanMediumListe = false;
        private List<TanMedium> _tanMediumListe;
        private String _aktMedium;

        private int _bpdVersion;
        private int _updVersion;
        private bool _isUpdStrict;

        /// <summary>
        /// Segment text keyed by Kennung, loaded from BpdDictionaries rows for this user.
        /// </summary>
        private Dictionary<String, String> _bdpDictionary;
        private String _arrayZsv;
        /// <summary>
        /// Filled from ArrayZsv only while empty, so assigning ArrayZsv later does not change a
        /// list that already holds entries.
        /// </summary>
        private List<String> _zsv;

        public Benutzer()
            : base()
        {
            // Every cache starts empty, and an empty cache is exactly what makes the matching
            // getter go to the database.
            _KontoUpdDictionary = new Dictionary<int, List<UpdRequestTyp>>();
            _tempKontoUpdDictionary = new Dictionary<string, List<UpdRequestTyp>>();
            
            _tanVerfahrenListe = new List<TanVerfahren>();
            _tanMediumListe = new List<TanMedium>();

            _bdpDictionary = new Dictionary<string, string>();
            _zsv = new List<string>();
        }

        /// <summary>
        /// Identity column generated by the database; until an insert syncs the new value back it
        /// stays 0 unless assigned.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity",
           CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int ID
        {
            get { return _id; }
            set
            {
                RaisePropertyChanging("ID");
                this._id = value;
            }
        }

        [Column]
        public String BenutzerKennung
        {
            get { return this._benutzerKennung; }
            set
            {
                RaisePropertyChanging("BenutzerKennung");
                this._benutzerKennung = value;
            }
        }

        [Column]
        public String BenutzerKennungHiupa
        {
            get { return this._benutzerKennungHiupa; }
            set
            {
                RaisePropertyChanging("BenutzerKennungHiupa");
                this._benutzerKennungHiupa = value;
            }
        }

        /// <summary>
        /// Unlike BenutzerKennung, this setter also raises RaisePropertyChanged after storing the
        /// value.
        /// </summary>
        [Column]
        public String LabelBenutzerKennung
        {
            get { return this._labelBenutzerKennung; }
            set
            {
                RaisePropertyChanging("LabelBenutzerKennung");
                this._labelBenutzerKennung = value;
                RaisePropertyChanged("LabelBenutzerKennung");
            }
        }

        [Column]
        public String KundenId
        {
            get { return this._kundenId; }
            set
            {
                RaisePropertyChanging("KundenId");
                this._kundenId = value;
            }
        }

        [Column]
        public String LabelKundenId
        {
            get { return this._labelKundenId; }
            set
            {
                RaisePropertyChanging("LabelKundenId");
                this._labelKundenId = value;
                RaisePropertyChanged("LabelKundenId");
            }
        }

        [Column]
        public Boolean KundenIdBenoetigt
        {
            get { return this._kundenIdBenoetigt; }
            set
            {
                RaisePropertyChanging("KundenIdBenoetigt");
                this._kundenIdBenoetigt = value;
                RaisePropertyChanged("KundenIdBenoetigt");
            }
        }

        public Dictionary<int, List<UpdRequestTyp>> KontoUpdDictionary
        {
            get
            {
                // A user with no stored rows leaves the cache empty, so every read repeats the
                // query.
                if (_KontoUpdDictionary.Count == 0 && !SqlDatabase.Disposed)
                {
                    var dictList = SqlDatabase.Instance.KontoUpdDictionaries.Where(obj => obj.IdBenutzer == this.ID).ToList();
                    foreach (var dict in dictList)
                    {
                        List<UpdRequestTyp> l = new List<UpdRequestTyp>();
                       
                        // UpdListe holds integer codes separated by ';', e.g. "0;1;9;" yields UEB,
                        // SAL, BUM; the empty piece after the trailing ';' is dropped by the
                        // length check. A non-numeric piece makes Convert.ToInt32 throw
                        // FormatException, and numbers outside the enum are cast without a check.
                        var s = dict.UpdListe.Split(';');
                        foreach (var code in s)
                        {
                            if (code.Length > 0)
                                l.Add((UpdRequestTyp)Convert.ToInt32(code));
                        }
                        // Two rows with the same KontoId make Add throw ArgumentException, leaving
                        // the cache holding only the rows added before.
                        _KontoUpdDictionary.Add(dict.KontoId, l);
                    }
                }
                return _KontoUpdDictionary;
            }
            // Assigning an empty dictionary makes the next read reload from the database;
            // assigning null makes the getter throw on Count.
            set { _KontoUpdDictionary = value; }
        }

        public Dictionary<String, List<UpdRequestTyp>> TempKontoUpdDictionary
        {
            get
            {
                // Same lazy-load rule and ';' parsing as KontoUpdDictionary, with the key taken
                // from Identifizierer.
                if (_tempKontoUpdDictionary.Count == 0 && !SqlDatabase.Disposed)
                {
                    var dictList = SqlDatabase.Instance.TempKontoUpdDictionaries.Where(obj => obj.IdBenutzer == this.ID).ToList();
                    foreach (var dict in dictList)
                    {
                        List<UpdRequestTyp> l = new List<UpdRequestTyp>();

                        var s = dict.UpdListe.Split(';');
                        foreach (var code in s)
                        {
                            if (code.Length > 0)
                                l.Add((UpdRequestTyp)Convert.ToInt32(code));
                        }
                        _tempKontoUpdDictionary.Add(dict.Identifizierer, l);
                    }
                }
                return _tempKontoUpdDictionary;
            }
            set { _tempKontoUpdDictionary = value; }
        }
       
        [Column]
        public DateTime TanMediumRefreshTimestamp
        {
            get { return this._tanMediumRefreshTimestamp; }
            set
            {
                RaisePropertyChanging("TanMediumRefreshTimestamp");
                this._tanMediumRefreshTimestamp = value;
            }
        }

        /// <summary>
        /// Kennung des Kundensystems. Wird von der Bank in der HKIDN-Response zurückgegeben
        /// </summary>
        [Column]
        public String KundenSystemId
        {
            get { return this._kundenSystemId; }
            set 
            { 
                RaisePropertyChanging("KundenSystemId");
                this._kundenSystemId = value; 
            }
        }

        /// <summary>
        /// Carries both the aliased IgnoreColumn and LINQ to SQL's Column; LINQ to SQL acts on
        /// Column, so the value is persisted.
        /// </summary>
        [IgnoreColumn]
        [Column]
        public int IDBank
        {
            get { return _iDBank; }
            set 
            {
                RaisePropertyChanging("IDBank");
                _iDBank = value; 
            }
        }

        public Bank Bank
        {
            get
            {
                // Not looked up when IDBank is 0 or negative, which returns null; changing IDBank
                // later does not clear a Bank already cached.
                if (_bank == null && IDBank > 0 && !SqlDatabase.Disposed)
                {
                    _bank = (from obj in SqlDatabase.Instance.Banken
                             where obj.ID == this.IDBank
                             select obj).FirstOrDefault();
                }
                return _bank;
            }
            // Assigning a Bank does not update IDBank, so the persisted link stays as it was.
            set
            {
                _bank = value;
            }
        }

        [Column]
        public String Pin
        {
            get { return _pin; }
            set
            {
                RaisePropertyChanging("Pin");
                _pin = value;
                RaisePropertyChanged("Pin");
            }
        }

        /// <summary>
        /// Not persisted; lives only in memory alongside SavePinRequested.
        /// </summary>
        [IgnoreColumn]
        public String HbciPin
        {
            get { return _hbciPin; }
            set { _hbciPin = value; }
        }

        [IgnoreColumn]
        public Boolean SavePinRequested
        {
            get { return _savePinRequested; }
            set { _savePinRequested = value; }
        }

        public List<TanVerfahren> TanVerfahrenListe
        {
            get
            {
                // With loading disabled the held list is returned as is, which is null if null was
                // assigned.
                if (!doNotLoadTanVerfahrenListe)
                {
                    // A null list also triggers the load here, unlike TanMediumListe, which only
                    // checks Count.
                    if (_tanVerfahrenListe == null || _tanVerfahrenListe.Count == 0)
                    {
                        if (!SqlDatabase.Disposed)
                        {
                            _tanVerfahrenListe = (from obj in SqlDatabase.Instance.TanVerfahren
                                                  where obj.IdBenutzer.Equals(this.ID)
                                                  select obj).ToList();
                        }
                    }
                }
                return _tanVerfahrenListe;
            }
            set { _tanVerfahrenListe = value; }
        }
        /// <summary>
        /// Linear search by Code returning the first match or null; reading TanVerfahrenListe may
        /// query the database, and if it yields null the foreach throws NullReferenceException.
        /// </summary>
        public TanVerfahren GetTanVerfahren(String code)
        {
            foreach (TanVerfahren verfahren in this.TanVerfahrenListe)
            {
                if (verfahren.Code == code)
                    return verfahren;
            }
            return null;
        }

        [Column]
        public String AktVerfahren
        {
            get { return _aktVerfahren; }
            set
            {
                RaisePropertyChanging("AktVerfahren");
                _aktVerfahren = value;
            }
        }

        [IgnoreColumn]
        public TanVerfahren AktTanVerfahren
        {
            get
            {
                // Resolved on every read from the stored code; a code missing from the loaded list
                // gives null.
                return GetTanVerfahren(_aktVerfahren);
            }
            set
            {
                // Assigning null stores an empty string, not null, in AktVerfahren.
                AktVerfahren = value != null ? value.Code : string.Empty;
            }
        }

        public List<TanMedium> TanMediumListe
        {
            get
            {
                if (!doNotLoadTanMediumListe)
                {
                    // Only Count is checked, so after null is assigned the next read throws
                    // NullReferenceException while loading is enabled.
                    if (_tanMediumListe.Count == 0 && !SqlDatabase.Disposed)
                    {
                        _tanMediumListe = (from obj in SqlDatabase.Instance.TanMedium
                                           where obj.IdBenutzer.Equals(this.ID)
                                           select obj).ToList();
                    }
                }
                return _tanMediumListe;
            }
            set { _tanMediumListe = value; }
        }

        /// <summary>
        /// Returns the first medium whose Name matches, or null. Reading TanMediumListe may hit
        /// the database.
        /// </summary>
        public TanMedium GetTanMedium(string name)
        {
            foreach (var medium in TanMediumListe)
            {
                if (medium.Name == name)
                    return medium;
            }
            return null;
        }

        [Column]
        public String AktMedium
        {
            get { return _aktMedium; }
            set
            {
                RaisePropertyChanging("AktMedium");
                _aktMedium = value;
            }
        }

        [IgnoreColumn]
        public TanMedium AktTanMedium
        {
            get
            {
                // Resolved on every read by name through GetTanMedium; no matching Name gives
                // null.
                return GetTanMedium(AktMedium);
            }
            set
            {
                // Assigning null stores an empty string in AktMedium.
                AktMedium = value != null ? value.Name : string.Empty;
            }
        }

        [Column]
        public int BpdVersion
        {
            get { return _bpdVersion; }
            set
            {
                RaisePropertyChanging("BpdVersion");
                _bpdVersion = value;
            }
        }

        [Column]
        public int UpdVersion
        {
            get { return _updVersion; }
            set
            {
                RaisePropertyChanging("UpdVersion");
                _updVersion = value;
            }
        }

        [Column]
        public Boolean IsUpdStrict
        {
            get { return _isUpdStrict; }
            set
            {
                RaisePropertyChanging("IsUpdStrict");
                _isUpdStrict = value;
            }
        }

        public Dictionary<String, String> BdpDictionary
        {
            get
            {
                // Same lazy-load rule as the UPD dictionaries; a duplicate Kennung among the rows
                // makes Add throw ArgumentException.
                if (_bdpDictionary.Count == 0 && !SqlDatabase.Disposed)
                {
                    var dictList = SqlDatabase.Instance.BpdDictionaries.Where(obj => obj.IdBenutzer == this.ID).ToList();
                    foreach (var dict in dictList)
                    {
                        _bdpDictionary.Add(dict.Kennung, dict.Segment);
                    }
                }
                return _bdpDictionary;
            }
            set { _bdpDictionary = value; }
        }

        /// <summary>
        /// ';' seperated string values with Zugriffssicherungsverfahren supported by the bank
        /// </summary>
        [Column]
        public String ArrayZsv
        {
            get { return this._arrayZsv; }
            set
            {
                RaisePropertyChanging("ArrayZsv");
                this._arrayZsv = value;
            }
        }

        public List<String> Zsv
        {
            get
            {
                // Parses only while the cache is empty and ArrayZsv has text, e.g. "A;B;" gives
                // ["A", "B"] with the empty last piece dropped.
                if (_zsv.Count == 0 && ArrayZsv != null && ArrayZsv.Length > 0)
                {
                    var s = this.ArrayZsv.Split(';');
                    foreach (var zsv in s)
                    {
                        if (zsv.Length > 0)
                            _zsv.Add(zsv);
                    }
                }
                return _zsv;
            }
            set { _zsv = value; }
        }

        /// <summary>
        /// Loads every user into memory and filters there, touching each user's Bank; a user
        /// without a bank is skipped. Returns null when none matches.
        /// </summary>
        public static Benutzer Find(String benutzerkennung, String blz)
        {
            var allUsers = SqlDatabase.Instance.Benutzer.ToList();
            return allUsers.Where(e => e.BenutzerKennung == benutzerkennung && e.Bank != null && e.Bank.Blz == blz).FirstOrDefault();
        }

        public override string ToString()
        {
            // Returns null while BenutzerKennung is unset.
            return BenutzerKennung;
        }

        public List<Konto> GetKonten()
        {
            // A disposed database yields null rather than an empty list.
            if (!SqlDatabase.Disposed)
            {
                List<Konto> konten = new List<Konto>();
                // Keys are account IDs; reading KontoUpdDictionary may load it first, then one
                // query runs per key and IDs with no matching Konto are skipped, so the result may
                // be shorter than the key count.
                foreach (int id in this.KontoUpdDictionary.Keys)
                {
                    Konto k = (from kto in SqlDatabase.Instance.Konten
                               where kto.ID == id
                               select kto).FirstOrDefault();

                    if (k != null)
                        konten.Add(k);
                }
                return konten;
            }
            else
                return null;
        }

        /// <summary>
        /// Equality is by ID alone, so two unsaved users with ID 0 compare equal. GetHashCode
        /// matches it.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Benutzer)
            {
                Benutzer user = (Benutzer)obj;
                if (user.ID == this.ID)
                    return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return ID;
        }
    }
}
