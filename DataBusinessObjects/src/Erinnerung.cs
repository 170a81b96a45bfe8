/*
 * Stores one reminder row with a name, a point in time and an IDSettings value, mapped to a table
 * through LINQ to SQL attributes.
 */
using System;
using System.Data.Linq.Mapping;
using KellermanSoftware.NinjaDatabasePro;

namespace Data.BusinessObjects
{
    [Table()]
    public class Erinnerung : BusinessObject
    {
        private int _id;
        /// <summary>
        /// Starts as an empty string, so a new reminder's name is not null unless null is assigned.
        /// </summary>
        private string _erinnerungName = string.Empty;
        private int _idsettings;
        private DateTime _erinnerungZeitpunkt;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert, DbType = "INT NOT NULL Identity", CanBeNull = false)]
        public int ID
        {
            get { return this._id; }
            set { this.RaisePropertyChanging(GetMemberName(() => ID)); this._id = value; }
        }

        /// <summary>
        /// Declared INT NOT NULL, so the column always holds a value. An unset IDSettings is saved
        /// as 0.
        /// </summary>
        [Column(DbType = "INT NOT NULL")]
        public int IDSettings
        {
            get { return this._idsettings; }
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => IDSettings));
                this._idsettings = value;
            }
        }

        [Column]
        public string ErinnerungName
        {
            get { return this._erinnerungName; }
            set
            {
                // The name and time setters raise the changed event after storing, while ID and
                // IDSettings raise only the changing event.
                this.RaisePropertyChanging(GetMemberName(() => ErinnerungName));
                this._erinnerungName = value;
                this.RaisePropertyChanged(GetMemberName(() => ErinnerungName));
            }
        }

        [Column]
        public DateTime ErinnerungZeitpunkt
        {
            get { return this._erinnerungZeitpunkt; }
            set
            {
                this.RaisePropertyChanging(GetMemberName(() => ErinnerungZeitpunkt));
                this._erinnerungZeitpunkt = value;
                this.RaisePropertyChanged(GetMemberName(() => ErinnerungZeitpunkt));
            }
        }
    }
}
