/*
 * Maps depot holdings to two LINQ to SQL tables: DepotBestandPosten rows whose security data is
 * kept as text, and DepotBestandUnterposten rows that carry IdKonto and IDPosten numbers. Mapped
 * setters call RaisePropertyChanging before they store a value, while the in-memory Unterposten
 * list raises RaisePropertyChanged after it stores one. Static Find methods look up a posten in
 * SqlDatabase.Instance by the Id of a MiniDepotBestandPosten or the ID of a SearchItem. Both
 * classes add their table through SchemaUpdate when the database schema version is below 4.
 */
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Xml.Serialization;
using KellermanSoftware.NinjaDatabasePro;
using Microsoft.Phone.Data.Linq;

namespace Data.BusinessObjects
{

    [Table]
    public class DepotBestandPosten : BusinessObject
    {
        #region Private-Felder

        private int _id;

        private int _idKonto;

        /// <summary>
        /// Kennnummer and Bezeichnung start as null, like FilterString further down. The other text
        /// fields start as empty strings, so a new posten reads back null only for these three.
        /// </summary>
        private string _kennnummer;
        private string _bezeichnung;
        private string _stueckzahl = string.Empty;
        private string _kurs = string.Empty;
        private string _kurswaehrung = string.Empty;
        private string _kursDatum = string.Empty;
        private string _nominalerWert = string.Empty;
        private string _boersenPlatz = string.Empty;

        /// <summary>
        /// This list has no Column attribute on its property, so it is neither stored nor loaded
        /// with the row. It stays null until code assigns it.
        /// </summary>
        private List<DepotBestandUnterposten> _unterposten;

        private string _depotWaehrung = string.Empty;

        private string _landDesEmittenten = string.Empty;

        private string _zinssatz = string.Empty;

        private string _filterString;

        #endregion

        #region Öffentliche Eigenschaften

        /// <summary>
        /// Generated by the database and synced back on insert. Both Find methods match on this
        /// value.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity",
         CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                RaisePropertyChanging("Id");
                _id = value;
            }
        }

        /// <summary>
        /// A plain int column; nothing in this class checks that it refers to an existing account
        /// row.
        /// </summary>
        [Column]
        public int IdKonto
        {
            get
            {
                return _idKonto;
            }
            set
            {
                RaisePropertyChanging("IdKonto");
                _idKonto = value;
            }
        }

        [Column]
        public string Kennnummer
        {
            get
            {
                return _kennnummer;
            }
            set
            {
                RaisePropertyChanging("Kennnummer");
                _kennnummer = value;
            }
        }

        [Column]
        public string Bezeichnung
        {
            get
            {
                return _bezeichnung;
            }
            set
            {
                RaisePropertyChanging("Bezeichnung");
                _bezeichnung = value;
            }
        }

        /// <summary>
        /// Stueckzahl, Kurs, KursWaehrung and KursDatum are stored exactly as given; nothing here
        /// parses or validates them.
        /// </summary>
        [Column]
        public string Stueckzahl
        {
            get
            {
                return _stueckzahl;
            }
            set
            {
                RaisePropertyChanging("Stueckzahl");
                _stueckzahl = value;
            }
        }

        [Column]
        public string Kurs
        {
            get
            {
                return _kurs;
            }
            set
            {
                RaisePropertyChanging("Kurs");
                _kurs = value;
            }
        }

        [Column]
        public string KursWaehrung
        {
            get
            {
                return _kurswaehrung;
            }
            set
            {
                RaisePropertyChanging("KursWaehrung");
                _kurswaehrung = value;
            }
        }

        [Column]
        public string KursDatum
        {
            get
            {
                return _kursDatum;
            }
            set
            {
                RaisePropertyChanging("KursDatum");
                _kursDatum = value;
            }
        }

        /// <summary>
        /// The getter returns the stored text with every "." replaced by ",", so a stored "1000.50"
        /// reads as "1000,50". The setter stores the value unchanged.
        /// </summary>
        [Column]
        public string NominalerWert
        {
            get
            {
                return _nominalerWert.Replace(".", ",");
            }
            set
            {
                RaisePropertyChanging("NominalerWert");
                _nominalerWert = value;
            }
        }

        /// <summary>
        /// Reads the field directly, so the dot is not replaced: "1000.50" gives "1000.50 EUR". The
        /// suffix is always "EUR", whatever DepotWaehrung holds, and the property is not a column.
        /// </summary>
        public string NominalerWertMitWaehrung
        {
            get
            {
                return string.Format("{0} {1}", _nominalerWert, "EUR");
            }
        }

        [Column]
        public string BoersenPlatz
        {
            get
            {
                return _boersenPlatz;
            }
            set
            {
                RaisePropertyChanging("BoersenPlatz");
                _boersenPlatz = value;
            }
        }


        /// <summary>
        /// Unlike the mapped properties, this setter stores first and then raises PropertyChanged,
        /// so handlers see the new list.
        /// </summary>
        public List<DepotBestandUnterposten> Unterposten
        {
            get
            {
                return _unterposten;
            }
            set
            {
                _unterposten = value;
                RaisePropertyChanged("Unterposten");
            }
        }

        /// <summary>
        /// Stored as given. NominalerWertMitWaehrung does not read it.
        /// </summary>
        [Column]
        public string DepotWaehrung
        {
            get
            {
                return _depotWaehrung;
            }
            set
            {
                RaisePropertyChanging("DepotWaehrung");
                _depotWaehrung = value;
            }
        }

        [Column]
        public string LandDesEmittenten
        {
            get
            {
                return _landDesEmittenten;
            }
            set
            {
                RaisePropertyChanging("LandDesEmittenten");
                _landDesEmittenten = value;
            }
        }


        [Column]
        public string Zinssatz
        {
            get
            {
                return _zinssatz;
            }
            set
            {
                RaisePropertyChanging("Zinssatz");
                _zinssatz = value;
            }
        }

        /// <summary>
        /// Starts as null, unlike most text fields of this class.
        /// </summary>
        [Column]
        public string FilterString
        {
            get
            {
                return _filterString;
            }
            set
            {
                RaisePropertyChanging("FilterString");
                _filterString = value;
            }
        }

        #endregion
        /// <summary>
        /// Returns the first stored posten whose Id equals the mini posten's Id, or null when no
        /// row matches.
        /// </summary>
        public static DepotBestandPosten Find(MiniDepotBestandPosten miniposten)
        {
            return SqlDatabase.Instance.DepotBestandPostens.FirstOrDefault(p => p.Id == miniposten.Id);
        }

        /// <summary>
        /// Same lookup by Id, keyed by the SearchItem's ID; returns null when nothing matches.
        /// </summary>
        public static DepotBestandPosten Find(SearchItem searchitem)
        {
            return SqlDatabase.Instance.DepotBestandPostens.FirstOrDefault(p => p.Id == searchitem.ID);
        }

        /// <summary>
        /// Adds the table only when the existing database schema version is below 4. A database at
        /// version 3 gets the table, while one at 4 or higher is left unchanged.
        /// </summary>
        public static void SchemaUpdate(DatabaseSchemaUpdater updater)
        {
            if (updater.DatabaseSchemaVersion < 4)
                updater.AddTable<DepotBestandPosten>();
        }
    }


    /// <summary>
    /// Sub-entries are kept in their own table. They are related to a posten and an account only
    /// through the IDPosten and IdKonto int values, which nothing here checks. They reach
    /// DepotBestandPosten.Unterposten only when code fills that list.
    /// </summary>
    [Table]
    public class DepotBestandUnterposten : BusinessObject
    {
        #region Private-Felder
        private int _id;

        private int _idKonto;

        private int _idPosten;

        /// <summary>
        /// Qualifier starts as null; the other text fields of this class start as empty strings.
        /// </summary>
        private string _qualifier;

        private string _stueckzahlTyp = string.Empty;

        private string _saldoCode = string.Empty;

        private string _saldo = string.Empty;

        private string _depotstelle = string.Empty;

        private string _depotschluessel = string.Empty;

        /// <summary>
        /// A single char column that defaults to the digit '0', not to '\0'.
        /// </summary>
        private char _verwahrart = '0';

        private string _lagerstelle = string.Empty;
        
        private string _sperreBis = string.Empty;

        private string _zusatzvermerke1 = string.Empty;

        private string _zusatzvermerke2 = string.Empty;

        #endregion

        #region Öffentliche Eigenschaften

        /// <summary>
        /// Database-generated key, synced back on insert; 0 until submitted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity",
         CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                RaisePropertyChanging("ID");
                _id = value;
            }
        }

        [Column]
        public int IdKonto
        {
            get
            {
                return _idKonto;
            }
            set
            {
                RaisePropertyChanging("IdKonto");
                _idKonto = value;
            }
        }

        [Column]
        public int IDPosten
        {
            get
            {
                return _idPosten;
            }
            set
            {
                RaisePropertyChanging("IDPosten");
                _idPosten = value;
            }
        }

        [Column]
        public string Qualifier
        {
            get
            {
                return _qualifier;
            }
            set
            {
                RaisePropertyChanging("Qualifier");
                _qualifier = value;
            }
        }

        [Column]
        public string StueckzahlTyp
        {
            get
            {
                return _stueckzahlTyp;
            }
            set
            {
                RaisePropertyChanging("StueckzahlTyp");
                _stueckzahlTyp = value;
            }
        }

        [Column]
        public string SaldoCode
        {
            get
            {
                return _saldoCode;
            }
            set
            {
                RaisePropertyChanging("SaldoCode");
                _saldoCode = value;
            }
        }

        [Column]
        public string Saldo
        {
            get
            {
                return _saldo;
            }
            set
            {
                RaisePropertyChanging("Saldo");
                _saldo = value;
            }
        }

        [Column]
        public string Depotstelle
        {
            get
            {
                return _depotstelle;
            }
            set
            {
                RaisePropertyChanging("Depotstelle");
                _depotstelle = value;
            }
        }

        [Column]
        public string Depotschluessel
        {
            get
            {
                return _depotschluessel;
            }
            set
            {
                RaisePropertyChanging("Depotschluessel");
                _depotschluessel = value;
            }
        }

        [Column]
        public char Verwahrart
        {
            get
            {
                return _verwahrart;
            }
            set
            {
                RaisePropertyChanging("Verwahrart");
                _verwahrart = value;
            }
        }

        [Column]
        public string Lagerstelle
        {
            get
            {
                return _lagerstelle;
            }
            set
            {
                RaisePropertyChanging("Lagerstelle");
                _lagerstelle = value;
            }
        }

        [Column]
        public string SperreBis
        {
            get
            {
                return _sperreBis;
            }
            set
            {
                RaisePropertyChanging("SperreBis");
                _sperreBis = value;
            }
        }

        [Column]
        public string Zusatzvermerke1
        {
            get
            {
                return _zusatzvermerke1;
            }
            set
            {
                RaisePropertyChanging("Zusatzvermerke1");
                _zusatzvermerke1 = value;
            }
        }

        [Column]
        public string Zusatzvermerke2
        {
            get
            {
                return _zusatzvermerke2;
            }
            set
            {
                RaisePropertyChanging("Zusatzvermerke2");
                _zusatzvermerke2 = value;
            }
        }

        #endregion
        /// <summary>
        /// Uses the same threshold of 4 as DepotBestandPosten, so both tables are added in the same
        /// schema step.
        /// </summary>
        public static void SchemaUpdate(DatabaseSchemaUpdater updater)
        {
            if (updater.DatabaseSchemaVersion < 4)
                updater.AddTable<DepotBestandUnterposten>();
        }
    }
}
