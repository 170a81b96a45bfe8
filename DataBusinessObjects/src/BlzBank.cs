/*
 * Maps a bank-code record to a LINQ to SQL table and gives it a display text. Each mapped setter
 * calls RaisePropertyChanging with the property name before it stores the new value, so the
 * inherited notification runs while the old value is still in place. BlzBankUeberweisung copies
 * the data of an existing record and shows only the bank code as its text.
 */
using System;
using KellermanSoftware.NinjaDatabasePro;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Data.BusinessObjects
{
    [Table]
    public class BlzBank : BusinessObject
    {
        #region Private-Felder
        [IgnoreColumn]
        private int _id;

        private string _blz;

        private string _bankName;
        #endregion

        #region Öffentliche Eigenschaften
        /// <summary>
        /// The database generates this key and writes it back into ID on insert, so a new record
        /// reads 0 until it is submitted.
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
        public string BLZ
        {
            get
            {
                return _blz;
            }
            set
            {
                RaisePropertyChanging("BLZ");
                _blz = value;
            }
        }

        [Column]
        public string BankName
        {
            get
            {
                return _bankName;
            }
            set
            {
                RaisePropertyChanging("BankName");
                _bankName = value;
            }
        }

        private string _bic;

        [Column]
        public string BIC
        {
            get
            {
                return _bic;
            }
            set
            {
                RaisePropertyChanging("BIC");
                _bic = value;
            }
        }

        private bool _useInKea;

        [Column]
        public bool UseInKea
        {
            get
            {
                return _useInKea;
            }
            set
            {
                RaisePropertyChanging("UseInKea");
                _useInKea = value;
            }
        }

        /// <summary>
        /// Gives the same text as ToString, as a property that can be bound. BLZ "12345678" with
        /// BankName "Testbank" gives "12345678 - Testbank", and a null BankName leaves "12345678 -
        /// ".
        /// </summary>
        public string BLZAndBankname
        {
            get
            {
                return String.Format("{0} - {1}", this.BLZ, this.BankName);
            }
        }

        public override string ToString()
        {
            return String.Format("{0} - {1}", this.BLZ, this.BankName);
        }

        #endregion

    }

    public class BlzBankUeberweisung : BlzBank
    {
        /// <summary>
        /// Copies BankName, BLZ, BIC and UseInKea but not ID, so the copy keeps ID 0 and is not
        /// tied to the source row's key.
        /// </summary>
        public BlzBankUeberweisung(BlzBank blzbank)
        {
            BankName = blzbank.BankName;
            BLZ = blzbank.BLZ;
            BIC = blzbank.BIC;
            UseInKea = blzbank.UseInKea;
        }

        /// <summary>
        /// Shows only the bank code, e.g. "12345678", where the base class shows both code and
        /// name.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}", BLZ);
        }
    }
}
