/*
 * Writes accounts and their balances through the shared SqlDatabase.Instance context and controls
 * when SubmitChanges runs.
 */
using Data.BusinessObjects;

namespace Data
{
    public static class BusinessObjectsExtensions
    {
        /// <summary>
        /// Sets the account key before queuing the insert. With submit false, the row stays pending
        /// until a later SubmitChanges.
        /// </summary>
        public static void Insert(this Saldo s,int idKonto, bool submit=true)
        {
            var db=SqlDatabase.Instance;
            s.IDKonto=idKonto;
            db.Salden.InsertOnSubmit(s);
            if (submit) db.SubmitChanges();
        }

        public static void Insert(this Konto k)
        {
            var db = SqlDatabase.Instance;
            // ID 0 marks an account that is not yet inserted. It is submitted first, so the
            // balances below take k.ID as it stands after that insert, and one final submit writes
            // both balances.
            if (k.ID==0)
            {
                db.Konten.InsertOnSubmit(k);
                db.SubmitChanges();
            }
            if (k.KontoSaldo!=null)
                Insert(k.KontoSaldo,k.ID, false);
            if (k.VormerkSaldo!=null)
                Insert(k.VormerkSaldo, k.ID, false);
            db.SubmitChanges();
        }
    }
}
