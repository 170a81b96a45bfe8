/*
 * Maps a single banner row to a LINQ to SQL table and reads it back. Each mapped property calls
 * RaisePropertyChanging from the BusinessObject base with its own name before storing the new
 * value, so the change is announced while the old value is still in place. The static GetBanner
 * queries the shared SqlDatabase instance and falls back to a fresh, unsaved instance when the
 * database is disposed or the table is empty.
 */
#region Using directives
using System;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Security.Cryptography;
using KellermanSoftware.NinjaDatabasePro;
#endregion
namespace Data.BusinessObjects
{
    /// <summary>
    /// Übernimmt alle Banner-Informationen aus "Widgets".
    /// </summary>
    [Table]
    public class Banner : BusinessObject
    {
        /// <summary>
        /// Ignore this field when inserting, updating and deleting
        /// </summary>
        [IgnoreColumnAttribute]
        private int _id;
        /// <summary>
        /// The zero and false defaults are what the fallback instance from GetBanner carries when
        /// no row exists, and the string fields start as null.
        /// </summary>
        private long _idBanner = 0;
        private long _zaehlerId = 0;
        private long _idWidget = 0;
        private string _bannerBlz;
        private int _bannerBlob;
        private int _bannerBlob2;
        private string _link;
        private bool _delete = false;
        private int _version = 0;

        /// <summary>
        /// The database assigns the identity value, and AutoSync.OnInsert copies it back into ID
        /// after an insert is submitted, so a new instance reads 0 until then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int ID { get { return _id; } set { RaisePropertyChanging("ID"); _id = value; } }

        [Column]
        public long IdBanner { get { return _idBanner; } set { RaisePropertyChanging("IdBanner"); _idBanner = value; } }

        [Column]
        public long ZaehlerId { get { return _zaehlerId; } set { RaisePropertyChanging("ZaehlerId"); _zaehlerId = value; } }

        [Column]
        public long IdWidget { get { return _idWidget; } set { RaisePropertyChanging("IdWidget"); _idWidget = value; } }

        [Column]
        public string BannerBlz { get { return _bannerBlz; } set { RaisePropertyChanging("BannerBlz"); _bannerBlz = value; } }

        [Column]
        public int BannerBlob { get { return _bannerBlob; } set { RaisePropertyChanging("BannerBlob"); _bannerBlob = value; } }

        [Column]
        public int BannerBlob2 { get { return _bannerBlob2; } set { RaisePropertyChanging("BannerBlob2"); _bannerBlob2 = value; } }

        [Column]
        public string Link { get { return _link; } set { RaisePropertyChanging("Link"); _link = value; } }

        [Column]
        public bool Delete { get { return _delete; } set { RaisePropertyChanging("Delete"); _delete = value; } }

        [Column]
        public int Version { get { return _version; } set { RaisePropertyChanging("Version"); _version = value; } }

        /// <summary>
        /// Holt sich das aktuelle FinTS-Banner aus der Datenbank.
        /// Gibt es kein Banner, wird eine leere Banner-Instanz erstellt
        /// </summary>
        /// <returns>Banner</returns>
        public static Banner GetBanner()
        {
            // Checking Disposed first keeps the query off a database that has been torn down; in
            // that case the caller gets an empty instance, the same as for an empty table.
            if (!SqlDatabase.Disposed)
            {
                // There is no ordering, so with several rows the result is whichever row the query
                // yields first.
                Banner found = SqlDatabase.Instance.Banner.FirstOrDefault();

                if (found != null)
                    return found;
            }
            return new Banner();
        }
    }
}
