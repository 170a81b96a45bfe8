/*
 * Holds a currency pair and its rate as three strings, with no table mapping and no parsing of the
 * rate.
 */
namespace Data.BusinessObjects
{
    public class Wechselkurs
    {
        #region Private-Felder

        private string _waehrung1;
        private string _waehrung2;
        private string _kurs;

        #endregion

        #region Öffentliche Eigenschaften
        public string Waehrung1
        {
            get
            {
                return _waehrung1;
            }
            set
            {
                _waehrung1=value;
            }
        }

        public string Waehrung2
        {
            get
            {
                return _waehrung2;
            }
            set
            {
                _waehrung2 = value;
            }
        }
        public string Kurs
        {
            get
            {
                return _kurs;
            }
            set
            {
                _kurs = value;
            }
        }

        #endregion

        #region Construktoren
        public Wechselkurs()
        {
            _waehrung1 = string.Empty;
            _waehrung2 = string.Empty;
            _kurs = string.Empty;
        }

        /// <summary>
        /// Each null argument is replaced with an empty string, so ("EUR", null, "1,10") gives
        /// Waehrung2 "". The setters store null as given.
        /// </summary>
        public Wechselkurs(string waehrung1, string waehrung2, string kurs)
        {
            _waehrung1 = waehrung1 ?? string.Empty;
            _waehrung2 = waehrung2 ?? string.Empty;
            _kurs = kurs ?? string.Empty;
        }
        #endregion
    }
}
