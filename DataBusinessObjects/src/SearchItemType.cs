using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Der Typ des Suchergebnis. Mit der Auslistung hier wird die Anzeige des Suchergebnisses gesteuert
    /// </summary>
    public enum SearchItemType
    {
        /// <summary>
        /// No explicit values, so Giro is 0; reordering changes the numbers.
        /// </summary>
        Giro,
        Kreditkarte,
        Depot
    }
}
