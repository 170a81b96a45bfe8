/*
 * Stores one medium row for a user and gives it value equality by Name. Equals, GetHashCode and
 * ToString read only Name, so collections and lookups treat two objects with the same Name as one,
 * whatever their ID or other fields.
 */
using System;
using System.Data.Linq.Mapping;
using KellermanSoftware.NinjaDatabasePro;

namespace Data.BusinessObjects
{
    [Table]
    public class TanMedium : BusinessObject
    {
        [IgnoreColumn]
        private int _id;
        private int _idBenutzer;
        private string _name;
        private string _phone;
        private string _phoneHide;
        private string _tanMediumKlasse;
        /// <summary>
        /// Active is a plain stored flag. Nothing here switches other media off when one is set.
        /// </summary>
        private Boolean _active;

        [IgnoreColumn]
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
        public string Name
        {
            get { return _name; }
            set { RaisePropertyChanging(GetMemberName(() => Name)); _name = value; }
        }

        [Column]
        public string Phone
        {
            get { return _phone; }
            set { RaisePropertyChanging(GetMemberName(() => Phone)); _phone = value; }
        }

        [Column]
        public string PhoneHide
        {
            get { return _phoneHide; }
            set { RaisePropertyChanging(GetMemberName(() => PhoneHide)); _phoneHide = value; }
        }

        [Column]
        public string TanMediumKlasse
        {
            get { return _tanMediumKlasse; }
            set { RaisePropertyChanging(GetMemberName(() => TanMediumKlasse)); _tanMediumKlasse = value; }
        }

        [Column]
        public Boolean Active
        {
            get { return _active; }
            set { RaisePropertyChanging(GetMemberName(() => Active)); _active = value; }
        }

        public override bool Equals(object obj)
        {
            // Any TanMedium, including a subclass instance, with an equal Name matches. Two
            // objects whose Names are both null also compare equal, while null or another type
            // gives false.
            if (obj is TanMedium)
            {
                if (((TanMedium)obj).Name == Name)
                    return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // A null Name hashes to 0, which keeps the hash in step with Equals, where null Names
            // match.
            return Name == null ? 0 : Name.GetHashCode();
        }

        public override string ToString()
        {
            // Returns Name as it is, which may be null.
            return Name;
        }
    }
}
