/*
 * Stores rows that pair an IdBenutzer with a Kennung and a Segment string in a LINQ to SQL table.
 * As in the other mapped objects, each setter calls RaisePropertyChanging before it stores the
 * value.
 */
using Microsoft.Phone.Data.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using KellermanSoftware.NinjaDatabasePro;

namespace Data.BusinessObjects
{
    [Table]
    public class BpdDictionary : BusinessObject
    {
     /// <summary>
     /// This is the row version column. LINQ to SQL compares it on update and delete to detect rows
     /// changed since they were read, and it maintains the value itself, so code does not assign
     /// it.
     /// </summary>
     [Column(IsVersion = true)]
     private Binary version;


     #region Private-Felder
     [IgnoreColumn]
     private int _id;

     private int _idBenutzer;

     private string _kennung;

     private string _segment;
     #endregion

     #region Öffentliche Eigenschaften
     /// <summary>
     /// The key is generated by the database and synced back on insert, so it stays 0 until the
     /// first submit.
     /// </summary>
     [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity",
      CanBeNull = false, AutoSync = AutoSync.OnInsert)]
     public int ID
     {
      get
      {
       return _id;
      }
      set
      {
       RaisePropertyChanging("ID");
       _id = value;
      }
     }

     [Column]
     public int IdBenutzer
     {
      get
      {
       return _idBenutzer;
      }
      set
      {
       RaisePropertyChanging("IdBenutzer");
       _idBenutzer = value;
      }
     }

     [Column]
     public string Kennung
     {
      get
      {
       return _kennung;
      }
      set
      {
       RaisePropertyChanging("Kennung");
       _kennung = value;
      }
     }


     [Column]
     public string Segment
     {
      get
      {
       return _segment;
      }
      set
      {
       RaisePropertyChanging("Segment");
       _segment = value;
      }
     }
     #endregion
    }
}
