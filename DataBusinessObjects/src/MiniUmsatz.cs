/*
 * Carries a set of entry values as plain get/set properties, with no change events and no database
 * mapping attributes. ZeigeDatum decides from NormalerUmsatz and Vorgemerkt whether a date is
 * shown.
 */
using System;
using System.Windows.Media;
using System.Windows;

namespace Data.BusinessObjects
{
    public class MiniUmsatz
    {
        private int _id;
        private int _idKonto;
        /// <summary>
        /// Betrag is a double, and this class applies no rounding or currency to it.
        /// </summary>
        private double _betrag;
        private string _verwendungszweck;
        /// <summary>
        /// WertstellungsDatum stays at DateTime.MinValue until it is set.
        /// </summary>
        private DateTime _wertstellungsDatum;
        private string _kontonummer;
        private bool _vorgemerkt;
        private string _name;

        private bool _neuerUmsatz;
        private bool _kontoUmsatzFuerSuche;
        /// <summary>
        /// Starts true, so a new object counts as NormalerUmsatz until set otherwise, which makes
        /// ZeigeDatum true for it by default.
        /// </summary>
        private bool _normalerUmsatz = true;

        private bool _photosAttached;
        /// <summary>
        /// Kept out of data-contract serialization together with its property, so a deserialized
        /// object has no image until one is assigned.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        private ImageSource _photoAttachedImage;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int IdKonto
        {
            get { return _idKonto; }
            set { _idKonto = value; }
        }

        public double Betrag
        {
            get { return _betrag; }
            set { _betrag = value; }
        }

        public string Verwendungszweck
        {
            get { return _verwendungszweck; }
            set { _verwendungszweck = value; }
        }

        public DateTime WertstellungsDatum
        {
            get { return _wertstellungsDatum; }
            set { _wertstellungsDatum = value; }
        }

        public string Kontonummer
        {
            get { return _kontonummer; }
            set { _kontonummer = value; }
        }

        public bool Vorgemerkt
        {
            get { return _vorgemerkt; }
            set { _vorgemerkt = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool NeuerUmsatz
        {
            get { return _neuerUmsatz; }
            set { _neuerUmsatz = value; }
        }

        public bool KontoUmsatzFuerSuche
        {
            get { return _kontoUmsatzFuerSuche; }
            set { _kontoUmsatzFuerSuche = value; }
        }

        public bool NormalerUmsatz
        {
            get { return _normalerUmsatz; }
            set { _normalerUmsatz = value; }
        }

        public bool PhotosAttached
        {
            get { return _photosAttached; }
            set { _photosAttached = value; }
        }

        [System.Runtime.Serialization.IgnoreDataMember]
        public ImageSource PhotoAttachedImage
        {
            get { return _photoAttachedImage; }
            set { _photoAttachedImage = value; }
        }

        /// <summary>
        /// Ist das Flag für das Datum gesetzt. D.h. ob es ein genannnter Umsatz ist (mit Datume)
        /// oder allgemeiner Umsatz (ohne Datum).
        /// </summary>
        public bool ZeigeDatum
        {
            get
            {
                // True only when NormalerUmsatz is true and Vorgemerkt is false. The pair (true,
                // false) gives true, while (true, true) and (false, either) give false.
                if (this.NormalerUmsatz)
                {
                    if (this.Vorgemerkt)
                    {	// Bei Vormerkung kein Datumsanzeige
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
