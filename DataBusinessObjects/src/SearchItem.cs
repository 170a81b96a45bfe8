namespace Data.BusinessObjects
{
    #region Using directives

    using System;
    using System.Data.Linq.Mapping;
    using System.Runtime.Serialization;
    using System.IO.IsolatedStorage;
    using System.Windows.Media;

    #endregion

    /// <summary>
    /// Used for searching items.  
    /// </summary>    
    public class SearchItem
    {
        private int _id;

        /// <summary>
        /// Holds the account key when the item stands for an account, while ID holds the
        /// transaction key; a caller should read the one matching Typ.
        /// </summary>
        private int _idKonto;

        private SearchItemType _typ;

        private string _ersteTextZeile;

        private string _zweiteTextZeile;

        /// <summary>
        /// Left unset this is DateTime.MinValue, which a bound date field would display as is.
        /// </summary>
        private DateTime _Datum;

        /// <summary>
        /// Stored as a double, so amounts carry binary rounding; sums of many values can drift by
        /// fractions of a cent.
        /// </summary>
        private double _betrag;

        private string _filterString;

        /// <summary>
        /// Each flag defaults to false and is independent of the others; nothing here keeps them
        /// mutually exclusive.
        /// </summary>
        private bool _neuerUmsatz;

        private bool _kontoUmsatzFuerSuche;

        /// <summary>
        /// Starts true, so a new item counts as a normal transaction (and shows its date) until a
        /// caller clears it.
        /// </summary>
        private bool _normalerUmsatz = true;

        private bool _photosAttached;

        /// <summary>
        /// Excluded from data contract serialization because an ImageSource cannot be serialized;
        /// after deserializing, this is null and must be assigned again.
        /// </summary>
        [IgnoreDataMember]
        private ImageSource _photoAttachedImage;

        /// <summary>
        /// For Databinding if SearchItem is NormalTransaktion
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// For Databinding if SearchItem Typ is Konto
        /// </summary>
        public int IDKonto
        {
            get { return _idKonto; }
            set { _idKonto = value; }
        }

        /// <summary>
        /// Provides the SearchItem Typ that results
        /// </summary>
        public SearchItemType Typ
        {
            get { return _typ; }
            set { _typ = value; }

        }

        /// <summary>
        /// For Databinding if SearchItem Typ is Konto or NormalTransaktion
        /// </summary>
        public string ErsteTextZeile
        {
            get { return _ersteTextZeile; }
            set { _ersteTextZeile = value; }
        }

        /// <summary>
        /// For Databinding if SearchItem Typ is Konto or NormalTransaktion
        /// </summary>
        public string ZweiteTextZeile
        {
            get { return _zweiteTextZeile; }
            set { _zweiteTextZeile = value; }
        }

        /// <summary>
        /// For Databinding if SearchItem is NormalTransaktion
        /// </summary>
        public DateTime Datum
        {
            get { return _Datum; }
            set { _Datum = value; }
        }

        /// <summary>
        /// For Databinding if SearchItem is NormalTransaktion
        /// </summary>
        public double Betrag
        {
            get { return _betrag; }
            set { _betrag = value; }
        }

        /// <summary>
        /// For Databinding
        /// </summary>
        public string FilterString
        {
            get { return _filterString; }
            set { _filterString = value; }
        }

        /// <summary>
        /// For Databinding if SearchItem is NormalTransaktion
        /// </summary>
        public bool NeuerUmsatz
        {
            get { return _neuerUmsatz; }
            set { _neuerUmsatz = value; }
        }

        /// <summary>
        /// For Databinding if SearchItem is as Konto
        /// </summary>
        public bool KontoUmsatzFuerSuche
        {
            get { return _kontoUmsatzFuerSuche; }
            set { _kontoUmsatzFuerSuche = value; }
        }

        /// <summary>
        /// For Databinding if SearchItem is NormalTransaktion
        /// </summary>
        public bool NormalerUmsatz
        {
            get { return _normalerUmsatz; }
            set { _normalerUmsatz = value; }
        }

        /// <summary>
        /// For Databinding
        /// </summary>
        public bool PhotosAttached
        {
            get { return _photosAttached; }
            set { _photosAttached = value; }
        }

        /// <summary>
        /// For Databinding
        /// </summary>
        [IgnoreDataMember]
        public ImageSource PhotoAttachedImage
        {
            get { return _photoAttachedImage; }
            set { _photoAttachedImage = value; }
        }

        /// <summary>
        /// For Databinding
        /// </summary>
        public Boolean ZeigeDatum
        {
            // Derived only from NormalerUmsatz; the type and the stored date are not consulted.
            // Setting NormalerUmsatz does not raise a change notification, so a bound view will
            // not refresh this on its own.
            get
            {
                if (NormalerUmsatz)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
