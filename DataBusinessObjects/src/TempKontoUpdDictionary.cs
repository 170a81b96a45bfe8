/*
 * Maps rows that pair IdBenutzer and Identifizierer with an UpdListe string, using a generated ID
 * and a version column; each setter raises PropertyChanging before its field changes.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Stores one UpdListe string per user and account identifier while the account has no ID yet.
    /// </summary>
    [Table]
    public class TempKontoUpdDictionary : BusinessObject
    {
        /// <summary>
        /// Compared by LINQ to SQL on update and delete, so a row changed after it was read makes
        /// SubmitChanges throw ChangeConflictException.
        /// </summary>
        [Column(IsVersion = true)]
        private Binary version;
        private int _id;
        private int _idBenutzer;
        private string _identifizierer;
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

        /// <summary>
        /// The class puts no unique constraint on IdBenutzer with Identifizierer, so keeping one
        /// row per pair rests on the code that inserts rows.
        /// </summary>
        [Column]
        public string Identifizierer
        {
            get { return _identifizierer; }
            set { RaisePropertyChanging(GetMemberName(() => Identifizierer)); _identifizierer = value; }
        }

        [Column]
        public string UpdListe
        {
            get { return _updListe; }
            set { RaisePropertyChanging(GetMemberName(() => UpdListe)); _updListe = value; }
        }
    }
}
