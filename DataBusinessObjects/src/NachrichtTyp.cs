/*
 * Two members with explicit values 0 and 1; Nachricht is the default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Data.BusinessObjects
{
    public enum NachrichtTyp
    {
        Nachricht = 0,
        Gesendet = 1,
    }
}
