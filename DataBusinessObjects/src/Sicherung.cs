using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Describes one backup file, built from its name; not stored in the database.
    /// </summary>
    public class Sicherung : INotifyPropertyChanged
    {
        private SicherungTyp _sicherungTyp;
        private Speicherort _speicherOrt;
        private DateTime _timeStamp;
        private String _filename;

        public SicherungTyp SicherungTyp
        {
            get { return _sicherungTyp; }
            set { _sicherungTyp = value; }
        }

        public Speicherort SpeicherOrt
        {
            get { return _speicherOrt; }
            set { _speicherOrt = value; }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        public String Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        /// <summary>
        /// New entries start selected.
        /// </summary>
        private Boolean _selected = true;
        public Boolean Selected
        {
            get { return _selected; }
            set 
            { 
                _selected = value;
                RaisePropertyChanged("Selected");
            }
        }

        /// <summary>
        /// Parsed den Sicherung Filenamen und holt sich die wichtigsten Informationen raus.
        /// z.B. Filename: CashMaster_Sicherung_man_V0.1_2011-12-15_16-23_Lokale_Sicherung.cmb 
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static Sicherung ParseSicherungFilename(String filename)
        {
            // Expects fields split by '_': index 2 is "auto" or "man", index 4 the date as
            // yyyy-MM-dd, index 5 the time as HH-mm-ss or HH-mm, with the extension when it is the
            // last field. Fewer fields throw IndexOutOfRangeException.
            var filenameEntries = filename.Split('_');
            Sicherung s = new Sicherung();
            s.SpeicherOrt = Speicherort.Lokal;
            s.Filename = filename;

            // Any other value leaves the default, AutomatischeSicherung.
            if (filenameEntries[2] == "auto")
                s.SicherungTyp = SicherungTyp.AutomatischeSicherung;
            else if (filenameEntries[2] == "man")
                s.SicherungTyp = SicherungTyp.ManuelleSicherung;

            var date = filenameEntries[4].Split('-');
            //without the trailing .zip or .cmb
            var time = System.IO.Path.GetFileNameWithoutExtension(filenameEntries[5]).Split('-');

            // Example "2011-12-15" and "16-23" give date [2011,12,15] and time [16,23]; time[2]
            // exists only if the time field has three parts; otherwise the seconds are 0.
            s.TimeStamp = new DateTime(Convert.ToInt32(date[0]),
                                       Convert.ToInt32(date[1]),
                                       Convert.ToInt32(date[2]),
                                       Convert.ToInt32(time[0]),
                                       Convert.ToInt32(time[1]),
                                       time.Length > 2 ? Convert.ToInt32(time[2]) : 0);
            return s;
        }


        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void RaisePropertyChanged(string propertyName)
        {
            // Copied to a local so a handler removed on another thread between the check and the
            // call cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));

        }
        #endregion
    }
}
