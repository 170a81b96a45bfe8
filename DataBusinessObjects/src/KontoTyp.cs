using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Verschiedene Kontotypen. 
    /// In Datenbank als Int gespeichert -> nicht ändern!
    /// </summary>
    public enum KontoTyp
    {
        /// <summary>
        /// Stored as int; renumbering breaks existing rows. Add new types with new numbers only.
        /// </summary>
        Unknown = 0,
        Giro = 1,
        Bar = 2,
        Spar = 3,
        Festgeld = 4,
        Depot = 5,
        Darlehen = 6,
        Kreditkarte = 7,
        Offlinedepot = 8,
        External = 9,
        Baupar = 10         //Bausparkonto
    }
}
