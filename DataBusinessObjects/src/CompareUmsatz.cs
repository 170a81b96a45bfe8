/*
 * Holds a plain, unmapped snapshot of a turnover: its amount, purpose text, booking and value
 * dates, and six pairs of image and thumbnail file paths. Each property is a bare get/set over its
 * own field. There is no change notification, no validation and no database or serialization
 * attribute, so values are kept exactly as assigned, null strings included. Its property names and
 * types match the corresponding ones on Umsatz in this namespace, so values can be copied between
 * the two member by member.
 */
using System;
using Data;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Klasse zum Umsatz-Vergleich.
    /// </summary>
    public class CompareUmsatz
    {
        #region members
        /// <summary>
        /// Amount as a double; it stays 0 until set, so a zero amount cannot be told apart from one
        /// never assigned.
        /// </summary>
        private double _betrag;
        private string _verwendungszweck;
        /// <summary>
        /// Both dates hold DateTime.MinValue on a new object until something sets them.
        /// </summary>
        private DateTime _buchungsDatum;
        private DateTime _wertstellungsDatum;
        /// <summary>
        /// Six full-image paths numbered 1 to 6; each starts as null, and nothing here keeps them
        /// in step with the thumbnail paths below.
        /// </summary>
        private string _image1File;
        private string _image2File;
        private string _image3File;
        private string _image4File;
        private string _image5File;
        private string _image6File;
        /// <summary>
        /// Thumbnail paths numbered like the image paths; the class neither pairs nor checks them
        /// against each other.
        /// </summary>
        private string _image1ThumbnailFile;
        private string _image2ThumbnailFile;
        private string _image3ThumbnailFile;
        private string _image4ThumbnailFile;
        private string _image5ThumbnailFile;
        private string _image6ThumbnailFile;
        #endregion

        #region Properties
        /// <summary>
        /// The setter stores the value unchanged: no rounding, no sign check, no notification.
        /// </summary>
        public double Betrag
        {
            get
            {
                return _betrag;
            }
            set 
            {
                _betrag = value;
            }
        }
        /// <summary>
        /// Null and empty text are both accepted.
        /// </summary>
        public string Verwendungszweck
        {
            get
            {
                return _verwendungszweck;
            }
            set
            {
                _verwendungszweck = value;
            }
        }
        public DateTime BuchungsDatum
        {
            get
            {
                return _buchungsDatum;
            }
            set
            {
                _buchungsDatum = value;
            }
        }
        public DateTime WertstellungsDatum
        {
            get
            {
                return _wertstellungsDatum;
            }
            set
            {
                _wertstellungsDatum = value;
            }
        }
        /// <summary>
        /// The image path properties return exactly what was assigned; no file existence check
        /// happens here.
        /// </summary>
        public string Image1File
        {
            get
            {
                return _image1File;
            }
            set
            {
                _image1File = value;
            }
        }
        public string Image2File
        {
            get
            {
                return _image2File;
            }
            set
            {
                _image2File = value;
            }
        }
        public string Image3File
        {
            get
            {
                return _image3File;
            }
            set
            {
                _image3File = value;
            }
        }
        public string Image4File
        {
            get
            {
                return _image4File;
            }
            set
            {
                _image4File = value;
            }
        }
        public string Image5File
        {
            get
            {
                return _image5File;
            }
            set
            {
                _image5File = value;
            }
        }
        public string Image6File
        {
            get
            {
                return _image6File;
            }
            set
            {
                _image6File = value;
            }
        }
        /// <summary>
        /// The thumbnail accessors follow the same bare pattern as the image accessors above.
        /// </summary>
        public string Image1ThumbnailFile
        {
            get
            {
                return _image1ThumbnailFile;
            }
            set
            {
                _image1ThumbnailFile = value;
            }
        }
        public string Image2ThumbnailFile
        {
            get
            {
                return _image2ThumbnailFile;
            }
            set
            {
                _image2ThumbnailFile = value;
            }
        }
        public string Image3ThumbnailFile
        {
            get
            {
                return _image3ThumbnailFile;
            }
            set
            {
                _image3ThumbnailFile = value;
            }
        }
        public string Image4ThumbnailFile
        {
            get
            {
                return _image4ThumbnailFile;
            }
            set
            {
                _image4ThumbnailFile = value;
            }
        }
        public string Image5ThumbnailFile
        {
            get
            {
                return _image5ThumbnailFile;
            }
            set
            {
                _image5ThumbnailFile = value;
            }
        }
        public string Image6ThumbnailFile
        {
            get
            {
                return _image6ThumbnailFile;
            }
            set
            {
                _image6ThumbnailFile = value;
            }
        }
        #endregion

    }
}
