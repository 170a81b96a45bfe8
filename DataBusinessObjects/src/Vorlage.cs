/*
 * Stores one template record. Payee, bank details, amount text, purpose and dates are table-mapped
 * properties, while Erstmalig, Letztmalig and Turnus carry [IgnoreColumn] instead of [Column].
 * Setters call RaisePropertyChanging before and RaisePropertyChanged after each store, ID
 * included. Empfaenger and Verwendungszweck are the exception: they skip null and unchanged
 * values, so they never become null through their setters and fire no events for a repeated value.
 */
using System;
using System.Data.Linq.Mapping;
using KellermanSoftware.NinjaDatabasePro;

namespace Data.BusinessObjects
{
    [Table()]
    public class Vorlage : BusinessObject
    {
        private int _id;
        /// <summary>
        /// Starts empty, and the setter ignores null, so assignments through Empfaenger can never
        /// make it null.
        /// </summary>
        private string _empfaengerName = string.Empty;
        private string _bankName;
        private string _blz;
        private string _kontonummer;
        private string _iban;
        private string _bic;
        /// <summary>
        /// Betrag is kept as text, so no number format or range is enforced here.
        /// </summary>
        private string _betrag;
        private string _verwendungszweck = string.Empty;
        /// <summary>
        /// Ausfuehrungsdatum, LetzteAenderung and Erstmalig default to the local time at
        /// construction. Erstmalig has no [Column], so it keeps that time unless code sets it.
        /// </summary>
        private DateTime _ausfuehrungsdatum = DateTime.Now;
        private DateTime _letzteAenderung = DateTime.Now;
        private DateTime _erstmalig = DateTime.Now;
        /// <summary>
        /// Letztmalig starts at a fixed date rather than the current time.
        /// </summary>
        private DateTime _letztmalig = new DateTime(2010, 1, 1);
        private int _turnus;

        /// <summary>
        /// The database generates this key and writes it back on insert, and the setter tells
        /// bindings on ID of the new value.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert, DbType = "INT NOT NULL Identity", CanBeNull = false)]
        public int ID
        {
            get { return this._id; }
            set { this.RaisePropertyChanging(GetMemberName(() => ID)); this._id = value; this.RaisePropertyChanged(GetMemberName(() => ID)); }
        }

        [Column] // Namen in unseren DBs behalten-> Normalerweise muesste man Column (name = "Empfaenger..... eingeben).
        public string Empfaenger
        {
            get { return this._empfaengerName; }
            set
            {
                // Both checks must pass. Setting null, or the same text again, leaves the field
                // and the events untouched: setting "A" and then "A" raises nothing the second
                // time.
                if ((value != null) &&
                    (this._empfaengerName != value))
                {
                    this.RaisePropertyChanging(GetMemberName(() => Empfaenger));
                    this._empfaengerName = value;
                    this.RaisePropertyChanged(GetMemberName(() => Empfaenger));
                }
            }
        }

        [Column]
        public string BankName
        {
            get { return this._bankName; }
            set
            {
                // Unlike Empfaenger, this setter raises both events even when the new value equals
                // the old one.
                this.RaisePropertyChanging(GetMemberName(() => BankName));
                this._bankName = value;
                this.RaisePropertyChanged(GetMemberName(() => BankName));
            }
        }

        [Column]
        public string Blz
        {
            get { return this._blz; }
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => Blz));
                this._blz = value;
                this.RaisePropertyChanged(GetMemberName(() => Blz));
            }
        }

        [Column]
        public string Kontonummer
        {
            get { return this._kontonummer; }
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => Kontonummer));
                this._kontonummer = value;
                this.RaisePropertyChanged(GetMemberName(() => Kontonummer));
            }
        }

        [Column]
        public string Iban
        {
            get { return this._iban; }
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => Iban));
                this._iban = value;
                this.RaisePropertyChanged(GetMemberName(() => Iban));
            }
        }

        [Column]
        public string Bic
        {
            get { return this._bic; }
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => Bic));
                this._bic = value;
                this.RaisePropertyChanged(GetMemberName(() => Bic));
            }
        }

        [Column]
        public string Betrag
        {
            get { return this._betrag; }
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => Betrag));
                this._betrag = value;
                this.RaisePropertyChanged(GetMemberName(() => Betrag));
            }
        }

        [Column]
        public string Verwendungszweck
        {
            get { return this._verwendungszweck; }
            set
            {
                // Uses the same guard as Empfaenger. Null is ignored, so clearing the purpose
                // means setting an empty string, not null.
                if ((value != null) &&
                    (this._verwendungszweck != value))
                {
                    this.RaisePropertyChanging(GetMemberName(() => Verwendungszweck));
                    this._verwendungszweck = value;
                    this.RaisePropertyChanged(GetMemberName(() => Verwendungszweck));
                }
            }
        }

        [Column]
        public DateTime Ausfuehrungsdatum
        {
            get { return this._ausfuehrungsdatum; }
            // No check ties Ausfuehrungsdatum to Erstmalig or Letztmalig. Any DateTime is stored.
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => Ausfuehrungsdatum));
                this._ausfuehrungsdatum = value;
                this.RaisePropertyChanged(GetMemberName(() => Ausfuehrungsdatum));
            }
        }

        [Column]
        public DateTime LetzteAenderung
        {
            get { return this._letzteAenderung; }
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => LetzteAenderung));
                // The other setters do not touch LetzteAenderung. It changes only when assigned
                // here.
                this._letzteAenderung = value;
                this.RaisePropertyChanged(GetMemberName(() => LetzteAenderung));
            }
        }

        [IgnoreColumn]
        public DateTime Erstmalig
        {
            get { return this._erstmalig; }
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => Erstmalig));
                this._erstmalig = value;
                this.RaisePropertyChanged(GetMemberName(() => Erstmalig));
            }
        }

        [IgnoreColumn]
        public DateTime Letztmalig
        {
            get { return this._letztmalig; }
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => Letztmalig));
                this._letztmalig = value;
                this.RaisePropertyChanged(GetMemberName(() => Letztmalig));
            }
        }

        /// <summary>
        /// Turnus is a plain int that defaults to 0. Nothing in this class gives its values a
        /// meaning.
        /// </summary>
        [IgnoreColumn]
        public int Turnus
        { 
            get { return this._turnus; }
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => Turnus));
                this._turnus = value;
                this.RaisePropertyChanged(GetMemberName(() => Turnus));
            }
        }
    }
}
