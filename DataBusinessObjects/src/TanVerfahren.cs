/*
 * Maps one TAN method row with a generated ID, the user link IdBenutzer, a Code and a name; every
 * setter raises PropertyChanging before its field changes, so LINQ to SQL can track the edit.
 */
using System.Data.Linq.Mapping;

namespace Data.BusinessObjects
{
    /// <summary>
    /// TAN method of one user, linked by IdBenutzer and matched by Code.
    /// </summary>
    [Table]
    public class TanVerfahren : BusinessObject
    {
        private int _id;
        private int _idBenutzer;
        private string _code;
        private string _tanVerfahrenName;

        /// <summary>
        /// With no version column in this class, LINQ to SQL detects conflicting updates by
        /// comparing the original column values instead.
        /// </summary>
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
        public string Code
        {
            get { return _code; }
            set { RaisePropertyChanging(GetMemberName(() => Code)); _code = value; }
        }

        [Column]
        public string TanVerfahrenName
        {
            get { return _tanVerfahrenName; }
            set { RaisePropertyChanging(GetMemberName(() => TanVerfahrenName)); _tanVerfahrenName = value; }
        }
    }
}
