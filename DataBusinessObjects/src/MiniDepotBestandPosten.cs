/*
 * Holds a light view of a depot posten for lists and search. Its Details text is rebuilt from
 * Stueckzahl and Kurs whenever Stueckzahl, Kurs or Kennnummer is set. The public Id lets
 * DepotBestandPosten.Find fetch the full row.
 */
using System;
using Data.BusinessObjects;

namespace Data.BusinessObjects
{
    public class MiniDepotBestandPosten
    {
        /// <summary>
        /// Public fields rather than properties. DepotBestandPosten.Find compares this Id with the
        /// stored posten's Id.
        /// </summary>
        public int Id;

        public int IdKonto;

        private string _Bezeichnung;

        private string _Stueckzahl;

        private string _Kurs;

        private string _KursDatum;

        private string _Kennnummer;

        private string _BoersenPlatz;

        /// <summary>
        /// A double here, while DepotBestandPosten keeps the value as text, so filling it from a
        /// posten needs a conversion.
        /// </summary>
        private double _NominalerWert;

        private string _NominalerWertMitWaehrung;

        private string _Details;

        /// <summary>
        /// Defaults to true, while FuerSuche defaults to false.
        /// </summary>
        private bool _NormalerPosten = true;
        public bool NormalerPosten
        {
            get
            {
                return _NormalerPosten;
            }
            set
            {
                _NormalerPosten = value;
            }
        }

        private bool _FuerSuche;
        public bool FuerSuche
        {
            get
            {
                return _FuerSuche;
            }
            set
            {
                _FuerSuche = value;
            }
        }

        public string NominalerWertMitWaehrung
        {
            get
            {
                return _NominalerWertMitWaehrung;
            }
            set
            {
                _NominalerWertMitWaehrung = value;
            }
        }

        public double NominalerWert
        {
            get
            {
                return _NominalerWert;
            }
            set
            {
                _NominalerWert = value;
            }
        }


        public string BoersenPlatz
        {
            get
            {
                return _BoersenPlatz;
            }
            set
            {
                _BoersenPlatz = value;
            }
        }

        public string Kennnummer
        {
            get
            {
                return _Kennnummer;
            }
            set
            {
                // Kennnummer is not part of the Details text, but setting it still rebuilds
                // Details from the current Stueckzahl and Kurs.
                _Kennnummer = value;
                _Details = GetDetailsString();
            }

        }

        public string KursDatum
        {
            get
            {
                return _KursDatum;
            }
            set
            {
                _KursDatum = value;
            }
        }

        public string Kurs
        {
            get
            {
                return _Kurs;
            }
            set
            {
                _Kurs = value;
                _Details = GetDetailsString();
            }

        }

        public string Stueckzahl
        {
            get
            {
                return _Stueckzahl;
            }
            set
            {
                _Stueckzahl = value;
                _Details = GetDetailsString();
            }
        }

        public string Bezeichnung
        {
            get
            {
                return _Bezeichnung;
            }
            set
            {
                _Bezeichnung = value;
            }
        }

        /// <summary>
        /// Read-only and null until one of the three setters runs. Setting Stueckzahl "100" and
        /// then Kurs "25,40" gives "100 / " after the first step and "100 / 25,40" after the
        /// second.
        /// </summary>
        public string Details
        {
            get
            {
                return _Details;
            }
        }

        /// <summary>
        /// Formats Stueckzahl and Kurs separated by " / ". A null part is formatted as an empty
        /// string.
        /// </summary>
        private string GetDetailsString()
        {
            return String.Format("{0} / {1}", _Stueckzahl, _Kurs);
        }
    }
}
