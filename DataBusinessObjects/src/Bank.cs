/*
 * Holds one bank's settings as a table-mapped record. Each private field backs one [Column]
 * property, and every setter calls RaisePropertyChanging with that property's name before it
 * stores the new value. Only the Bic setter also calls RaisePropertyChanged afterwards, so code
 * that listens for completed changes hears about Bic alone. The setters store values as given,
 * with no checks on null, format or range.
 */
using System.Data.Linq.Mapping;
using KellermanSoftware.NinjaDatabasePro;

namespace Data.BusinessObjects
{
    [Table]
    public class Bank : BusinessObject
    {
        /// <summary>
        /// An attribute binds only to the declaration right after it, so this [IgnoreColumn] marks
        /// _id and none of the fields below it.
        /// </summary>
        [IgnoreColumn]
        private int _id;
        private string _blz;
        private string _bic;
        private int _rzId;
        private string _keaBlz;
        private string _bankName;
        private string _labelBenutzerkennung;
        private bool _kundennummerNoetig;
        private string _labelKundennummer;
        /// <summary>
        /// The PIN and TAN settings are plain ints. Nothing in this class gives a format number a
        /// meaning or ties a minimum to its maximum.
        /// </summary>
        private int _pinFormat;
        private int _pinLengthMin;
        private int _pinLengthMax;
        private int _tanFormat;
        private int _tanLengthMin;
        private int _tanLengthMax;
        private string _defaultInfo;
        private int _comProtokoll;
        private int _hbciVersion;
        private bool _updFlag;
        private string _serviceUri;
        private string _infoBlockHash;

        /// <summary>
        /// The database creates the identity value, and AutoSync.OnInsert reads it back into ID
        /// after the insert. An object that was never saved keeps ID at 0 unless it is set by hand.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert, DbType = "INT NOT NULL Identity", CanBeNull = false)]
        public int ID
        {
            get { return _id; }
            // The name goes through a lambda rather than a string literal, so the compiler checks
            // it and a rename of ID carries into the event.
            set { RaisePropertyChanging(GetMemberName(() => ID)); _id = value; }
        }

        [Column]
        public string Blz
        {
            get { return _blz; }
            set { RaisePropertyChanging(GetMemberName(() => Blz)); _blz = value; }
        }

        [Column]
        public string Bic
        {
            get { return _bic; }
            set { RaisePropertyChanging(GetMemberName(() => Bic)); _bic = value; RaisePropertyChanged(GetMemberName(() => Bic)); }
        }

        [Column]
        public int RzId
        {
            get { return _rzId; }
            set { RaisePropertyChanging(GetMemberName(() => RzId)); _rzId = value; }
        }

        [Column]
        public string KeaBlz
        {
            get { return _keaBlz; }
            set { RaisePropertyChanging(GetMemberName(() => KeaBlz)); _keaBlz = value; }
        }

        [Column]
        public string BankName
        {
            get { return _bankName; }
            set { RaisePropertyChanging(GetMemberName(() => BankName)); _bankName = value; }
        }

        [Column]
        public string LabelBenutzerkennung
        {
            get { return _labelBenutzerkennung; }
            set { RaisePropertyChanging(GetMemberName(() => LabelBenutzerkennung)); _labelBenutzerkennung = value; }
        }

        [Column]
        public bool KundennummerNoetig
        {
            get { return _kundennummerNoetig; }
            // KundennummerNoetig is a plain bool column. Nothing in this class links it to
            // LabelKundennummer.
            set { RaisePropertyChanging(GetMemberName(() => KundennummerNoetig)); _kundennummerNoetig = value; }
        }

        [Column]
        public string LabelKundennummer
        {
            get { return _labelKundennummer; }
            set { RaisePropertyChanging(GetMemberName(() => LabelKundennummer)); _labelKundennummer = value; }
        }

        [Column]
        public int PinFormat
        {
            get { return _pinFormat; }
            set { RaisePropertyChanging(GetMemberName(() => PinFormat)); _pinFormat = value; }
        }

        [Column]
        public int PinLengthMin
        {
            // There is no check against PinLengthMax here, so a minimum of 8 with a maximum of 6
            // is accepted as it is.
            get { return _pinLengthMin; }
            set { RaisePropertyChanging(GetMemberName(() => PinLengthMin)); _pinLengthMin = value; }
        }

        [Column]
        public int PinLengthMax
        {
            get { return _pinLengthMax; }
            set { RaisePropertyChanging(GetMemberName(() => PinLengthMax)); _pinLengthMax = value; }
        }

        [Column]
        public int TanFormat
        {
            get { return _tanFormat; }
            set { RaisePropertyChanging(GetMemberName(() => TanFormat)); _tanFormat = value; }
        }

        [Column]
        public int TanLengthMin
        {
            get { return _tanLengthMin; }
            set { RaisePropertyChanging(GetMemberName(() => TanLengthMin)); _tanLengthMin = value; }
        }

        [Column]
        public int TanLengthMax
        {
            get { return _tanLengthMax; }
            set { RaisePropertyChanging(GetMemberName(() => TanLengthMax)); _tanLengthMax = value; }
        }

        [Column]
        public string DefaultInfo
        {
            get { return _defaultInfo; }
            set { RaisePropertyChanging(GetMemberName(() => DefaultInfo)); _defaultInfo = value; }
        }

        [Column]
        public int ComProtokoll
        {
            get { return _comProtokoll; }
            set { RaisePropertyChanging(GetMemberName(() => ComProtokoll)); _comProtokoll = value; }
        }

        [Column]
        public int HbciVersion
        {
            get { return _hbciVersion; }
            set { RaisePropertyChanging(GetMemberName(() => HbciVersion)); _hbciVersion = value; }
        }

        [Column]
        public bool UpdFlag
        {
            get { return _updFlag; }
            set { RaisePropertyChanging(GetMemberName(() => UpdFlag)); _updFlag = value; }
        }

        [Column]
        public string ServiceUri
        {
            get { return _serviceUri; }
            // ServiceUri is kept as a string. It is not parsed or validated when set.
            set { RaisePropertyChanging(GetMemberName(() => ServiceUri)); _serviceUri = value; }
        }

        [Column]
        public string InfoBlockHash
        {
            get { return _infoBlockHash; }
            // InfoBlockHash is stored as given. This class neither computes nor compares it.
            set { RaisePropertyChanging(GetMemberName(() => InfoBlockHash)); _infoBlockHash = value; }
        }
    }
}
