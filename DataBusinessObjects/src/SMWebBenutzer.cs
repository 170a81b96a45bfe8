/*
 * Holds a set of bank-access values in memory with no table mapping, including Blz,
 * Benutzerkennung, Kundennummer, PIN settings and the list of assigned account numbers. It
 * implements INotifyPropertyChanged itself instead of deriving from BusinessObject. Only
 * Benutzerkennung, LabelBenutzerkennung and PinFormat raise the event, so bindings to the other
 * properties do not refresh when those values change. KontoExt keeps one of these in
 * TempSMWebBenutzer.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Data.BusinessObjects
{
    public class SMWebBenutzer : INotifyPropertyChanged
    {
        #region Private-Felder
        private string _blz;

        private string _benutzerkennung;

        private string _kundennummer;

        private int _hbciversion;


        private string _kommadresse;


        private string _labelBenutzerkennung;

        /// <summary>
        /// Starts as an empty list so callers can add at once. The setter accepts null, after which
        /// AssignedAccounts returns null.
        /// </summary>
        private List<string> _assignedAccounts = new List<string>();


        private int _pinFormat;

        private string _pin;

        private string _tempId;

        private string _verfahrensCodes;

        private string _bankName;
        #endregion

        #region Öffentliche Eigenschaften
        public string Blz
        {
            get
            {
                return _blz;
            }
            set
            {
                _blz = value;
            }
        }



        public string Benutzerkennung
        {
            get
            {
                return _benutzerkennung;
            }
            set
            {
                _benutzerkennung = value;
                // Raised after storing, so handlers read the new value.
                RaisePropertyChanged("Benutzerkennung");
            }
        }



        public string Kundennummer
        {
            get
            {
                return _kundennummer;
            }
            set
            {
                _kundennummer = value;
            }
        }



        public int Hbciversion
        {
            get
            {
                return _hbciversion;
            }
            set
            {
                _hbciversion = value;
            }
        }


        public string Kommadresse
        {
            get
            {
                return _kommadresse;
            }
            set
            {
                _kommadresse = value;
            }
        }


        public string LabelBenutzerkennung
        {
            get
            {
                return _labelBenutzerkennung;
            }
            set
            {
                _labelBenutzerkennung = value;
                // Same order as Benutzerkennung: store first, then notify.
                RaisePropertyChanged("LabelBenutzerkennung");
            }
        }


        public int PinFormat
        {
            get
            {
                return _pinFormat;
            }
            set
            {
                _pinFormat = value;
                RaisePropertyChanged("PinFormat");
            }
        }



        public string Pin
        {
            get
            {
                return _pin;
            }
            set
            {
                _pin = value;
            }
        }


        public string TempId
        {
            get
            {
                return _tempId;
            }
            set
            {
                _tempId = value;
            }
        }

        public List<string> AssignedAccounts
        {
            get
            {
                return _assignedAccounts;
            }
            set
            {
                _assignedAccounts = value;
            }
        }



        public string VerfahrensCodes
        {
            get
            {
                return _verfahrensCodes;
            }
            set
            {
                _verfahrensCodes = value;
            }
        }



        /// <summary>
        /// An auto-property with no notification; it defaults to false.
        /// </summary>
        public bool PinSpeichern
        {
            get;
            set;
        }

        public string BankName
        {
            get
            {
                return _bankName;
            }
            set
            {
                _bankName = value;
            }
        }

        #endregion
    
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate into a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot cause a null invocation. Without
        /// subscribers nothing happens. The method is virtual, so subclasses can change how the
        /// event is raised.
        /// </summary>
        public virtual void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }
}
