/*
 * Maps a protocol record of an account to a LINQ to SQL table, holding identifying strings, a
 * timestamp, Vorgang and Url text, and the protocol body as a binary blob. The body is built by
 * AddProtocolChunk, which encodes each chunk as UTF-16 and appends its bytes to ProtokollBlob. It
 * is read back through Protokoll, which decodes the whole blob in one step. A string assigned to
 * Protokoll is kept only in memory and takes precedence over the blob when read. KnownType lets
 * data contract serialization accept SendeprotokollExt instances wherever this type is declared.
 */
using Microsoft.Phone.Data.Linq.Mapping;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Text;
using KellermanSoftware.NinjaDatabasePro;
using System.Runtime.Serialization;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Sendeprotokoll zu einem Konto.
    /// </summary>

    [KnownType(typeof(SendeprotokollExt))]
    [Table()]
    public class Sendeprotokoll : BusinessObject
    {
        #region *** Members ***
        [IgnoreColumn]
        private int _id;

        private string _blz;

        private string _kontonummer;

        private DateTime _datumUhrzeit;

        private string _vorgang;

        private string _url;

        private byte[] _protokollBlob;
        #endregion

        #region *** Konstruktoren ***
        public Sendeprotokoll()
            : base()
        {
        }
        #endregion

        #region *** Properties ***
        /// <summary>
        /// Database-generated identity key; AutoSync.OnInsert writes the new value back into ID
        /// after insert.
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
        public DateTime DatumUhrzeit
        {
            get
            {
                return this._datumUhrzeit;
            }
            set
            {
                this.RaisePropertyChanging("DatumUhrzeit");
                this._datumUhrzeit = value;
            }
        }
        /// <summary>
        /// Formats DatumUhrzeit with the current culture's default date and time pattern; the
        /// setter discards any value, and with no Column attribute the property is never stored.
        /// </summary>
        public string DateTimeFormated
        {
            get
            {
                return this._datumUhrzeit.ToString();
            }
            set
            {

            }
        }
        [Column]
        public string Vorgang
        {
            get
            {
                return this._vorgang;
            }
            set
            {
                this.RaisePropertyChanging("Vorgang");
                this._vorgang = value;
            }
        }

        [Column]
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                RaisePropertyChanging("Url");
                _url = value;
            }
        }
        /// <summary>
        /// Stored as IMAGE with UpdateCheck.Never, so LINQ to SQL leaves the blob out of its
        /// concurrency comparison on update.
        /// </summary>
        [Column(DbType = "IMAGE", UpdateCheck = UpdateCheck.Never)]
        public byte[] ProtokollBlob
        {
            get
            {
                return _protokollBlob;
            }
            set
            {
                RaisePropertyChanging("ProtokollBlob");
                _protokollBlob = value;
            }
        }
        /// <summary>
        /// In-memory only: it has no Column attribute, so it is neither persisted nor filled from
        /// the blob.
        /// </summary>
        private string _protokoll;
        public string Protokoll
        {
            get
            {
                // A non-empty assigned string wins; an empty or null one falls through to decoding
                // the blob, and with no blob the result is an empty string.
                if (_protokoll != null && _protokoll.Length > 0)
                    return _protokoll;
                if (this.ProtokollBlob != null && this.ProtokollBlob.Length > 0)
                {
                    // Decoding uses the same default little-endian UTF-16 encoding as
                    // AddProtocolChunk, so the stored bytes turn back into the appended text.
                    UnicodeEncoding uniEncoding = new UnicodeEncoding();
                    return uniEncoding.GetString(this.ProtokollBlob, 0, this.ProtokollBlob.Length);
                }
                return String.Empty;
            }
            set
            {
                _protokoll = value;
            }
        }
        #endregion

        #region To Byte
        public void AddProtocolChunk(string protocolChunk)
        {
            // Builds a new array rather than growing in place. Example: a 10-byte blob plus the
            // chunk "ab" (4 bytes in UTF-16) gives 14 bytes, with the chunk copied at index 10. A
            // null protocolChunk makes GetBytes throw.
            UnicodeEncoding uniEncoding = new UnicodeEncoding();
            byte[] blobNeu = uniEncoding.GetBytes(protocolChunk);
            var newLength = 0;
            if (this.ProtokollBlob != null)
                newLength += this.ProtokollBlob.Length;
            newLength += blobNeu.Length;
            byte[] sumBlob = new byte[newLength];

            var index = 0;
            if (this.ProtokollBlob != null)
            {
                this.ProtokollBlob.CopyTo(sumBlob, 0);
                index += this.ProtokollBlob.Length;
            }
            blobNeu.CopyTo(sumBlob, index);
            // Assigning through the property raises the changing notification; a non-empty
            // Protokoll string still hides the new bytes when read.
            this.ProtokollBlob = sumBlob;
        }
        #endregion
    }
}
