/*
 * Adds an IsSelected flag, with no Column attribute or change notification, to Sendeprotokoll.
 */
using Microsoft.Phone.Data.Linq.Mapping;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using KellermanSoftware.NinjaDatabasePro;

namespace Data.BusinessObjects
{
    public class SendeprotokollExt : Sendeprotokoll
    {
        public bool IsSelected
        {
            get;
            set;
        }
    }
}
