/*
 * Values run 1 to 3, so the default 0 matches no member.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Data.BusinessObjects
{
    public enum KennzeichenTyp
    {
        NichtBeantwortbar = 1, 
        BeantwortbarSMC = 2, 
        BeantwortbarLink = 3 
    }
}
