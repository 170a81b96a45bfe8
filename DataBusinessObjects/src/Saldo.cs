/*
 * Maps an account balance row to a LINQ to SQL table with a non-unique index on IDKonto, so many
 * balances may belong to one account. Each setter calls the inherited RaisePropertyChanging before
 * storing its value. Only Datum and Wert also call RaisePropertyChanged afterwards, so only those
 * two report a completed change. The version field lets LINQ to SQL detect rows that were changed
 * elsewhere between load and submit.
 */
using Microsoft.Phone.Data.Linq.Mapping;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using KellermanSoftware.NinjaDatabasePro;


namespace Data.BusinessObjects
{
    /// <summary>
    /// Repräsentiert einen Kontostand.
    /// </summary>
    [Table()]
    [Index(Columns = "IDKonto", IsUnique = false, Name = "IDKonto")]
    public class Saldo : BusinessObject
    {
        #region *** Members ***
        /// <summary>
        /// Row version column that LINQ to SQL compares on update and delete for optimistic
        /// concurrency; no member of this class assigns it.
        /// </summary>
        [Column(IsVersion = true)]
        private Binary version;

        [IgnoreColumn]
        private int _id;

        [IgnoreColumn]
        private int _idkonto;

        private Data.BusinessObjects.SaldoTyp _saldoTyp;

        private System.DateTime _datum = new System.DateTime(2011, 1, 1);

        private bool _istSoll;

        private double _wert;

        private string _waehrung;
        #endregion
        #region *** Constructors ***
        public Saldo()
            : base()
        {
        }
        #endregion
        #region *** Properties ***
        /// <summary>
        /// Identity primary key generated by the database; AutoSync.OnInsert copies the generated
        /// value back into ID after insert, so a fresh object keeps ID 0 until it is submitted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        [IgnoreColumn]
        public int ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this.RaisePropertyChanging("ID");
                this._id = value;
            }
        }
        /// <summary>
        /// Account key; the non-unique index declared on the class covers this column.
        /// </summary>
        [IgnoreColumn]
        [Column(DbType = "INT NOT NULL")]
        public int IDKonto
        {
            get
            {
                return _idkonto;
            }
            set
            {
                this.RaisePropertyChanging("IDKonto");
                this._idkonto = value;
            }
        }
        [Column()]
        public SaldoTyp SaldoTyp
        {
            get
            {
                return this._saldoTyp;
            }
            set
            {
                this.RaisePropertyChanging("SaldoTyp");
                this._saldoTyp = value;
            }
        }
        [Column()]
        public System.DateTime Datum
        {
            get
            {
                return this._datum;
            }
            // Datum raises both the changing and the changed notification, so bindings on it
            // refresh when it is set.
            set
            {
                this.RaisePropertyChanging("Datum");
                this._datum = value;
                this.RaisePropertyChanged("Datum");
            }
        }
        [Column()]
        public bool IstSoll
        {
            get
            {
                return this._istSoll;
            }
            set
            {
                this.RaisePropertyChanging("IstSoll");
                this._istSoll = value;
            }
        }
        [Column()]
        public double Wert
        {
            get
            {
                return this._wert;
            }
            // Like Datum, Wert sends a changed notification after storing the value; the other
            // setters send only the changing one.
            set
            {
                this.RaisePropertyChanging("Wert");
                this._wert = value;
                this.RaisePropertyChanged("Wert");
            }
        }
        [Column()]
        public string Waehrung
        {
            get
            {
                return this._waehrung;
            }
            set
            {
                this.RaisePropertyChanging("Waehrung");
                this._waehrung = value;
            }
        }
        #endregion
    }
}
