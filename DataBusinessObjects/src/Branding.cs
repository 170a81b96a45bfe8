/*
 * Holds one branding record through table-mapped properties that call RaisePropertyChanging before
 * each store. GetBranding reads the first stored row. When the database is disposed or the table
 * is empty, it returns a fresh default object instead, so callers get a non-null instance either
 * way. The e-mail and phone getters strip their link prefixes, HasContactData builds on those
 * stripped values, and GetImage turns the raw logo bytes into a bitmap.
 */
using System;
using System.Linq;
using System.Data.Linq.Mapping;
using KellermanSoftware.NinjaDatabasePro;
using System.IO;

namespace Data.BusinessObjects
{
    [Table]
    public class Branding : BusinessObject
    {
        [IgnoreColumn]
        private int _id;
        private long _idWidget;
        private string _blz;
        private string _name;
        private string _shortName;
        private string _httpLink;

        private string _emailLink;
        private string _telLink;

        private sbyte[] _logo; // Image Blob
        private byte[] _newlogo; // Image Blob
        private string _httpLinkLabel;
        private string _emailLinkLabel;
        private string _telLinkLabel;
        private string _hotlineText;
        private int _version;

        [Column(IsPrimaryKey = true, IsDbGenerated = true, AutoSync = AutoSync.OnInsert, DbType = "INT NOT NULL Identity", CanBeNull = false)]
        public int ID
        {
            get { return _id; }
            set { RaisePropertyChanging(GetMemberName(() => ID)); _id = value; }
        }

        [Column]
        public long IdWidget
        {
            get { return _idWidget; }
            set { RaisePropertyChanging(GetMemberName(() => IdWidget)); _idWidget = value; }
        }

        [Column]
        public string Blz
        {
            get { return _blz; }
            set { RaisePropertyChanging(GetMemberName(() => Blz)); _blz = value; }
        }

        [Column]
        public string Name
        {
            get { return _name; }
            set { RaisePropertyChanging(GetMemberName(() => Name)); _name = value; }
        }

        [Column]
        public string ShortName
        {
            get { return _shortName; }
            set { RaisePropertyChanging(GetMemberName(() => ShortName)); _shortName = value; }
        }

        [Column]
        public string HttpLink
        {
            get { return _httpLink; }
            set { RaisePropertyChanging(GetMemberName(() => HttpLink)); _httpLink = value; }
        }

        [Column]
        public string EmailLink
        {
            get
            {
                // Null reads as an empty string. Otherwise every "mailto:" is removed,
                // case-sensitively, and the rest is trimmed, so " mailto:ab " reads as "ab". The
                // field itself keeps the raw value.
                if (_emailLink == null)
                    return string.Empty;
                else
                    return _emailLink.Replace("mailto:", string.Empty).Trim();
            }
            set { RaisePropertyChanging(GetMemberName(() => EmailLink)); _emailLink = value; }
        }

        [Column]
        public string TelLink
        {
            get
            {
                // Works the same as EmailLink, but with "tel:": "tel:0123 " reads as "0123", and
                // null reads as an empty string.
                if (_telLink == null)
                    return string.Empty;
                else
                    return _telLink.Replace("tel:", string.Empty).Trim();
            }
            set { RaisePropertyChanging(GetMemberName(() => TelLink)); _telLink = value; }
        }

        /// <summary>
        /// Logo has no [Column] attribute, and its setter raises no change event, unlike the mapped
        /// properties.
        /// </summary>
        public sbyte[] Logo
        {
            get { return _logo; }
            set { _logo = value; }
        }

        [Column]
        [IgnoreColumn]
        public byte[] NewLogo
        {
            get { return _newlogo; }
            set { RaisePropertyChanging(GetMemberName(() => NewLogo)); _newlogo = value; }
        }

        [Column]
        public string HttpLinkLabel
        {
            get { return _httpLinkLabel; }
            set { RaisePropertyChanging(GetMemberName(() => HttpLinkLabel)); _httpLinkLabel = value; }
        }

        [Column]
        public string EmailLinkLabel
        {
            get { return _emailLinkLabel; }
            set { RaisePropertyChanging(GetMemberName(() => EmailLinkLabel)); _emailLinkLabel = value; }
        }

        [Column]
        public string TelLinkLabel
        {
            get { return _telLinkLabel; }
            set { RaisePropertyChanging(GetMemberName(() => TelLinkLabel)); _telLinkLabel = value; }
        }

        [Column]
        public string HotlineText
        {
            get { return _hotlineText; }
            set { RaisePropertyChanging(GetMemberName(() => HotlineText)); _hotlineText = value; }
        }

        [Column]
        public int Version
        {
            get { return _version; }
            set { RaisePropertyChanging(GetMemberName(() => Version)); _version = value; }
        }

        public static Branding GetBranding()
        {
            // A disposed database is not queried at all. The code falls through to the default
            // object.
            if (!SqlDatabase.Disposed)
            {
                // FirstOrDefault takes whichever row the query yields first. When there are
                // several rows, no order is set here.
                var first = SqlDatabase.Instance.Branding.FirstOrDefault();
                if (first != null)
                    return first;
            }

            // Collection empty, return default instance.
            return new Branding();
        }

        public bool HasContactData
        {
            get
            {
                // Uses the stripped getters, so a stored value of just "mailto:" becomes an empty
                // string and does not count. A default Branding from GetBranding gives false.
                return !string.IsNullOrEmpty(EmailLink) ||
                       !string.IsNullOrEmpty(TelLink) ||
                       !string.IsNullOrEmpty(HttpLink);
            }
            // Assignments are discarded. The value is always computed from the three links.
            set { }
        }


        public System.Windows.Media.Imaging.BitmapImage GetImage()
        {
            if (_logo != null)
            {
                // Casting through Array lets the CLR view the sbyte[] as a byte[] over the same
                // array without copying, which a direct cast does not allow.
                byte[] bytes = (byte[])(Array)_logo; // (Wegen der signed bytes)
                var stream = new MemoryStream(bytes, 0, bytes.Length); //create a new memory stream
                System.Windows.Media.Imaging.BitmapImage bmp = new System.Windows.Media.Imaging.BitmapImage();
                bmp.SetSource(stream);
                return bmp;
            }
            else
            {
                // No logo gives null, so callers have to handle a missing image.
                return null;
            }
        }
    }
}
