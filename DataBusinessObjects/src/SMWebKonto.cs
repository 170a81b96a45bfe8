/*
 * Holds one account record as plain settable properties, with no validation, conversion or logic
 * between them. Each property reads and writes only its own private field, so values come back
 * exactly as callers stored them.
 */
namespace Data.BusinessObjects
{
    public class SMWebKonto
    {
        /// <summary>
        /// Every string field starts as null until set; nothing here supplies empty strings or
        /// checks length or format.
        /// </summary>
        private string _blz;
        private string _kontonummer;
        private string _unterkontomerkmal;
        private string _tempId;
        private string _assignedBenutzer;
        /// <summary>
        /// Unlike the string fields, this starts at the default value of KontoTyp until a caller
        /// sets KontoArt.
        /// </summary>
        private KontoTyp _kontoArt;
        private string _kontoName;
        private string _inhaber;
        private string _iban;
        private string _laenderKennzeichen;
        /// <summary>
        /// It is exposed through the property KontoWaehrung, so code that looks up members by name
        /// must use that spelling.
        /// </summary>
        private string _kontowaehrung;

        public string Blz
        {
            get { return _blz; }
            set { _blz = value; }
        }

        public string Kontonummer
        {
            get { return _kontonummer; }
            set { _kontonummer = value; }
        }

        public string Unterkontomerkmal
        {
            get { return _unterkontomerkmal; }
            set { _unterkontomerkmal = value; }
        }

        public string TempId
        {
            get { return _tempId; }
            set { _tempId = value; }
        }

        public string AssignedBenutzer
        {
            get { return _assignedBenutzer; }
            set { _assignedBenutzer = value; }
        }

        public KontoTyp KontoArt
        {
            get { return _kontoArt; }
            set { _kontoArt = value; }
        }

        public string KontoName
        {
            get { return _kontoName; }
            set { _kontoName = value; }
        }

        public string Inhaber
        {
            get { return _inhaber; }
            set { _inhaber = value; }
        }

        public string Iban
        {
            get { return _iban; }
            set { _iban = value; }
        }

        public string LaenderKennzeichen
        {
            get { return _laenderKennzeichen; }
            set { _laenderKennzeichen = value; }
        }

        public string KontoWaehrung
        {
            get { return _kontowaehrung; }
            set { _kontowaehrung = value; }
        }

    }
}
