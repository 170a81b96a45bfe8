/*
 * Extends an account with list state: a Selected flag, a separator flag, a NormalesKonto flag and
 * a temporary SMWebBenutzer. None of these carry column attributes here. The second constructor
 * takes over the values of an existing Konto, and equality is decided by ID alone.
 */
namespace Data.BusinessObjects
{
 public class KontoExt : Konto
 {
  private SMWebBenutzer _tempSMWebBenutzer;

  private bool _separatorFuerListe;

  private bool _selected = true;

  private bool _normalesKonto = true;

  public KontoExt() {}

  /// <summary>
  /// Copies the listed Konto properties one by one. A property not in this list keeps its default
  /// in the new object.
  /// </summary>
  public KontoExt(Konto k)
  {
   ActiveUserID = k.ActiveUserID;
   Blz = k.Blz;
   Iban = k.Iban;
   ID = k.ID;
   Inhaber = k.Inhaber;
   KontoArt = k.KontoArt;
   KontoName = k.KontoName;
   KontoNr = k.KontoNr;
   LaenderKennzeichen = k.LaenderKennzeichen;
   LetzteAktualisierung = k.LetzteAktualisierung;
   Rundruf = k.Rundruf;
   KontoSaldo = k.KontoSaldo;
   VormerkSaldo = k.VormerkSaldo;
   SortingOrder = k.SortingOrder;
   TurnoverCount = k.TurnoverCount;
   Umsaetze = k.Umsaetze;
   UmsatzWrapperID = k.UmsatzWrapperID;
   Unterkontomerkmal = k.Unterkontomerkmal;
  }

  public bool Selected
  {
   get
   {
    return _selected;
   }
   set
   {
    // Stores and then raises PropertyChanged. The other added flags raise nothing when set.
    _selected = value;
    RaisePropertyChanged("Selected");
   }
  }

  public SMWebBenutzer TempSMWebBenutzer
  {
   get
   {
    return _tempSMWebBenutzer;
   }
   set
   {
    _tempSMWebBenutzer = value;
   }
  }

  public bool SeparatorFuerListe
  {
   get
   {
    return _separatorFuerListe;
   }
   set
   {
    _separatorFuerListe = value;
   }
  }

  public bool NormalesKonto
  {
   get
   {
    return _normalesKonto;
   }
   set
   {
    _normalesKonto = value;
   }
  }

  /// <summary>
  /// Two KontoExt objects are equal when their IDs match, so two unsaved accounts with ID 0 also
  /// count as equal. A plain Konto or null never compares equal.
  /// </summary>
  public override bool Equals(object obj)
  {
   if (obj is KontoExt)
   {
    var other = (KontoExt) obj;

    if (other.ID==ID)
    {
     return true;
    }
   }

   return false; 
  }

 }

}
