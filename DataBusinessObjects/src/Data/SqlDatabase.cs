/*
 * Wraps a LINQ to SQL DataContext over a password-protected database file in isolated storage and
 * exposes it as one shared static instance, with one Table per stored business type.
 * InitializeDatabase must run first. It keeps the password only in XOR-masked form, builds the
 * shared context through CreateContext, and then either creates the schema or upgrades it. The
 * static Save overloads insert an object whose ID is still 0 and submit, while the Benutzer and
 * Konto overloads also write dependent rows and copy generated keys back. Other helpers store
 * photos as encrypted JPEG files keyed from Settings, load the bank code list from a CSV file, and
 * keep a cached, sorted account collection that deletion and refresh edit or replace.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Data.Linq;
using System.Data.Linq.Mapping; 
using System.Text;
using Microsoft.Phone.Data.Linq;
using Microsoft.Phone.Data;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;
using System.IO;
using Data.BusinessObjects;
using KellermanSoftware.WindowsPhoneDatabase.Linq;
using System.Security.Cryptography;


namespace Data 
{
    /// <summary>
    /// The constructor is private, so instances come only from CreateContext, either the shared one
    /// kept in Instance or short-lived ones such as those used by PerformDatabaseUpdate.
    /// </summary>
    public class SqlDatabase : DataContext
    {
        #region Props

        /// <summary>
        /// This stays null until InitializeDatabase has run, so Instance and every static member
        /// that goes through it depend on that call having happened first.
        /// </summary>
        private static SqlDatabase _database;
        public static SqlDatabase Instance
        {
            get { return _database; }
        }

        /// <summary>
        /// LINQ to SQL binds each public Table&lt;T&gt; field of the context to the table mapped
        /// for T. CreateDatabase builds tables for all of them on a new file, while an existing
        /// file only gains new columns or tables through the steps in PerformSchemaUpdate.
        /// </summary>
        public Table<Benutzer>      Benutzer;
        public Table<TanMedium>     TanMedium;
        public Table<TanVerfahren>  TanVerfahren;
        public Table<Bank>          Banken;
        public Table<Konto>         Konten;
        public Table<Saldo>         Salden;
        public Table<Umsatz>        Umsaetze;
        public Table<KreditkarteUmsatz> KreditkarteUmsaetze;
        public Table<Vorlage>       Vorlagen;
        public Table<Settings>      Settings;
        public Table<Branding>      Branding;
        public Table<Banner>        Banner;
        public Table<Nachricht>     Nachrichten;
        public Table<Erinnerung>    Erinnerungen;
        public Table<Data.BusinessObjects.Sendeprotokoll> Sendeprotokolle;
        public Table<KontoUpdDictionary> KontoUpdDictionaries;
        public Table<TempKontoUpdDictionary> TempKontoUpdDictionaries;
        public Table<BpdDictionary> BpdDictionaries;
        public Table<DepotBestandPosten> DepotBestandPostens;
        public Table<DepotBestandUnterposten> DepotBestandUnterpostens;

        /// <summary>
        /// This starts as true, and the class itself only ever sets it to true. GetAllNachrichten,
        /// GetSpecifiedNachrichten and GetAllAccounts read the database only after Disposed has
        /// been set to false through the setter.
        /// </summary>
        private static bool _disposed = true;
        public static bool Disposed
        {
            get { return _disposed; }
            set { _disposed = value; }
        }

        /// <summary>
        /// This is set to true only by InitializeDatabase, when the database file did not exist
        /// yet. This class never resets it.
        /// </summary>
        private static bool _dbJustCreated = false;
        public static bool DbJustCreated
        {
            get { return _dbJustCreated; }
            set { _dbJustCreated = value; }
        }

        /// <summary>
        /// _m holds one random mask character per password character, and _p holds the password
        /// XORed with that mask. The plain password is rebuilt only inside CreateContext. Both
        /// fields are null until InitializeDatabase runs.
        /// </summary>
        private static char[] _m = null;
        private static char[] _p = null;

        /// <summary>
        /// The bank list is filled by InitializeBlzListe. allAccounts is the account cache behind
        /// GetAllAccounts, which RefreshAccountCache, DeleteAccountFromDatabase and
        /// ResetApplicationData replace or edit.
        /// </summary>
        private static List<BlzBank> _blzListe = new List<BlzBank>();
        private static ObservableCollection<Konto> allAccounts = new ObservableCollection<Konto>();

        /// <summary>
        /// This returns null before InitializeDatabase has set the masks. Otherwise each call
        /// unmasks the password and returns a new, independent context on the same file, so callers
        /// other than the shared instance own and dispose what they get.
        /// </summary>
        public static SqlDatabase CreateContext()
        {
            if (_m == null || _p == null)
                return null;

            // The unmasking works on a copy so that _p stays masked for the next call. For
            // example, a stored character 0x4B with mask 0x2A gives back 0x61.
            char[] p = new char[_p.Length];

            for (int i = 0; i < _p.Length; i++)
            {
                p[i] = _p[i];
                p[i] ^= _m[i];
            }

            string password = new string(p);

            // The connection string points at database.sdf in the root of the application's
            // isolated storage and passes the rebuilt password. The maximum database size is given
            // in megabytes.
            string connectionstring = String.Format("data source='isostore:/{0}.sdf';password='{1}';max database size='64'", "database", password);

            return new SqlDatabase(connectionstring);
        }

        /// <summary>
        /// The password must not be null, because its Length is read at once. Every call draws a
        /// fresh mask, replaces the shared context and repeats the create-or-upgrade check.
        /// </summary>
        public static void InitializeDatabase(string password)
        {
            try
            {
                // Mask password as XOR with position-depending random numbers
                _m = new char[password.Length];
                _p = password.ToCharArray();
                // There is one random byte per character, so each mask value is in the range 0 to
                // 255 and the XOR changes only the low 8 bits of a UTF-16 character. For example,
                // 0x00FC with mask 0x0F is stored as 0x00F3.
                byte[] rnd = new byte[password.Length];
                new RNGCryptoServiceProvider().GetBytes(rnd);
                for (int i = 0; i < password.Length; i++)
                {
                    _m[i] = (char)rnd[i];
                    _p[i] ^= _m[i];
                }

                // The result is not null here, because both mask arrays were set just above.
                _database = CreateContext();

                // See if database needs to be created
                if (!_database.DatabaseExists())
                {
                    // This flag lets other code tell a fresh install from an existing database
                    // after InitializeDatabase returns.
                    DbJustCreated = true;
                    _database.CreateDatabase();

                    // We pretend that we already converted to Schema version 4
                    DatabaseSchemaUpdater dbUpdater = _database.CreateDatabaseSchemaUpdater();
                    // Version 4 is the highest step PerformSchemaUpdate knows, so a file just
                    // created from the current mapping skips every upgrade branch on later starts.
                    dbUpdater.DatabaseSchemaVersion = 4;
                    dbUpdater.Execute();
                }
                else
                {
                    // An existing file is upgraded step by step from whatever schema version it
                    // has stored.
                    _database.PerformSchemaUpdate();
                }
            }
            catch (Exception x)
            {
                throw x;
            }
        }

        private SqlDatabase(string connectionstring)
            : base(connectionstring)
        { 
        }

        /// <summary>
        /// The upgrades are applied by version, all in one Execute. A file at version 2 runs the
        /// Settings step and moves to 3, then runs the depot, credit card and turnover steps and
        /// moves to 4. A file at version 3 runs only the second block, where the Settings step is
        /// also done. A file at version 4 queues nothing. Exceptions are caught here and not passed
        /// on.
        /// </summary>
        public void PerformSchemaUpdate()
        {
            try
            {
                DatabaseSchemaUpdater dbUpdater = this.CreateDatabaseSchemaUpdater();
                bool dbUpdate = false;
                // Both blocks need the Settings step. This flag keeps it from being queued twice
                // when a version 2 file passes through both blocks.
                bool settingsDone = false;
                if (dbUpdater.DatabaseSchemaVersion < 3)
                {
                    Data.BusinessObjects.Settings.SchemaUpdate(dbUpdater);
                    settingsDone = true;
                	// Setting the version here only records it on the updater. It is written to
                	// the file together with the queued changes when Execute runs.
                	dbUpdater.DatabaseSchemaVersion = 3;
                    dbUpdate = true;
                }
                if (dbUpdater.DatabaseSchemaVersion < 4)
                {
                    DepotBestandPosten.SchemaUpdate(dbUpdater);
                    DepotBestandUnterposten.SchemaUpdate(dbUpdater);
                    KreditkarteUmsatz.SchemaUpdate(dbUpdater);
                    Umsatz.SchemaUpdate(dbUpdater);

                    if (!settingsDone)
                    {
                        Data.BusinessObjects.Settings.SchemaUpdate(dbUpdater);
                    }
                	dbUpdater.DatabaseSchemaVersion = 4;
                    dbUpdate = true;
                }
                // Execute is called only when at least one block ran, so an up-to-date file is
                // left untouched.
                if (dbUpdate)
                {
                    dbUpdater.Execute();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion PropsAndConstructor

        /// <summary>
        /// The setter replaces the list outright. InitializeBlzListe then loads only when the
        /// replacement list is empty or a reload is forced.
        /// </summary>
        public static List<BlzBank> BlzListe
        {
            get { return _blzListe; }
            set { _blzListe = value; }
        }


        #region TempObjekte

        /// <summary>
        /// The image is encoded as a JPEG at its own pixel size, with orientation 0 and quality
        /// 100, and the encoded bytes are returned.
        /// </summary>
        public static byte[] ConvertToBytes(BitmapImage bitmapImage)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                WriteableBitmap wbitmap = new WriteableBitmap(bitmapImage);
                wbitmap.SaveJpeg(ms, bitmapImage.PixelWidth, bitmapImage.PixelHeight, 0, 100);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Both the key and the IV are derived from the password and the UTF-8 salt with PBKDF2 at
        /// 10000 iterations. The first KeySize/8 bytes become the key and the next BlockSize/8
        /// bytes the IV, so with the default 256-bit key that is 32 bytes, then 16. decrypt repeats
        /// the same derivation in the same order, which is how it finds the same key and IV without
        /// storing them.
        /// </summary>
        public static byte[] encrypt(byte[] dataToEncrypt, string password, string salt)
        {
            AesManaged aes = null;
            MemoryStream memoryStream = null;
            CryptoStream cryptoStream = null;

            try
            {
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt), 10000);
                aes = new AesManaged();
                aes.Key = key.GetBytes(aes.KeySize / 8);
                aes.IV = key.GetBytes(aes.BlockSize / 8);
                
                memoryStream = new MemoryStream();
                cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write);
                cryptoStream.Write(dataToEncrypt, 0, dataToEncrypt.Length);
                // FlushFinalBlock writes the last padded block. With the default PKCS7 padding,
                // 1000 input bytes become 1008 output bytes, and without this call the last block
                // would be missing.
                cryptoStream.FlushFinalBlock();

                // The bytes are taken before the finally block closes the streams and clears the
                // key material.
                return memoryStream.ToArray();
            }
            finally
            {
                {
                    if (cryptoStream != null)
                        cryptoStream.Close();
            

                    if (memoryStream != null)
                        memoryStream.Close();

                    if (aes != null)
                        aes.Clear();
                }
            }
        }

        /// <summary>
        /// This must receive the same password and salt that encrypt used. A wrong key typically
        /// fails the padding check in FlushFinalBlock with a CryptographicException, which is not
        /// caught here.
        /// </summary>
        public static byte[] decrypt(byte[] dataToDecrypt, string password, string salt)
        {
            AesManaged aes = null;
            MemoryStream memoryStream = null;

            try
            {
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt), 10000);
                aes = new AesManaged();
                aes.Key = key.GetBytes(aes.KeySize / 8);
                aes.IV = key.GetBytes(aes.BlockSize / 8);

                memoryStream = new MemoryStream();
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(dataToDecrypt, 0, dataToDecrypt.Length);
                    cryptoStream.FlushFinalBlock();

                    // The return happens inside the using block, so ToArray runs before the
                    // CryptoStream is disposed.
                    return memoryStream.ToArray();
                }
            }
            finally
            {
                if (memoryStream != null)
                    memoryStream.Dispose();

                if (aes != null)
                    aes.Clear();
            }
        }

        /// <summary>
        /// The file name comes from the persisted counter: with ImageCounter at 7 the photo goes to
        /// images/img7.jpg and the counter becomes 8. Without a Settings row nothing is written and
        /// an empty string is returned. Any stale file with the same name is deleted first.
        /// </summary>
        public static string SaveImage(BitmapImage image)
        {
            string fileName = string.Empty;
            Settings settings = SqlDatabase.Instance.Settings.FirstOrDefault();

            if( settings != null)
            {
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    string password = settings.ImageKey;
                    // The same fixed salt is used in LoadImage. Both the salt and ImageKey must
                    // match between saving and loading, or the file cannot be decrypted.
                    string salt = "987654321";
                    fileName = "images/img" + settings.ImageCounter.ToString() + ".jpg";
                    if (!isolatedStorage.DirectoryExists("images"))
                    {
                        isolatedStorage.CreateDirectory("images");
                    }

                    if (isolatedStorage.FileExists(fileName))
                    {
                        isolatedStorage.DeleteFile(fileName);
                    }

                    byte[] binary = SqlDatabase.ConvertToBytes(image);
                    byte[] encrypted = SqlDatabase.encrypt(binary, password, salt);
                    using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(fileName, FileMode.Create, FileAccess.Write, storage);
                        // BaseStream is the file stream itself, so the encrypted bytes go straight
                        // to the file and the writer's buffer is never used.
                        Stream operationStream = new StreamWriter(fileStream).BaseStream;
                        operationStream.Write(encrypted, 0, encrypted.Length);
                        operationStream.Close();
                        fileStream.Close();
                    }
                }

                // The counter moves on only after the file has been written. An exception from the
                // steps above reaches the caller and leaves the counter as it was.
                settings.ImageCounter += 1;
                SqlDatabase.Instance.SubmitChanges();
            }
            return fileName;
        }

         /// <summary>
         /// This reads the whole file, decrypts it with the current ImageKey and fixed salt, and
         /// uses the result as the image source. A missing file makes FileMode.Open throw. Without
         /// a Settings row, an empty BitmapImage is returned.
         /// </summary>
         public static BitmapImage LoadImage(string filename)
        {
            BitmapImage bitmapImage = new BitmapImage();

            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(filename, FileMode.Open, FileAccess.Read, isolatedStorage))
            {

                Settings settings = SqlDatabase.Instance.Settings.FirstOrDefault();
                if (settings != null)
                {
                    string password = settings.ImageKey;
                    string salt = "987654321";

                    Stream operationStream = new StreamReader(fileStream).BaseStream;

                    // The buffer is sized to the whole file length so that the complete ciphertext
                    // can be handed to decrypt at once.
                    byte[] source = new byte[operationStream.Length];
                    operationStream.Read(source, 0, source.Length);
                    byte[] decrypted = SqlDatabase.decrypt(source, password, salt);

                    MemoryStream stream = new MemoryStream(decrypted);

                    bitmapImage.SetSource(stream);
                    stream.Close();

                    operationStream.Close();
                    fileStream.Close();
                }
            }
            return bitmapImage;
        }

         /// <summary>
         /// This removes the encrypted photo file by the name that SaveImage returned.
         /// </summary>
         public static void DeleteImage(string filename)
         {
             using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
             {
                 isolatedStorage.DeleteFile(filename);
             }
         }

         #endregion TempObjekte

        #region SaveKonto

        /// <summary>
        /// The order of steps matters. A new user is inserted and submitted first, so that
        /// benutzer.ID holds the generated key that every dependent row below uses as IdBenutzer.
        /// The bank follows the same pattern. Each dictionary or list is then merged into its table
        /// by key. Rows whose key is no longer in the user's collections are left in place.
        /// </summary>
        public static void Save(Benutzer benutzer)
        {
            try
            {
                if (benutzer.ID == 0)
                {
                    Instance.Benutzer.InsertOnSubmit(benutzer);
                    Instance.SubmitChanges();
                }

                if (benutzer.Bank != null)
                {
                    if (benutzer.IDBank == 0)
                    {
                        Instance.Banken.InsertOnSubmit(benutzer.Bank);
                        Instance.SubmitChanges();
                    }
                    // Copying the bank's ID after the submit ties a newly inserted bank to the
                    // user.
                    benutzer.IDBank = benutzer.Bank.ID;
                }

                if (benutzer.KontoUpdDictionary != null)
                {
                    // The user's existing rows are loaded once and matched in memory for each
                    // dictionary key.
                    var _kontoUpdDicts = Instance.KontoUpdDictionaries.Where(obj => obj.IdBenutzer == benutzer.ID).ToList();
                    foreach (int _kontoId in benutzer.KontoUpdDictionary.Keys)
                    {
                        List<UpdRequestTyp> _upds = null;
                        KontoUpdDictionary _kontoUpdDict = _kontoUpdDicts.Where(obj => obj.KontoId == _kontoId).FirstOrDefault();
                        if (_kontoUpdDict == null)
                        {
                            _kontoUpdDict = new KontoUpdDictionary();
                        }
                        _kontoUpdDict.IdBenutzer = benutzer.ID;
                        _kontoUpdDict.KontoId = _kontoId;
                        // The list is rebuilt from scratch each time. Enum entries with numeric
                        // values 3 and 7 give "3;7;".
                        _kontoUpdDict.UpdListe = String.Empty;

                        benutzer.KontoUpdDictionary.TryGetValue(_kontoId, out _upds);
                        foreach (UpdRequestTyp _upd in _upds)
                        {
                            _kontoUpdDict.UpdListe += Convert.ToInt32(_upd) + ";";
                        }
                        // An ID of 0 marks a row created above. Rows loaded from this context are
                        // already tracked, so the property changes on them are sent by the final
                        // SubmitChanges without an explicit update call.
                        if (_kontoUpdDict.ID == 0)
                        {
                            Instance.KontoUpdDictionaries.InsertOnSubmit(_kontoUpdDict);
                        }
                    } 
                }

                if (benutzer.TempKontoUpdDictionary != null)
                {
                    // The same merge is done for the temporary UPD entries, matched by their
                    // Identifizierer string instead of an account ID.
                    var _tempKontoUpdDicts = Instance.TempKontoUpdDictionaries.Where(obj => obj.IdBenutzer == benutzer.ID).ToList();
                    foreach (string _identifizierer in benutzer.TempKontoUpdDictionary.Keys)
                    {
                        List<UpdRequestTyp> _upds = null;
                        TempKontoUpdDictionary _tempKontoUpdDict = _tempKontoUpdDicts.Where(obj => obj.Identifizierer == _identifizierer).FirstOrDefault();
                        if (_tempKontoUpdDict == null)
                        {
                            _tempKontoUpdDict = new TempKontoUpdDictionary();
                        }
                        _tempKontoUpdDict.IdBenutzer = benutzer.ID;
                        _tempKontoUpdDict.Identifizierer = _identifizierer;
                        _tempKontoUpdDict.UpdListe = String.Empty;

                        benutzer.TempKontoUpdDictionary.TryGetValue(_identifizierer, out _upds);
                        foreach (UpdRequestTyp _upd in _upds)
                        {
                            _tempKontoUpdDict.UpdListe += Convert.ToInt32(_upd) + ";";
                        }
                        if (_tempKontoUpdDict.ID == 0)
                        {
                            Instance.TempKontoUpdDictionaries.InsertOnSubmit(_tempKontoUpdDict);
                        }
                    }
                }

                if (benutzer.TanVerfahrenListe != null)
                {
                    // TAN procedures are matched by Code. The name is copied onto an existing row
                    // or onto a new one.
                    var _tanVerfahrenListe = Instance.TanVerfahren.Where(obj => obj.IdBenutzer == benutzer.ID).ToList();
                    foreach (TanVerfahren _verfahren in benutzer.TanVerfahrenListe)
                    {
                        TanVerfahren _dbEintrag = _tanVerfahrenListe.Where(obj => obj.Code == _verfahren.Code).FirstOrDefault();
                        if (_dbEintrag == null)
                        {
                            _dbEintrag = new TanVerfahren();
                        }
                        _dbEintrag.IdBenutzer = benutzer.ID;
                        _dbEintrag.Code = _verfahren.Code;
                        _dbEintrag.TanVerfahrenName = _verfahren.TanVerfahrenName;
                        if (_dbEintrag.ID == 0)
                        {
                            Instance.TanVerfahren.InsertOnSubmit(_dbEintrag);
                        }
                    }
                }

                if (benutzer.TanMediumListe != null)
                {
                    // TAN media are matched by Name, and the listed fields are copied onto the
                    // stored row.
                    var _tanMediumListe = Instance.TanMedium.Where(obj => obj.IdBenutzer == benutzer.ID).ToList();
                    foreach (TanMedium _medium in benutzer.TanMediumListe)
                    {
                        TanMedium _dbEintrag = _tanMediumListe.Where(obj => obj.Name == _medium.Name).FirstOrDefault();
                        if (_dbEintrag == null)
                        {
                            _dbEintrag = new TanMedium();
                        }
                        _dbEintrag.IdBenutzer = benutzer.ID;
                        _dbEintrag.Active = _medium.Active;
                        _dbEintrag.Name = _medium.Name;
                        _dbEintrag.Phone = _medium.Phone;
                        _dbEintrag.PhoneHide = _medium.PhoneHide;
                        _dbEintrag.TanMediumKlasse = _medium.TanMediumKlasse;
                        if (_dbEintrag.ID == 0)
                        {
                            Instance.TanMedium.InsertOnSubmit(_dbEintrag);
                        }
                    }
                }

                if (benutzer.BdpDictionary != null)
                {
                    // BPD segments are matched by Kennung, and each stored row receives the
                    // segment string for its key.
                    var _bpdDicts = Instance.BpdDictionaries.Where(obj => obj.IdBenutzer == benutzer.ID).ToList();
                    foreach (string _kennung in benutzer.BdpDictionary.Keys)
                    {
                        string _segment = String.Empty;
                        BpdDictionary _bpdDict = _bpdDicts.Where(obj => obj.Kennung == _kennung).FirstOrDefault();
                        if (_bpdDict == null)
                        {
                            _bpdDict = new BpdDictionary();
                        }

                        _bpdDict.IdBenutzer = benutzer.ID;
                        _bpdDict.Kennung = _kennung;

                        benutzer.BdpDictionary.TryGetValue(_kennung, out _segment);
                        _bpdDict.Segment = _segment;

                        if (_bpdDict.ID == 0)
                        {
                            Instance.BpdDictionaries.InsertOnSubmit(_bpdDict);
                        }

                    }
                }

                if (benutzer.Zsv != null)
                {
                    // The list is joined into one string, so ["a", "b"] is stored as "a;b;".
                    benutzer.ArrayZsv = String.Empty;
                    foreach (string _zsvElement in benutzer.Zsv)
                    {
                        benutzer.ArrayZsv += _zsvElement + ";";
                    }
                }

                // This single submit writes every dictionary row inserted or changed above,
                // together with the user's own field changes.
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Like the other single-entity overloads, this inserts only when ID is 0. For an object
        /// already tracked by Instance, the submit writes its pending changes.
        /// </summary>
        public static void Save(BusinessObjects.TanMedium tanmedium)
        {
            try
            {
                if (tanmedium.ID == 0)
                {
                    Instance.TanMedium.InsertOnSubmit(tanmedium);
                }
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        public static void Save(BusinessObjects.TanVerfahren tanverfahren)
        {
            try
            {
                if (tanverfahren.ID == 0)
                {
                    Instance.TanVerfahren.InsertOnSubmit(tanverfahren);
                }
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A new account is inserted and submitted first, so that konto.ID is set before it is
        /// copied into turnovers, depot items and sub-items.
        /// </summary>
        public static void Save(Konto konto)
        {
            try
            {
                if (konto.ID == 0)
                {
                    Instance.Konten.InsertOnSubmit(konto);
                    Instance.SubmitChanges();
                }

                if (konto.NeueUmsaetze != null)
                {
                    // Only turnovers with ID 0 are inserted. Clearing the list afterwards stops a
                    // later Save from queueing them again.
                    konto.NeueUmsaetze.ForEach(u =>
                    {
                        if (u.ID == 0)
                        { 
                            u.IDKonto = konto.ID;
                            Instance.Umsaetze.InsertOnSubmit(u);
                        }
                    });
                    konto.NeueUmsaetze = null;
                }

                // Depotposten
                if (konto.DepotpostenErneuert)
                {
                    // Unterposten entfernen
                    var _unterposten = Instance.DepotBestandUnterpostens.Where( p => p.IdKonto == konto.ID).ToList();
                    // The sub-items of the account are queued for deletion together with the
                    // items, so the depot is rebuilt entirely from konto.DepotPosten.
                    if (_unterposten != null && _unterposten.Count > 0)
                    {
                        Instance.DepotBestandUnterpostens.DeleteAllOnSubmit(_unterposten);
                    }

                    // Posten entfernen 
                    var _posten = Instance.DepotBestandPostens.Where(p => p.IdKonto == konto.ID).ToList();
                    if (_posten != null && _posten.Count > 0)
                    {
                        Instance.DepotBestandPostens.DeleteAllOnSubmit(_posten);
                    }

                    // Posten anlegen
                    if (konto.DepotPosten != null)
                    {
                        konto.DepotPosten.ForEach(p =>
                        {
                            if (p.Id == 0)
                            {
                                p.IdKonto = konto.ID;
                                Instance.DepotBestandPostens.InsertOnSubmit(p);
                            }
                            if (p.Unterposten != null && p.Unterposten.Count > 0)
                            {
                                // do not remove - new posts must have an id
                                Instance.SubmitChanges();
                                // The submit just above also sends the queued deletions and any
                                // earlier inserts. Sub-items are inserted without an ID check, one
                                // row for each entry.
                                p.Unterposten.ForEach(up =>
                                {
                                    // The parent key comes from p.Id, which the preceding submit
                                    // filled for a new item.
                                    up.IDPosten = p.Id;
                                    up.IdKonto = konto.ID;
                                    Instance.DepotBestandUnterpostens.InsertOnSubmit(up);
                                });
                            }
                        });
                    }

                    // Zurücksetzen
                    konto.DepotpostenErneuert = false;
                }

                // Neue Umsätze 
                if (konto.NeueKreditkarteUmsaetze != null)
                {
                    // Credit card turnovers follow the same insert-once-then-clear rule as the
                    // normal turnovers above.
                    konto.NeueKreditkarteUmsaetze.ForEach(u =>
                    {
                        if (u.ID == 0)
                        {
                            u.IDKonto = konto.ID;
                            Instance.KreditkarteUmsaetze.InsertOnSubmit(u);
                        }
                    });
                    konto.NeueKreditkarteUmsaetze = null;
                }

                if (konto.KontoSaldo != null)
                {
                    // A balance is inserted and submitted only while the account has no balance ID
                    // yet. After that the balance's ID, which is generated for a new row, is
                    // copied onto the account.
                    if (konto.IDKontoSaldo == 0)
                    {
                        if (konto.KontoSaldo.ID == 0)
                        {
                            Instance.Salden.InsertOnSubmit(konto.KontoSaldo);
                        }
                        Instance.SubmitChanges();
                    }
                    konto.IDKontoSaldo = konto.KontoSaldo.ID;
                }

                if (konto.VormerkSaldo != null)
                {
                    // The pending balance uses the same pattern and fills IDVormerkSaldo.
                    if(konto.IDVormerkSaldo == 0)
                    {
                        if (konto.VormerkSaldo.ID == 0)
                        {
                            Instance.Salden.InsertOnSubmit(konto.VormerkSaldo);
                        }
                        Instance.SubmitChanges();
                    }
                    konto.IDVormerkSaldo = konto.VormerkSaldo.ID;
                }

                // This final submit writes whatever is still queued, such as the credit card
                // turnovers, items without sub-items and the copied balance IDs.
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The remaining overloads share one pattern: they insert when the ID is 0 and then submit
        /// on the shared context.
        /// </summary>
        public static void Save(Saldo saldo)
        {
            try
            {
                if (saldo.ID == 0)
                {
                    Instance.Salden.InsertOnSubmit(saldo);
                }
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        public static void Save(Umsatz umsatz)
        {
            try
            {
                if (umsatz.ID == 0)
                {
                    Instance.Umsaetze.InsertOnSubmit(umsatz);
                }
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        public static void Save(KreditkarteUmsatz umsatz)
        {
            try
            {
                if (umsatz.ID == 0)
                {
                    Instance.KreditkarteUmsaetze.InsertOnSubmit(umsatz);
                }
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        public static void Save(Vorlage vorlage)
        {
            try
            {
                if (vorlage.ID == 0)
                {
                    Instance.Vorlagen.InsertOnSubmit(vorlage);
                }
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }
        
        public static void Save(Settings settings)
        {
            try
            {
                if (settings.ID == 0)
                {
                    Instance.Settings.InsertOnSubmit(settings);
                }
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }
        #endregion SaveKonto

        #region Infos

        public static void Save(Erinnerung erinnerung)
        {
            try
            {
                if (erinnerung.ID == 0)
                {
                    Instance.Erinnerungen.InsertOnSubmit(erinnerung);
                }
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }
        public static void Save(Branding branding)
        {
            try
            {
                if (branding.ID == 0)
                {
                    Instance.Branding.InsertOnSubmit(branding);
                }
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        public static void Save(Banner banner)
        {
            try
            {
                if (banner.ID == 0)
                {
                    Instance.Banner.InsertOnSubmit(banner);
                }
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        public static void Save(Nachricht nachricht)
        {
            try
            {
                if (nachricht.ID == 0)
                {
                    Instance.Nachrichten.InsertOnSubmit(nachricht);
                }
                Instance.SubmitChanges();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This overload only queues the insert. The row reaches the file at the next SubmitChanges
        /// on Instance, for example from another Save.
        /// </summary>
        public static void Save(Sendeprotokoll sendeprotokoll)
        {
            try
            {
                if (sendeprotokoll.ID == 0)
                {
                    Instance.Sendeprotokolle.InsertOnSubmit(sendeprotokoll);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Bei aktDbUpdateStand kleiner 2 wird die Umsatz-Tabelle geleert und nach Wertstellungs- bzw. Buchungsdatum sortiert neu befüllt.
        /// </summary>
        public static int PerformDatabaseUpdate(int aktDbUpdateStand)
        {
            // The method returns 2 after the turnover table has been rewritten and 0 otherwise,
            // which covers both a state already at 2 or higher and a caught failure.
            int returnValue = 0;
            try
            {
                if (aktDbUpdateStand < 2)
                {
                    List<Umsatz> _umsatzCache;
                    // The first short-lived context only reads every turnover into memory and is
                    // disposed before the table is rewritten.
                    using (SqlDatabase dbCon = SqlDatabase.CreateContext())
                    {
                        _umsatzCache = dbCon.Umsaetze.ToList();
                    }

                    // The sort key is the value date unless it is default(DateTime), whose Ticks
                    // are 0, in which case the booking date is used. OrderBy is stable, so
                    // turnovers with equal keys keep their previous order.
                    _umsatzCache = _umsatzCache.OrderBy(u =>
                        {
                            if (u.WertstellungsDatum.Ticks == 0)
                            {
                                return u.BuchungsDatum;
                            }
                            else
                            {
                                return u.WertstellungsDatum;
                            }
                        }).ToList();

                    using (SqlDatabase dbCon = SqlDatabase.CreateContext())
                    {
                        // Delete all Umsaetze. The delete and the reinsert go out in one
                        // SubmitChanges, so a failure leaves the table as it was.
                        dbCon.Umsaetze.ToList().ForEach(u => {
                            dbCon.Umsaetze.DeleteOnSubmit(u);
                        });

                        _umsatzCache.ForEach(u =>
                        {
                            // Resetting the ID makes each cached turnover count as a new row, so
                            // the rows go back into the table in sorted order.
                            u.ID = 0;
                            dbCon.Umsaetze.InsertOnSubmit(u);
                        });

                        dbCon.SubmitChanges();
                        returnValue = 2;
                    }                    
                }
            }
            catch (Exception)
            {
            }
            return returnValue;
        }

        #endregion Infos

        /// <summary>
        /// Fields 1 to 4 of a semicolon-split line are used and field 0 is ignored. Quotes and
        /// backslashes are trimmed from both ends of each field. A line such as
        /// x;"Name";"Code";"Bic";"1" gives UseInKea true, because only the exact text "1" does. A
        /// line with fewer than five fields throws.
        /// </summary>
        private static void AddItemToBlzListe(String[] strArray)
        {
            var charArray = new char[] { '\"', '\\' };
            BlzBank blzBankEntry = new BlzBank();

            var bankName = strArray[1].Trim(charArray);
            var blz = strArray[2].Trim(charArray);
            var bic = strArray[3].Trim(charArray);
            var useInKea = strArray[4].Trim(charArray);
            var useInKeaVal = useInKea == "1";
            blzBankEntry.BankName = bankName;
            blzBankEntry.BLZ = blz;
            blzBankEntry.BIC = bic;
            blzBankEntry.UseInKea = useInKeaVal;

            BlzListe.Add(blzBankEntry);
        }

        /// <summary>
        /// The list is loaded only when it is empty, so repeated calls reuse it unless forceReload
        /// clears it first. The finanzstatus flag selects the second CSV file. Both files are
        /// opened from isolated storage, not from the application package.
        /// </summary>
        public static void InitializeBlzListe(bool finanzstatus, bool forceReload = false)
        {
            if (forceReload)
            {
                BlzListe.Clear();
            }
            if (BlzListe.Count == 0)
            {
                string fileName = "Resources/brinofen-sbanking.csv";
                if(finanzstatus)
                {
                    fileName = "Resources/s-finanzstatus.csv";
                }
                

                IsolatedStorageFile fileStorage = IsolatedStorageFile.GetUserStoreForApplication();
                IsolatedStorageFileStream fileStream = fileStorage.OpenFile(fileName, FileMode.Open, FileAccess.Read);

                using (var reader = new StreamReader(fileStream))
                {
                    // The first line is read before the loop and handled as a data row like all
                    // the others, so the files carry no header line.
                    string line = reader.ReadLine();
                    string[] strArray = line.Split(';');
                    AddItemToBlzListe(strArray);

                    // Peek returns -1 at the end of the stream, so the loop reads every remaining
                    // line.
                    while (reader.Peek() > -1)
                    {
                        line = reader.ReadLine();
                        strArray = line.Split(';');
                        AddItemToBlzListe(strArray);
                    }
                }
                // The storage handle is disposed only after the reader, and with it the file
                // stream, has been closed.
                fileStorage.Dispose();
            }
        }

        /// <summary>
        /// This deletes the account's turnovers and credit card turnovers together with their
        /// photos, its UPD rows and the account itself. A user counts as owning an account when its
        /// KontoUpdDictionary has the account ID as a key. Users left without any account are
        /// deleted as well.
        /// </summary>
        public static void DeleteAccountFromDatabase(Konto k)
        {
            List<Umsatz> _umsatzliste = GetTurnoversForAccount(k);
            foreach (Umsatz _umsatz in _umsatzliste)
            {
                if (_umsatz.ID > 0)
                {
                    var dbUmsatz = Instance.Umsaetze.Single(u1 => u1.ID == _umsatz.ID);
                    if (dbUmsatz != null)
                    {
                        // The photo files are deleted before the row is queued for deletion.
                        dbUmsatz.DeletePhotosOnUmsatz();
                        Instance.Umsaetze.DeleteOnSubmit(dbUmsatz);
                    }
                }
            }

            var liste = GetCreditcardTurnoversForAccount(k);
            foreach (KreditkarteUmsatz _umsatz in liste)
            {
                if (_umsatz.ID > 0)
                {
                    var dbUmsatz = Instance.KreditkarteUmsaetze.Single(u1 => u1.ID == _umsatz.ID);
                    if (dbUmsatz != null)
                    {
                        dbUmsatz.DeletePhotosOnUmsatz();
                        Instance.KreditkarteUmsaetze.DeleteOnSubmit(dbUmsatz);
                    }
                }
            }

            var benutzerListe = Instance.Benutzer.ToList();
            // Linked users are found in memory by their dictionary keys, so each loaded user's
            // KontoUpdDictionary is read here.
            var eigenesBenutzerListe = benutzerListe.Where(u => u.KontoUpdDictionary.Keys.Contains(k.ID)).ToList();
            // The account's UPD rows go as well, since Save never deletes them and the key would
            // come back with the next load.
            Instance.KontoUpdDictionaries.DeleteAllOnSubmit(Instance.KontoUpdDictionaries.Where(d => d.KontoId == k.ID).ToList());
            if (eigenesBenutzerListe.Count == 1)
            {
                Instance.Konten.DeleteOnSubmit(k);
                // If this account is the user's only entry, the user is deleted as well. Otherwise
                // the key is removed and Save rewrites the user's rows. That Save also submits the
                // deletions queued above.
                if( eigenesBenutzerListe[0].KontoUpdDictionary.Count == 1)
                {
                    Instance.Benutzer.DeleteOnSubmit(eigenesBenutzerListe[0]);
                }
                else
                {
                    eigenesBenutzerListe[0].KontoUpdDictionary.Remove(k.ID);
                    Save(eigenesBenutzerListe[0]);
                }
                Instance.SubmitChanges();
            }
            else if (eigenesBenutzerListe.Count > 1)
            {
                foreach (Benutzer e in eigenesBenutzerListe)
                {
                    e.KontoUpdDictionary.Remove(k.ID);
                }
                Instance.Konten.DeleteOnSubmit(k);
                // This scans every user, not only the linked ones, so any user whose dictionary is
                // now empty is deleted.
                benutzerListe.Where(u => u.KontoUpdDictionary.Count == 0).ToList().ForEach(e => 
                {
                    Instance.Benutzer.DeleteOnSubmit(e);
                });
                Instance.SubmitChanges();
            }

            // The removal from the cache is posted to the dispatcher and runs later, so right
            // after this method returns the cache may still contain k.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                SqlDatabase.allAccounts.Remove(k); 
            });
        }

        /// <summary>
        /// This deletes the database file, marks the data as disposed so the getters return empty
        /// results, and empties the account cache. InitializeDatabase has to run again before the
        /// database can be used.
        /// </summary>
        public static void ResetApplicationData()
        {
            Instance.DeleteDatabase();
            Disposed = true;
            allAccounts = new ObservableCollection<Konto>();
        }

        public static List<BusinessObjects.Nachricht> GetAllNachrichten()
        {
            // While Disposed is true, an empty list is returned without touching the database.
            if (!Disposed)
            {
                return Instance.Nachrichten.ToList();                
            }
            return new List<BusinessObjects.Nachricht>();
        }

        /// <summary>
        /// Returns only messages whose type equals typ: Nachricht gives the received messages and
        /// Gesendet the sent ones. Any other type gives an empty list.
        /// </summary>
        public static List<BusinessObjects.Nachricht> GetSpecifiedNachrichten(NachrichtTyp typ)
        {
            if (!Disposed)
            {
                if (typ == NachrichtTyp.Nachricht)
                {
                    // All messages are loaded and then filtered in memory by NachrichtTyp.
                    List<BusinessObjects.Nachricht> nachrichten = Instance.Nachrichten.ToList();
                    List<BusinessObjects.Nachricht> result = new List<BusinessObjects.Nachricht>();
                    foreach (BusinessObjects.Nachricht nachricht in nachrichten)
                    {
                        if (nachricht.NachrichtTyp == NachrichtTyp.Nachricht)
                        {
                            result.Add(nachricht);
                        }
                    }
                    return result;
                }
                if (typ == NachrichtTyp.Gesendet)
                {
                    List<BusinessObjects.Nachricht> nachrichten = Instance.Nachrichten.ToList();
                    List<BusinessObjects.Nachricht> result = new List<BusinessObjects.Nachricht>();
                    foreach (BusinessObjects.Nachricht nachricht in nachrichten)
                    {
                        if (nachricht.NachrichtTyp == NachrichtTyp.Gesendet)
                        {
                            result.Add(nachricht);
                        }
                    }
                    return result;
                }
            }
            return new List<BusinessObjects.Nachricht>();
        }

        /// <summary>
        /// The cache is reloaded, sorted by SortingOrder, when it is empty or forceReload is set.
        /// With no accounts stored, each call queries again because the cache stays empty. While
        /// Disposed is true, the existing cache is copied without a query. The result is a new
        /// collection holding the same Konto objects, so adding or removing entries does not change
        /// the cache, but edits to an account do.
        /// </summary>
        public static ObservableCollection<Konto> GetAllAccounts(bool forceReload = false)
        {
            if (!Disposed)
            {
                if (allAccounts.Count == 0 || forceReload)
                {
                    var _koListe = Instance.Konten.ToObservableCollection();
                    if (_koListe != null && _koListe.Count > 0)
                    {
                        allAccounts = _koListe.OrderBy(k => k.SortingOrder).ToObservableCollection();
                    }
                    else
                    {
                        allAccounts = new ObservableCollection<Konto>();
                    }
                }
            }

            ObservableCollection<Konto> _result = new ObservableCollection<Konto>();
            foreach(Konto k in allAccounts)
            {
                _result.Add(k);
            }
            return _result;
        }


        public static List<Umsatz> GetTurnoversForAccount(Konto k, bool cacheRefresh = false)
        {
            List<Umsatz> _results = new List<Umsatz>();
            try
            {
                // The query filters by the account's ID. Any exception leaves the empty list as
                // the result.
                _results = Instance.Umsaetze.Where(obj => obj.IDKonto == k.ID).ToList();
            }
            catch (Exception) { }
            return _results;
        }

        public static List<DepotBestandPosten> GetDepotpostenForAccount(Konto k, bool cacheRefresh = false)
        {
            List<DepotBestandPosten> _results = new List<DepotBestandPosten>();
            try
            {
                _results = Instance.DepotBestandPostens.Where(obj => obj.IdKonto == k.ID).ToList();

            }
            catch (Exception) { }
            return _results;
        }

        public static List<DepotBestandUnterposten> GetDepotunterpostenForPosten(DepotBestandPosten p)
        {
            List<DepotBestandUnterposten> _results = new List<DepotBestandUnterposten>();
            try
            {
                // Sub-items are matched by IDPosten against the item's Id, the same key that
                // Save(Konto) sets when inserting them.
                _results = Instance.DepotBestandUnterpostens.Where(obj => obj.IDPosten == p.Id).ToList();

            }
            catch (Exception) { }
            return _results;
        }

        public static List<KreditkarteUmsatz> GetCreditcardTurnoversForAccount(Konto k, bool cacheRefresh = false)
        {
            List<KreditkarteUmsatz> _results = new List<KreditkarteUmsatz>();
            try
            {
                _results = Instance.KreditkarteUmsaetze.Where(obj => obj.IDKonto == k.ID).ToList();
            }
            catch (Exception) { }
            return _results;
        }

        /// <summary>
        /// The query runs on the calling thread, the sorting runs on a background thread, and the
        /// cache is replaced in RunWorkerCompleted. The method returns before the cache has been
        /// updated. If the query fails, the cache becomes empty, and the next GetAllAccounts call
        /// then reloads from the database.
        /// </summary>
        public static void RefreshAccountCache()
        {
            BackgroundWorker _worker = new BackgroundWorker();
            ObservableCollection<Konto> obsKonten = new ObservableCollection<Konto>();
            try
            {
                obsKonten = Instance.Konten.ToObservableCollection();
            }
            catch (Exception) { }

            _worker.DoWork += (s, e) =>
            {
                e.Result = obsKonten.OrderBy(k => k.SortingOrder).ToObservableCollection();
            };

            _worker.RunWorkerCompleted += (s, e) =>
            {
                // A null result falls back to an empty collection, so allAccounts is never set to
                // null here.
                SqlDatabase.allAccounts = e.Result as ObservableCollection<Konto> ?? new ObservableCollection<Konto>();
            };

            _worker.RunWorkerAsync();
        }
    }
}
