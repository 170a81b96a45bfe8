/*
 * Holds the fields of a scheduled transfer in memory: the execution date, the amount and currency,
 * the ordering and receiving accounts with bank code, country code and sub-account, the name,
 * purpose text, text key and order id. It has no Table or Column attributes, so it is not mapped
 * to the database the way Banner is. The constructor sets the currency to EUR, and every other
 * field keeps its default until assigned. Setters store the value directly without raising
 * PropertyChanged, so notification happens only through explicit calls to RaisePropertyChanged.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;

#endregion

namespace Data.BusinessObjects
{
    public class Terminueberweisung : INotifyPropertyChanged
    {
        #region Private

        private DateTime _ausfuehrungsDatum;
        private double _betrag;
        private string _waehrungBetrag;
        private string _kontonummerAuftraggeber;
        private string _blzAuftraggeber;
        private string _laenderkennzeichenAuftraggeber;
        private string _unterkontomerkmalAuftraggeber;
        private string _kontonummerEmpfaenger;
        private string _blzEmpfaenger;
        private string _laenderkennzeichenEmpfaenger;
        private string _unterkontomerkmalEmpfaenger;
        private string _name;
        private string _verwendungszweck;
        private int _textschluessel;
        private string _auftragsid;

        #endregion

        /// <summary>
        /// On a new instance AusfuehrungsDatum is DateTime.MinValue and Betrag is 0 until they are
        /// set.
        /// </summary>
        public DateTime AusfuehrungsDatum { get { return _ausfuehrungsDatum; } set { _ausfuehrungsDatum = value; } }
        public double Betrag { get { return _betrag; } set { _betrag = value; } }
        public string WaehrungBetrag { get { return _waehrungBetrag; } set { _waehrungBetrag = value; } }
        public string KontonummerAuftraggeber { get { return _kontonummerAuftraggeber; } set { _kontonummerAuftraggeber = value; } }
        public string BlzAuftraggeber { get { return _blzAuftraggeber; } set { _blzAuftraggeber = value; } }
        public string LaenderkennzeichenAuftraggeber { get { return _laenderkennzeichenAuftraggeber; } set { _laenderkennzeichenAuftraggeber = value; } }
        public string UnterkontomerkmalAuftraggeber { get { return _unterkontomerkmalAuftraggeber; } set { _unterkontomerkmalAuftraggeber = value; } }
        public string KontonummerEmpfaenger { get { return _kontonummerEmpfaenger; } set { _kontonummerEmpfaenger = value; } }
        public string BlzEmpfaenger { get { return _blzEmpfaenger; } set { _blzEmpfaenger = value; } }
        public string LaenderkennzeichenEmpfaenger { get { return _laenderkennzeichenEmpfaenger; } set { _laenderkennzeichenEmpfaenger = value; } }
        public string UnterkontomerkmalEmpfaenger { get { return _unterkontomerkmalEmpfaenger; } set { _unterkontomerkmalEmpfaenger = value; } }
        public string Name { get { return _name; } set { _name = value; } }

        /// <summary>
        /// 1094 unmformatierte Zeichen für Verwendungszweck. Formatierung bei Strukturierung:
        /// SVWZ+Verwendungszweck/Ref.Nr.: ja85b01f298m65r1/URE+ureRefnr<ln>CRED+yes2b303i0m0o161a/DEBT+debtId<ln>
        /// Mandatsreferenz+refnr<ln>ABWA+abwaTExt<ln>ABWE+abweTExt<ln>OAMT+OriginalbetragOABW+Original-Waehrung<ln>
        /// </summary>
        public string Verwendungszweck { get { return _verwendungszweck; } set { _verwendungszweck = value; } }
        /// <summary>
        /// Institutsspezifischer Textschlüssel (DK-Konvention).
        /// </summary>
        public int Textschluessel { get { return _textschluessel; } set { _textschluessel = value; } }
        /// <summary>
        /// 16-stellige Nummer, zB 2010094001542750
        /// </summary>
        public string Auftragsid { get { return _auftragsid; } set { _auftragsid = value; } }

        public Terminueberweisung()
        {
            // Currency is the only field given a default, so a transfer built here reports EUR
            // unless WaehrungBetrag is overwritten.
            _waehrungBetrag = "EUR";
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// It is virtual so a subclass can add work around the notification; a name that matches no
        /// property still raises the event with that name.
        /// </summary>
        public virtual void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means that a subscriber removed between the
            // null check and the call cannot turn the invocation into a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
