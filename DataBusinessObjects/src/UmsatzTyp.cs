using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Data.BusinessObjects
{
    /// <summary>
    /// Der Typ des Umsatzes. Je nachdem ob es sich um einen Umsatz auf einem Girokonto handelt,
    /// oder um eine Transaktion auf einem Creditkartenkonto.
    /// Wird benötigt, damit der png-Generator weiß, welches Design er nehmen muss.
    /// </summary>
    public enum UmsatzTyp
    {
        /// <summary>
        /// Decides which design the png generator uses; add a member only with a matching design.
        /// </summary>
        Girokonto = 0,
        Kreditkartenkonto = 1,
    }
}
