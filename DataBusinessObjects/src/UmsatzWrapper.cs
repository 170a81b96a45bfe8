/*
 * Packs a list of Umsatz records into one byte array and unpacks it again. The blob holds a
 * version number followed by each record serialized with the de-DE culture. The record count is
 * kept in UmsatzBlobCount, because loading reads exactly that many records and the blob has no end
 * marker. UmsaetzeLaden therefore needs the blob and the count as UmsaetzeSpeichern left them.
 */
using System;
using System.Collections.Generic;
using KellermanSoftware.NinjaDatabasePro;
using System.IO;
using System.Globalization;


namespace Data.BusinessObjects
{
    public class UmsatzWrapper
    {
        public int ID { get; set; }

        private byte[] _umsatzBlob;
        public byte[] UmsatzBlob
        {
            get
            {
                return _umsatzBlob;
            }
            set
            {
                _umsatzBlob = value;
            }
        }



        private int _umsatzBlobCount;
        public int UmsatzBlobCount
        {
            get
            {
                return _umsatzBlobCount;
            }
            set
            {
                _umsatzBlobCount = value;
            }
        }




        /// <summary>
        /// True by default, meaning the blob starts with the version int. When it is false, no
        /// header is read and records are deserialized as version 0.
        /// </summary>
        [IgnoreColumn]
        private bool _readVersion = true;
        [IgnoreColumn]
        public bool ReadVersion
        {
            get
            {
                return _readVersion;
            }
            set
            {
                _readVersion = value;
            }
        }



        public void UmsaetzeSpeichern(IList<Umsatz> umsatzListe)
        {
            // 800 bytes per record is only an initial capacity; the stream grows if the records
            // are larger. An empty list gives capacity 0 and a blob holding just the 4-byte
            // version.
            using (var ms = new MemoryStream(800*umsatzListe.Count))
            {
                var ci = new CultureInfo("de-DE");
                var binWrt = new BinaryWriter(ms);

                // Version header, read first by UmsaetzeLaden: 2, whose records carry NeuerUmsatz.
                binWrt.Write(2);
                for (int i = 0; i < umsatzListe.Count; i++)
                {
                    Umsatz umsatz = umsatzListe[i];
                    umsatz.Serialize(binWrt, ci);
                }
                // Closing flushes the writer into the stream. ToArray still returns the bytes of a
                // closed MemoryStream.
                binWrt.Close();
                UmsatzBlob = ms.ToArray();
                // Must match the number of records written, because UmsaetzeLaden loops exactly
                // this many times.
                UmsatzBlobCount = umsatzListe.Count;
            }


        }

        public List<Umsatz> UmsaetzeLaden()
        {
            var result = new List<Umsatz>();

            // Without a blob the result is an empty list, and the count is not looked at.
            if (UmsatzBlob == null) return result;

            using (var ms = new MemoryStream(UmsatzBlob))
            {
                var ci = new CultureInfo("de-DE");
                var binRead = new BinaryReader(ms);

                var serializeVersion = 0;
                if (ReadVersion) serializeVersion = binRead.ReadInt32();

                // Records are read in the order they were written. A count of 0 yields an empty
                // list even if bytes remain after the header.
                for (int i = 0; i < UmsatzBlobCount; i++)
                {
                    var umsatz = new Umsatz();
                    umsatz.Deserialize(binRead, ci, serializeVersion);
                    result.Add(umsatz);
                }
            }

            return result;
        }        
    }
}
