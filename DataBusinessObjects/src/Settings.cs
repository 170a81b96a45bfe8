/*
 * Maps a settings row to a LINQ to SQL table with a generated ID, a nullable image key and an int
 * image counter, each setter raising PropertyChanging before its field changes; SchemaUpdate adds
 * the two image columns to databases older than schema version 4.
 */
using Microsoft.Phone.Data.Linq;
using System.Data.Linq.Mapping;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Application settings row. ImageKey encrypts the stored photos, and ImageCounter numbers
    /// their files.
    /// </summary>
    [Table]
    public class Settings : BusinessObject
    {
        private int _id;
        private string _imageKey;
        private int _imageCounter;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert, DbType = "INT NOT NULL Identity", CanBeNull = false)]
        public int ID
        {
            get { return _id; }
            set { RaisePropertyChanging(GetMemberName(() => ID)); _id = value; }
        }

        [Column(CanBeNull = true)]
        public string ImageKey
        {
            get { return _imageKey; }
            set { RaisePropertyChanging(GetMemberName(() => ImageKey)); _imageKey = value; }
        }

        [Column]
        public int ImageCounter
        {
            get { return _imageCounter; }
            // An int, so a row where the counter was never set holds 0.
            set { RaisePropertyChanging(GetMemberName(() => ImageCounter)); _imageCounter = value; }
        }

        /// <summary>
        /// Databases below schema version 4 lack the image columns.
        /// </summary>
        public static void SchemaUpdate(DatabaseSchemaUpdater updater)
        {
            if (updater.DatabaseSchemaVersion < 4)
            {
                // Both columns are added in one step, and their names must match the property
                // names exactly.
                updater.AddColumn<Settings>("ImageKey");
                updater.AddColumn<Settings>("ImageCounter");
            }
        }
    }
}
