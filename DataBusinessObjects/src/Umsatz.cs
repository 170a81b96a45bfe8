/*
 * Maps one turnover of an account to a LINQ to SQL table indexed on IDKonto and ID; each column
 * setter calls the inherited RaisePropertyChanging before storing. Lookups go through
 * SqlDatabase.Instance, and SchemaUpdate adds the full-purpose and image columns to databases
 * below schema version 4. Serialize and Deserialize move the core fields through a binary stream
 * in one fixed order that both must keep. Deserialize also rebuilds FilterString, an uppercased,
 * colon-joined search key. Up to six image and thumbnail file paths can belong to each turnover,
 * and DeletePhotosOnUmsatz removes their files.
 */
using Microsoft.Phone.Data.Linq;
using Microsoft.Phone.Data.Linq.Mapping;
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using KellermanSoftware.NinjaDatabasePro;
using System.Windows.Media;
using System.Runtime.Serialization;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Repräsentiert einen Umsatz.
    /// </summary>
    [Table()]
    [Index(Columns = "IDKonto, ID", IsUnique = false, Name = "IDKonto")]
    public class Umsatz : BusinessObject
    {
        #region *** Members ***
        /// <summary>
        /// Row version column that LINQ to SQL checks on update and delete for optimistic
        /// concurrency; no member here assigns it.
        /// </summary>
        [Column(IsVersion = true)]
        private Binary version;

        private int _id;

        /// <summary>
        /// IgnoreColumn sits on the field, while the IDKonto property carries the Column attribute.
        /// </summary>
        [IgnoreColumn]
        private int _idkonto;

        /// <summary>
        /// Here the Column attribute is on the field, not on TurnoverType, so the enum is stored as
        /// a non-null integer and LINQ to SQL reads and writes the field directly, without going
        /// through the property's RaisePropertyChanging.
        /// </summary>
        [Column(DbType = "INT NOT NULL")]
        private Data.BusinessObjects.UmsatzTyp _turnoverType;

        private double _betrag;

        private string _waehrungBetrag;

        private string _verwendungszweck;

        private string _verwendungszweckVoll;

        private DateTime _buchungsDatum;

        private double _originalBetrag;

        private string _waehrungOriginalbetrag;

        private bool _abgerechnet;

        private DateTime _wertstellungsDatum;

        private bool _vorgemerkt;

        private string _kontonummer;

        private string _blz;

        private string _name;

        private bool _storno;

        private string _buchungsSchluessel;

        private string _buchungsText;

        private string _primanota;

        private string _kundenReferenz;

        private string _bankReferenz;

        private bool _sollKennung;

        private double _aequivBetrag;

        private bool _neuerUmsatz;

        /// <summary>
        /// In this class only Deserialize builds a value for it; objects created or edited
        /// otherwise keep whatever was last assigned.
        /// </summary>
        private string _filterString;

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
        /// A display image held in memory: IgnoreDataMember keeps it out of data contract
        /// serialization, and with no Column attribute it is not stored in the table.
        /// </summary>
        [IgnoreDataMember]
        private System.Windows.Media.ImageSource _photoAttachedImage;
        #endregion
        #region *** Constructors ***
        public Umsatz()
            : base()
        {
            // New turnovers default to EUR; the field is set directly, so no change notification
            // fires during construction.
            _waehrungBetrag = "EUR";
        }
        #endregion
        #region *** Properties ***
        /// <summary>
        /// Database-generated identity key; AutoSync.OnInsert writes the generated value back after
        /// insert, so a new Umsatz keeps ID 0 until its insert is submitted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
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
        /// Together with ID, this makes up the non-unique composite index named IDKonto that is
        /// declared on the class.
        /// </summary>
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
        /// <summary>
        /// Carries no attribute; persistence goes through the mapped _turnoverType field.
        /// </summary>
        public UmsatzTyp TurnoverType
        {
            get
            {
                return _turnoverType;
            }
            set
            {
                this.RaisePropertyChanging("TurnoverType");
                this._turnoverType = value;
            }
        }
        [Column]
        public double Betrag
        {
            get
            {
                return this._betrag;
            }
            set
            {
                this.RaisePropertyChanging("Betrag");
                this._betrag = value;
            }
        }

        /// <summary>
        /// Currency of Betrag, starting as EUR; OriginalBetrag has its own currency in
        /// WaehrungOriginalbetrag.
        /// </summary>
        [Column]
        public string WaehrungBetrag
        {
            get
            {
                return this._waehrungBetrag;
            }
            set
            {
                this.RaisePropertyChanging("WaehrungBetrag");
                this._waehrungBetrag = value;
            }
        }
        /// <summary>
        /// Verwendungszweck goes into the binary record and the filter key; VerwendungszweckVoll
        /// takes part in neither.
        /// </summary>
        [Column]
        public string Verwendungszweck
        {
            get
            {
                return this._verwendungszweck;
            }
            set
            {
                this.RaisePropertyChanging("Verwendungszweck");
                this._verwendungszweck = value;
            }
        }
        /// <summary>
        /// Marked nullable because SchemaUpdate adds this column to existing tables, and a column
        /// added that way must accept null.
        /// </summary>
        [Column(CanBeNull = true)]
        public string VerwendungszweckVoll
        {
            get
            {
                return this._verwendungszweckVoll;
            }
            set
            {
                this.RaisePropertyChanging("VerwendungszweckVoll");
                this._verwendungszweckVoll = value;
            }
        }
        [Column]
        public DateTime BuchungsDatum
        {
            get
            {
                return this._buchungsDatum;
            }
            set
            {
                this.RaisePropertyChanging("BuchungsDatum");
                this._buchungsDatum = value;
            }
        }
        [Column]
        public double OriginalBetrag
        {
            get
            {
                return this._originalBetrag;
            }
            set
            {
                this.RaisePropertyChanging("OriginalBetrag");
                this._originalBetrag = value;
            }
        }

        [Column]
        public string WaehrungOriginalbetrag
        {
            get
            {
                return this._waehrungOriginalbetrag;
            }
            set
            {
                this.RaisePropertyChanging("WaehrungOriginalbetrag");
                this._waehrungOriginalbetrag = value;
            }
        }
        [Column]
        public bool Abgerechnet
        {
            get
            {
                return this._abgerechnet;
            }
            set
            {
                this.RaisePropertyChanging("Abgerechnet");
                this._abgerechnet = value;
            }
        }
        [Column]
        public DateTime WertstellungsDatum
        {
            get
            {
                return this._wertstellungsDatum;
            }
            set
            {
                this.RaisePropertyChanging("WertstellungsDatum");
                this._wertstellungsDatum = value;
            }
        }
        [Column]
        public bool Vorgemerkt
        {
            get
            {
                return this._vorgemerkt;
            }
            set
            {
                this.RaisePropertyChanging("Vorgemerkt");
                this._vorgemerkt = value;
            }
        }
        [Column]
        public string Kontonummer
        {
            get
            {
                return this._kontonummer;
            }
            set
            {
                this.RaisePropertyChanging("Kontonummer");
                this._kontonummer = value;
            }
        }
        [Column]
        public string Blz
        {
            get
            {
                return this._blz;
            }
            set
            {
                this.RaisePropertyChanging("Blz");
                this._blz = value;
            }
        }
        [Column]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this.RaisePropertyChanging("Name");
                this._name = value;
            }
        }
        [Column]
        public bool Storno
        {
            get
            {
                return this._storno;
            }
            set
            {
                this.RaisePropertyChanging("Storno");
                this._storno = value;
            }
        }
        [Column]
        public string BuchungsSchluessel
        {
            get
            {
                return this._buchungsSchluessel;
            }
            set
            {
                this.RaisePropertyChanging("BuchungsSchluessel");
                this._buchungsSchluessel = value;
            }
        }
        [Column]
        public string BuchungsText
        {
            get
            {
                return this._buchungsText;
            }
            set
            {
                this.RaisePropertyChanging("BuchungsText");
                this._buchungsText = value;
            }
        }
        [Column]
        public string Primanota
        {
            get
            {
                return this._primanota;
            }
            set
            {
                this.RaisePropertyChanging("Primanota");
                this._primanota = value;
            }
        }
        [Column]
        public string KundenReferenz
        {
            get
            {
                return this._kundenReferenz;
            }
            set
            {
                this.RaisePropertyChanging("KundenReferenz");
                this._kundenReferenz = value;
            }
        }
        [Column]
        public string BankReferenz
        {
            get
            {
                return this._bankReferenz;
            }
            set
            {
                this.RaisePropertyChanging("BankReferenz");
                this._bankReferenz = value;
            }
        }
        [Column]
        public bool SollKennung
        {
            get
            {
                return this._sollKennung;
            }
            set
            {
                this.RaisePropertyChanging("SollKennung");
                this._sollKennung = value;
            }
        }
        [Column]
        public double AequivBetrag
        {
            get
            {
                return this._aequivBetrag;
            }
            set
            {
                this.RaisePropertyChanging("AequivBetrag");
                this._aequivBetrag = value;
            }
        }
        /// <summary>
        /// Unlike most setters here, this one also raises PropertyChanged, so a bound view updates
        /// when the flag changes. It is the one field that Deserialize reads only for version 2 and
        /// above.
        /// </summary>
        [Column]
        public bool NeuerUmsatz
        {
            get
            {
                return this._neuerUmsatz;
            }
            set
            {
                this.RaisePropertyChanging("NeuerUmsatz");
                this._neuerUmsatz = value;
                this.RaisePropertyChanged("NeuerUmsatz");
            }
        }
        [Column]
        public string FilterString
        {
            get
            {
                return this._filterString;
            }
            set
            {
                this.RaisePropertyChanging("FilterString");
                this._filterString = value;
            }
        }
        /// <summary>
        /// All twelve image path columns are nullable for the same reason as VerwendungszweckVoll:
        /// SchemaUpdate adds them to existing databases.
        /// </summary>
        [Column(CanBeNull = true)]
        public string Image1File
        {
            get
            {
                return _image1File;
            }
            set
            {
                this.RaisePropertyChanging("Image1File");
                this._image1File = value;
            }
        }
        [Column(CanBeNull = true)]
        public string Image2File
        {
            get
            {
                return _image2File;
            }
            set
            {
                this.RaisePropertyChanging("Image2File");
                this._image2File = value;
            }
        }
        [Column(CanBeNull = true)]
        public string Image3File
        {
            get
            {
                return _image3File;
            }
            set
            {
                this.RaisePropertyChanging("Image3File");
                this._image3File = value;
            }
        }
        [Column(CanBeNull = true)]
        public string Image4File
        {
            get
            {
                return _image4File;
            }
            set
            {
                this.RaisePropertyChanging("Image4File");
                this._image4File = value;
            }
        }
        [Column(CanBeNull = true)]
        public string Image5File
        {
            get
            {
                return _image5File;
            }
            set
            {
                this.RaisePropertyChanging("Image5File");
                this._image5File = value;
            }
        }
        [Column(CanBeNull = true)]
        public string Image6File
        {
            get
            {
                return _image6File;
            }
            set
            {
                this.RaisePropertyChanging("Image6File");
                this._image6File = value;
            }
        }
        [Column(CanBeNull = true)]
        public string Image1ThumbnailFile
        {
            get
            {
                return _image1ThumbnailFile;
            }
            set
            {
                this.RaisePropertyChanging("Image1ThumbnailFile");
                this._image1ThumbnailFile = value;
            }
        }
        [Column(CanBeNull = true)]
        public string Image2ThumbnailFile
        {
            get
            {
                return _image2ThumbnailFile;
            }
            set
            {
                this.RaisePropertyChanging("Image2ThumbnailFile");
                this._image2ThumbnailFile = value;
            }
        }
        [Column(CanBeNull = true)]
        public string Image3ThumbnailFile
        {
            get
            {
                return _image3ThumbnailFile;
            }
            set
            {
                this.RaisePropertyChanging("Image3ThumbnailFile");
                this._image3ThumbnailFile = value;
            }
        }
        [Column(CanBeNull = true)]
        public string Image4ThumbnailFile
        {
            get
            {
                return _image4ThumbnailFile;
            }
            set
            {
                this.RaisePropertyChanging("Image4ThumbnailFile");
                this._image4ThumbnailFile = value;
            }
        }
        [Column(CanBeNull = true)]
        public string Image5ThumbnailFile
        {
            get
            {
                return _image5ThumbnailFile;
            }
            set
            {
                this.RaisePropertyChanging("Image5ThumbnailFile");
                this._image5ThumbnailFile = value;
            }
        }
        [Column(CanBeNull = true)]
        public string Image6ThumbnailFile
        {
            get
            {
                return _image6ThumbnailFile;
            }
            set
            {
                this.RaisePropertyChanging("Image6ThumbnailFile");
                this._image6ThumbnailFile = value;
            }
        }

        /// <summary>
        /// Raises only PropertyChanged and never calls RaisePropertyChanging.
        /// </summary>
        [IgnoreDataMember]
        public System.Windows.Media.ImageSource PhotoAttachedImage
        {
            get
            {
                return _photoAttachedImage;
            }
            set
            {
                _photoAttachedImage = value;
                RaisePropertyChanged("PhotoAttachedImage");
            }
        }

        /// <summary>
        /// True when at least one of the six full-image paths is non-null and non-empty; thumbnail
        /// paths are not consulted, so a turnover with thumbnails alone reports false.
        /// </summary>
        public bool PhotosAttached
        {
            get
            {
                if (string.IsNullOrEmpty(Image1File) && string.IsNullOrEmpty(Image2File) && string.IsNullOrEmpty(Image3File) && string.IsNullOrEmpty(Image4File) &&
                    string.IsNullOrEmpty(Image5File) && string.IsNullOrEmpty(Image6File))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns true only when Name, Blz and Kontonummer are all non-empty; the setter discards
        /// assigned values.
        /// </summary>
        public bool RueckueberweisungMoeglich
        {
            get
            {
                if (!string.IsNullOrEmpty(Betrag.ToString()) && !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Blz) && !string.IsNullOrEmpty(Kontonummer))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
            }
        }
        #endregion
        #region *** Methods ***
        #region ** Search **
        /// <summary>
        /// Looks up the stored turnover whose ID equals the given Id; FirstOrDefault returns null
        /// when no row matches, so callers get null for a missing row.
        /// </summary>
        public static Umsatz Find(MiniUmsatz miniumsatz)
        {
            return SqlDatabase.Instance.Umsaetze.Where(ums => ums.ID == miniumsatz.Id).FirstOrDefault();
        }

        /// <summary>
        /// Searches the database for the turnover with the id of a search item
        /// </summary>
        /// <param name="searchitem">The search item whose id is searched for</param>
        /// <returns></returns>
        public static Umsatz Find(SearchItem searchitem)
        {
            // Same lookup keyed by the search item's ID; it returns null when no row matches.
            return SqlDatabase.Instance.Umsaetze.Where(ums => ums.ID == searchitem.ID).FirstOrDefault();
        }
        #endregion
        #region ** Datenbankschema aktualisieren **
        /// <summary>
        /// Adds the full-purpose column and the twelve image columns when the schema version is
        /// below 4, and nothing at version 4 or higher. Example: version 3 gets all thirteen
        /// columns, version 4 none. The additions take effect only when the updater's Execute is
        /// called.
        /// </summary>
        public static void SchemaUpdate(DatabaseSchemaUpdater updater)
        {
            if (updater.DatabaseSchemaVersion < 4)
            {
                updater.AddColumn<Umsatz>("VerwendungszweckVoll");
                updater.AddColumn<Umsatz>("Image1File");
                updater.AddColumn<Umsatz>("Image1ThumbnailFile");
                updater.AddColumn<Umsatz>("Image2File");
                updater.AddColumn<Umsatz>("Image2ThumbnailFile");
                updater.AddColumn<Umsatz>("Image3File");
                updater.AddColumn<Umsatz>("Image3ThumbnailFile");
                updater.AddColumn<Umsatz>("Image4File");
                updater.AddColumn<Umsatz>("Image4ThumbnailFile");
                updater.AddColumn<Umsatz>("Image5File");
                updater.AddColumn<Umsatz>("Image5ThumbnailFile");
                updater.AddColumn<Umsatz>("Image6File");
                updater.AddColumn<Umsatz>("Image6ThumbnailFile");
            }
        }
        #endregion
        #region ** (De)Serialisation **
        /// <summary>
        /// Serialisierung des aktuellen Objektes
        /// </summary>
        /// <param name="bw">BinaryWriter, auf den der serialisierte Stream geschrieben wird.</param>
        /// <param name="culture">Angabe der verwendeten Kultur</param>
        public bool Serialize(System.IO.BinaryWriter bw, System.Globalization.CultureInfo culture)
        {
            // Writes fields in a fixed order that Deserialize reads back one for one; reordering,
            // adding or removing a write here without the same change there shifts every later
            // field. Any exception, for example from a closed stream, makes the method return
            // false, possibly after part of the record was written.
            try
            {
                // Properties speichern
                bw.Write(this.Abgerechnet);
                // Doubles and booleans go out in BinaryWriter's fixed-size binary form (8 bytes
                // and 1 byte), so they do not depend on the culture.
                bw.Write(this.AequivBetrag);
                // BinaryWriter.Write(string) throws on null, so an unset string field is written
                // as an empty string and the record stays whole.
                bw.Write(this.BankReferenz ?? string.Empty);
                bw.Write(this.Betrag);
                bw.Write(this.Blz ?? string.Empty);
                // Dates are written as text formatted with the given culture, so the reader must
                // pass the same culture or DateTime.Parse may fail or swap day and month.
                bw.Write(this.BuchungsDatum.ToString(culture));
                bw.Write(this.BuchungsSchluessel ?? string.Empty);
                bw.Write(this.BuchungsText ?? string.Empty);
                // ID goes out as a 4-byte integer; IDKonto, the image paths, VerwendungszweckVoll
                // and FilterString are not part of the record.
                bw.Write(this.ID);
                bw.Write(this.Kontonummer ?? string.Empty);
                bw.Write(this.KundenReferenz ?? string.Empty);
                bw.Write(this.Name ?? string.Empty);
                bw.Write(this.OriginalBetrag);
                bw.Write(this.Primanota ?? string.Empty);
                bw.Write(this.SollKennung);
                bw.Write(this.Storno);
                // The enum is written as its integer value and cast back on reading, so
                // renumbering UmsatzTyp members changes what stored records mean.
                bw.Write((int)this.TurnoverType);
                bw.Write(this.Verwendungszweck ?? string.Empty);
                bw.Write(this.Vorgemerkt);
                bw.Write(this.WaehrungBetrag ?? string.Empty);
                bw.Write(this.WaehrungOriginalbetrag ?? string.Empty);
                bw.Write(this.WertstellungsDatum.ToString(culture));
                // Written last; Deserialize reads it only when told the stream is version 2 or
                // higher.
                bw.Write(this.NeuerUmsatz);
                // True means every field was handed to the writer; nothing here flushes the
                // stream.
                return true;
            }
            catch
            {
                // Konnte nicht serialisiert werden
                return false;
            }
        }
        /// <summary>
        /// Deserialisierung eines Objektes in die aktuelle Objektinstanz
        /// </summary>
        /// <param name="br">BinaryReader, von dem der serialisierte Stream gelesen wird.</param>
        /// <param name="culture">Angabe der verwendeten Kultur</param>
        /// <param name="version">Serialisierungsversion</param>
        public void Deserialize(System.IO.BinaryReader br, System.Globalization.CultureInfo culture, int version)
        {
            // Properties lesen
            this.Abgerechnet = br.ReadBoolean();
            // Each read must match the type and position of the corresponding write in Serialize;
            // a short stream throws EndOfStreamException, and nothing here catches it.
            this.AequivBetrag = br.ReadDouble();
            // Strings come back exactly as written, so a property that was null before Serialize
            // returns as an empty string.
            this.BankReferenz = br.ReadString();
            this.Betrag = br.ReadDouble();
            this.Blz = br.ReadString();
            // The raw date text is kept in a local so that it goes into the filter key exactly as
            // stored.
            string buchungsdatum = br.ReadString();
            // Parsing uses the caller's culture; a string written under a different culture can
            // throw FormatException here.
            this.BuchungsDatum = DateTime.Parse(buchungsdatum, culture);
            this.BuchungsSchluessel = br.ReadString();
            this.BuchungsText = br.ReadString();
            // ID is restored from the stream; IDKonto is not in the record and keeps its current
            // value.
            this.ID = br.ReadInt32();
            this.Kontonummer = br.ReadString();
            this.KundenReferenz = br.ReadString();
            this.Name = br.ReadString();
            this.OriginalBetrag = br.ReadDouble();
            this.Primanota = br.ReadString();
            this.SollKennung = br.ReadBoolean();
            this.Storno = br.ReadBoolean();
            // Any stored integer is accepted; an enum cast does not check range, so a value with
            // no UmsatzTyp member is kept as it is.
            this.TurnoverType = (UmsatzTyp)br.ReadInt32();
            this.Verwendungszweck = br.ReadString();
            this.Vorgemerkt = br.ReadBoolean();
            this.WaehrungBetrag = br.ReadString();
            this.WaehrungOriginalbetrag = br.ReadString();
            string wertstellungsdatum = br.ReadString();
            this.WertstellungsDatum = DateTime.Parse(wertstellungsdatum, culture);
            // For version 1 or lower, the flag keeps its current value, which is false on a fresh
            // object.
            if (version >= 2)
            {
                this.NeuerUmsatz = br.ReadBoolean();
            }

            // Filterstring erzeugen
            StringBuilder sbFilter = new StringBuilder(800);
            // Builds a search key from Blz, the raw booking date text, Kontonummer, Betrag, Name
            // and Verwendungszweck, each followed by a colon; a null string appends nothing and
            // leaves two colons side by side.
            char sep = ':';
            sbFilter.Append(Blz);
            sbFilter.Append(sep);
            sbFilter.Append(buchungsdatum);
            sbFilter.Append(sep);
            sbFilter.Append(Kontonummer);
            sbFilter.Append(sep);
            // auch bei deserialisierung sicherstellen, dass deutsches zahlenformat für die suche genutzt wird
            CultureInfo germanCulture = new CultureInfo("de-DE");
            // Betrag is formatted with de-DE and "0.00" whatever culture was passed: 1234.5
            // becomes 1234,50 and -7 becomes -7,00, with no thousands separator.
            sbFilter.Append(Betrag.ToString("0.00", germanCulture));
            sbFilter.Append(sep);
            sbFilter.Append(Name);
            sbFilter.Append(sep);
            sbFilter.Append(Verwendungszweck);
            sbFilter.Append(sep);
            // Example: Blz 100, date text D, Kontonummer 42, Betrag 1234.5, Name Shop and
            // Verwendungszweck rent give "100:D:42:1234,50:SHOP:RENT:". ToUpper uses the current
            // culture.
            FilterString = sbFilter.ToString().ToUpper();
        }

        #endregion

        #region ** Remove Photos from current Umsatz **
        /// <summary>
        /// Deletes the image and thumbnail files through SqlDatabase.DeleteImage, skipping null or
        /// empty paths, in twelve separate checks. The path properties are left unchanged, so
        /// clearing them and saving the row remains with the caller.
        /// </summary>
        public void DeletePhotosOnUmsatz()
        {
            if (!string.IsNullOrEmpty(Image1File))
                SqlDatabase.DeleteImage(Image1File);

            if (!string.IsNullOrEmpty(Image2File))
                SqlDatabase.DeleteImage(Image2File);

            if (!string.IsNullOrEmpty(Image3File))
                SqlDatabase.DeleteImage(Image3File);

            if (!string.IsNullOrEmpty(Image4File))
                SqlDatabase.DeleteImage(Image4File);

            if (!string.IsNullOrEmpty(Image5File))
                SqlDatabase.DeleteImage(Image5File);

            if (!string.IsNullOrEmpty(Image6File))
                SqlDatabase.DeleteImage(Image6File);

            // Thumbnails are checked on their own, so an image without a thumbnail, or the
            // reverse, is still removed.
            if (!string.IsNullOrEmpty(Image1ThumbnailFile))
                SqlDatabase.DeleteImage(Image1ThumbnailFile);

            if (!string.IsNullOrEmpty(Image2ThumbnailFile))
                SqlDatabase.DeleteImage(Image2ThumbnailFile);

            if (!string.IsNullOrEmpty(Image3ThumbnailFile))
                SqlDatabase.DeleteImage(Image3ThumbnailFile);

            if (!string.IsNullOrEmpty(Image4ThumbnailFile))
                SqlDatabase.DeleteImage(Image4ThumbnailFile);

            if (!string.IsNullOrEmpty(Image5ThumbnailFile))
                SqlDatabase.DeleteImage(Image5ThumbnailFile);

            if (!string.IsNullOrEmpty(Image6ThumbnailFile))
                SqlDatabase.DeleteImage(Image6ThumbnailFile);
        }
        #endregion

        #endregion
    }
}
