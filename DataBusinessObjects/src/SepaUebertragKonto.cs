namespace Data.BusinessObjects
{
    /// <summary>
    /// SEPA recipient account of an account. Konto only holds a list of them.
    /// </summary>
    public class SepaUebertragKonto
    {
    }
}
