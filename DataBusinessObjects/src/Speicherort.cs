/*
 * Type of Sicherung.SpeicherOrt; ParseSicherungFilename always assigns Lokal.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Data.BusinessObjects
{
    public enum Speicherort
    {
        Lokal = 0,
        Skydrive = 1,
        Dropbox = 2
    }
}
