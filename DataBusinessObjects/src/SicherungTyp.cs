/*
 * Set by Sicherung.ParseSicherungFilename from the third filename field, "auto" or "man".
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Data.BusinessObjects
{
    public enum SicherungTyp
    {
        AutomatischeSicherung = 0,
        ManuelleSicherung = 1,
    }
}
