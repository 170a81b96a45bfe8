namespace Data.BusinessObjects
{
    /// <summary>
    /// Standing order of an account. Konto only holds a list of them.
    /// </summary>
    public class Dauerauftrag
    {
    }
}
