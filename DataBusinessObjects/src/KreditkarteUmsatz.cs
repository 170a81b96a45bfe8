/*
 * Maps one credit card turnover to a LINQ to SQL table row. Each mapped property keeps its value
 * in a private field and raises PropertyChanging before that field is overwritten, so the data
 * context can note the old state first. Six optional image paths and six thumbnail paths sit
 * beside the booking data. PhotosAttached reads the image paths, DeletePhotosOnUmsatz hands all
 * twelve paths to SqlDatabase.DeleteImage, and SchemaUpdate adds their columns to databases older
 * than schema version 4. A private version column lets LINQ to SQL detect rows that changed after
 * they were read.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using Microsoft.Phone.Data.Linq;

namespace Data.BusinessObjects
{
    /// <summary>
    /// A credit card turnover of an account, linked by IDKonto.
    /// </summary>
    [Table]
    public class KreditkarteUmsatz : BusinessObject
    {
        /// <summary>
        /// Set and read only by LINQ to SQL, which compares it on update and delete; a row written
        /// elsewhere after this object was read makes SubmitChanges throw ChangeConflictException
        /// instead of being overwritten.
        /// </summary>
        [Column(IsVersion = true)]
        private Binary version;
        private int _id;
        private int _idKonto;
        private DateTime _belegDatum;
        private DateTime _buchungsDatum;
        private double _buchungsBetrag;
        private double _originalBetrag;
        private string _buchungsReferenz;
        private string _transaktionsBeschreibung;
        private bool _abgerechnet;
        private bool _neuerUmsatz;
        private string _image1File;
        private string _image2File;
        private string _image3File;
        private string _image4File;
        private string _image5File;
        private string _image6File;
        private string _image1ThumbnailFile;
        private string _image2ThumbnailFile;
        private string _image3ThumbnailFile;
        private string _image4ThumbnailFile;
        private string _image5ThumbnailFile;
        private string _image6ThumbnailFile;

        /// <summary>
        /// Generated by the database: a new turnover keeps 0 here until its insert is submitted,
        /// when AutoSync.OnInsert copies the generated identity back into this property.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int ID
        {
            get { return _id; }
            // Every setter raises PropertyChanging before the assignment, even when the new value
            // equals the old one, so the change tracker sees the old state; only NeuerUmsatz also
            // raises PropertyChanged.
            set { RaisePropertyChanging(GetMemberName(() => ID)); _id = value; }
        }

        /// <summary>
        /// A plain int with no default of its own: a turnover that is never given an account is
        /// stored with IDKonto 0.
        /// </summary>
        [Column(DbType = "INT NOT NULL")]
        public int IDKonto
        {
            get { return _idKonto; }
            set { RaisePropertyChanging(GetMemberName(() => IDKonto)); _idKonto = value; }
        }

        [Column]
        public DateTime BelegDatum
        {
            get { return _belegDatum; }
            set { RaisePropertyChanging(GetMemberName(() => BelegDatum)); _belegDatum = value; }
        }

        [Column]
        public DateTime BuchungsDatum
        {
            get { return _buchungsDatum; }
            set { RaisePropertyChanging(GetMemberName(() => BuchungsDatum)); _buchungsDatum = value; }
        }

        [Column]
        public double BuchungsBetrag
        {
            get { return _buchungsBetrag; }
            set { RaisePropertyChanging(GetMemberName(() => BuchungsBetrag)); _buchungsBetrag = value; }
        }

        [Column]
        public double OriginalBetrag
        {
            get { return _originalBetrag; }
            set { RaisePropertyChanging(GetMemberName(() => OriginalBetrag)); _originalBetrag = value; }
        }

        [Column]
        public string BuchungsReferenz
        {
            get { return _buchungsReferenz; }
            set { RaisePropertyChanging(GetMemberName(() => BuchungsReferenz)); _buchungsReferenz = value; }
        }

        [Column]
        public string TransaktionsBeschreibung
        {
            get { return _transaktionsBeschreibung; }
            set { RaisePropertyChanging(GetMemberName(() => TransaktionsBeschreibung)); _transaktionsBeschreibung = value; }
        }

        [Column]
        public bool Abgerechnet
        {
            get { return _abgerechnet; }
            set { RaisePropertyChanging(GetMemberName(() => Abgerechnet)); _abgerechnet = value; }
        }

        [Column]
        public bool NeuerUmsatz
        {
            get { return _neuerUmsatz; }
            // The only property here that also notifies bound views, after the field is set, so a
            // view showing this flag refreshes when it is set or cleared.
            set { RaisePropertyChanging(GetMemberName(() => NeuerUmsatz)); _neuerUmsatz = value; RaisePropertyChanged(GetMemberName(() => NeuerUmsatz)); }
        }

        /// <summary>
        /// Null while no photo is stored in this slot; PhotosAttached treats an empty string the
        /// same way.
        /// </summary>
        [Column(CanBeNull = true)]
        public string Image1File
        {
            get { return _image1File; }
            set { RaisePropertyChanging(GetMemberName(() => Image1File)); _image1File = value; }
        }

        [Column(CanBeNull = true)]
        public string Image2File
        {
            get { return _image2File; }
            set { RaisePropertyChanging(GetMemberName(() => Image2File)); _image2File = value; }
        }

        [Column(CanBeNull = true)]
        public string Image3File
        {
            get { return _image3File; }
            set { RaisePropertyChanging(GetMemberName(() => Image3File)); _image3File = value; }
        }

        [Column(CanBeNull = true)]
        public string Image4File
        {
            get { return _image4File; }
            set { RaisePropertyChanging(GetMemberName(() => Image4File)); _image4File = value; }
        }

        [Column(CanBeNull = true)]
        public string Image5File
        {
            get { return _image5File; }
            set { RaisePropertyChanging(GetMemberName(() => Image5File)); _image5File = value; }
        }

        [Column(CanBeNull = true)]
        public string Image6File
        {
            get { return _image6File; }
            set { RaisePropertyChanging(GetMemberName(() => Image6File)); _image6File = value; }
        }

        [Column(CanBeNull = true)]
        public string Image1ThumbnailFile
        {
            get { return _image1ThumbnailFile; }
            set { RaisePropertyChanging(GetMemberName(() => Image1ThumbnailFile)); _image1ThumbnailFile = value; }
        }

        [Column(CanBeNull = true)]
        public string Image2ThumbnailFile
        {
            get { return _image2ThumbnailFile; }
            set { RaisePropertyChanging(GetMemberName(() => Image2ThumbnailFile)); _image2ThumbnailFile = value; }
        }

        [Column(CanBeNull = true)]
        public string Image3ThumbnailFile
        {
            get { return _image3ThumbnailFile; }
            set { RaisePropertyChanging(GetMemberName(() => Image3ThumbnailFile)); _image3ThumbnailFile = value; }
        }

        [Column(CanBeNull = true)]
        public string Image4ThumbnailFile
        {
            get { return _image4ThumbnailFile; }
            set { RaisePropertyChanging(GetMemberName(() => Image4ThumbnailFile)); _image4ThumbnailFile = value; }
        }

        [Column(CanBeNull = true)]
        public string Image5ThumbnailFile
        {
            get { return _image5ThumbnailFile; }
            set { RaisePropertyChanging(GetMemberName(() => Image5ThumbnailFile)); _image5ThumbnailFile = value; }
        }

        [Column(CanBeNull = true)]
        public string Image6ThumbnailFile
        {
            get { return _image6ThumbnailFile; }
            set { RaisePropertyChanging(GetMemberName(() => Image6ThumbnailFile)); _image6ThumbnailFile = value; }
        }

        /// <summary>
        /// True as soon as any one of the six image files is set; thumbnails are not looked at.
        /// </summary>
        public bool PhotosAttached
        {
            // Example: Image3File "a.jpg" with the other five null gives true; a row where only
            // thumbnail paths are set gives false.
            get { return new[] { Image1File, Image2File, Image3File, Image4File, Image5File, Image6File }.Any(f => !string.IsNullOrEmpty(f)); }
        }

        /// <summary>
        /// Removes only the stored image files; the path properties keep their values.
        /// </summary>
        public void DeletePhotosOnUmsatz()
        {
            // Thumbnails are included here although PhotosAttached ignores them. Because the paths
            // stay set, PhotosAttached still returns true after this call until the caller clears
            // the properties.
            foreach (string file in new[] { Image1File, Image2File, Image3File, Image4File, Image5File, Image6File,
                Image1ThumbnailFile, Image2ThumbnailFile, Image3ThumbnailFile, Image4ThumbnailFile, Image5ThumbnailFile, Image6ThumbnailFile })
            {
                // Null and empty slots are skipped, so a turnover without photos makes no
                // DeleteImage calls.
                if (!string.IsNullOrEmpty(file))
                    SqlDatabase.DeleteImage(file);
            }
        }

        /// <summary>
        /// Databases below schema version 4 lack the twelve image columns.
        /// </summary>
        public static void SchemaUpdate(DatabaseSchemaUpdater updater)
        {
            // A database already at version 4 or above is left as it is.
            if (updater.DatabaseSchemaVersion < 4)
            {
                for (int i = 1; i <= 6; i++)
                {
                    // For i = 1 this adds Image1File and Image1ThumbnailFile. The strings must
                    // match the property names exactly, so renaming a property without changing
                    // these names breaks the upgrade.
                    updater.AddColumn<KreditkarteUmsatz>("Image" + i + "File");
                    updater.AddColumn<KreditkarteUmsatz>("Image" + i + "ThumbnailFile");
                }
            }
        }
    }
}
