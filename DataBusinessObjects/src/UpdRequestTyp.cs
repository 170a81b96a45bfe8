/*
 * Request types kept per account in UpdListe strings as integers separated by ';' and cast back by
 * Benutzer's dictionary getters, so existing numeric values must stay unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Data.BusinessObjects
{
    public enum UpdRequestTyp
    {
        UEB = 0,//0
        SAL = 1,//1
        FGB = 2,//2
        KAZ = 3,
        TAB = 4,//4
        KKU = 5,
        KKS = 6,//6
        PPD = 7,
        FRD = 8,//8

        BUM = 9,
        BKU = 10,//10
        KIF = 11,//11
        WPD = 12,
        BKD = 13,
        SPA = 14,
        TUB = 15,
        TUE = 16,
        FAF = 17,//17
        CCS = 18,

        DAE = 19,
        DAB = 20,//20
        DAL = 21,//21
        CUB = 22,//22
        CUM = 23,//23
    }
}
