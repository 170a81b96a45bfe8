/*
 * Maps one stored row that ties an IdBenutzer and a KontoId to an UpdListe string, with a
 * row-version column for change tracking.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using KellermanSoftware.NinjaDatabasePro;

namespace Data.BusinessObjects
{
    [Table]
    public class KontoUpdDictionary : BusinessObject
    {
        /// <summary>
        /// IsVersion marks a column that the database updates on every write. LINQ to SQL compares
        /// it on update and reports a conflict if the row changed since it was read.
        /// </summary>
        [Column(IsVersion = true)]
        private Binary version;
        private int _id;
        private int _idBenutzer;
        private int _kontoId;
        private string _updListe;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert, DbType = "INT NOT NULL Identity", CanBeNull = false)]
        public int ID
        {
            get { return _id; }
            set { RaisePropertyChanging(GetMemberName(() => ID)); _id = value; }
        }

        [Column]
        public int IdBenutzer
        {
            get { return _idBenutzer; }
            set { RaisePropertyChanging(GetMemberName(() => IdBenutzer)); _idBenutzer = value; }
        }

        [Column]
        public int KontoId
        {
            get { return _kontoId; }
            set { RaisePropertyChanging(GetMemberName(() => KontoId)); _kontoId = value; }
        }

        [Column]
        public string UpdListe
        {
            get { return _updListe; }
            // UpdListe is stored as one string, exactly as given.
            set { RaisePropertyChanging(GetMemberName(() => UpdListe)); _updListe = value; }
        }
    }
}
