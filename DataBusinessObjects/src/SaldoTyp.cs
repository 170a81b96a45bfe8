using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Numeric values may be persisted; keep them stable.
    /// </summary>
    public enum SaldoTyp
    {
        /// <summary>
        /// Saldo berechnet aus den vorhandenen Umsätzen auf dem Konto
        /// </summary>
        Umsatzsaldo = 0,
        /// <summary>
        /// Kontosaldo, so wie er von der Bank berechnet wird. Kann unerwarteten Mehr/Minderungen enthalten
        /// </summary>
        Kontosaldo = 1,
        /// <summary>
        /// Vorgemerkter Betrag. D.h. wenn der Bankarbeitstag über den Kalendertag hinausgeht.
        /// Der verfügbare Saldo ist: Kontosaldo - Vorgemerkt
        /// </summary>
        Vorgemerkt = 2,
        /// <summary>
        /// Käufelichkeit des Depots
        /// </summary>
        Depotwert = 3
    }
}
