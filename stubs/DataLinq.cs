// Stand-in for LINQ to SQL on SQL CE (System.Data.Linq, System.Data.Linq.Mapping), which the phone
// has and .NET 10 lacks. A small working replacement: every Table<T> field of a DataContext is a
// table in an SQLite file, encrypted with the connection string's password by SQLite3 Multiple
// Ciphers. "isostore:/name" names a file in the application's isolated store.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace System.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
    }

    /// <summary>
    /// This stub reads only IsPrimaryKey, IsDbGenerated and IsVersion. DbType, CanBeNull, AutoSync
    /// and UpdateCheck are kept but ignored, whereas LINQ to SQL uses DbType and CanBeNull for the
    /// tables it creates and UpdateCheck for conflict checks. There is no Name property, so a
    /// column is always named after its member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
        public AutoSync AutoSync { get; set; }
        public string DbType { get; set; }
        public bool CanBeNull { get; set; }
        public bool IsVersion { get; set; }
        public UpdateCheck UpdateCheck { get; set; }
    }

    public enum AutoSync { Default, Always, Never, OnInsert, OnUpdate }

    public enum UpdateCheck { Always, Never, WhenChanged }
}

namespace System.Data.Linq
{
    public sealed class Binary
    {
        private readonly byte[] _bytes;

        public Binary(byte[] value)
        {
            _bytes = (byte[])value.Clone();
        }

        public byte[] ToArray()
        {
            return (byte[])_bytes.Clone();
        }
    }

    public class ChangeConflictException : Exception
    {
        public ChangeConflictException(string message) : base(message) { }
    }

    /// <summary>
    /// A [Column] field or property of any visibility; its name is the column's name.
    /// </summary>
    internal sealed class MetaColumn
    {
        private readonly FieldInfo _field;
        private readonly PropertyInfo _property;

        public MetaColumn(MemberInfo member, ColumnAttribute attribute)
        {
            _field = member as FieldInfo;
            _property = member as PropertyInfo;
            Name = member.Name;
            Type = _field != null ? _field.FieldType : _property.PropertyType;
            IsKey = attribute.IsPrimaryKey;
            IsDbGenerated = attribute.IsDbGenerated;
            IsVersion = attribute.IsVersion;
        }

        public string Name { get; private set; }
        public Type Type { get; private set; }
        public bool IsKey { get; private set; }
        public bool IsDbGenerated { get; private set; }
        public bool IsVersion { get; private set; }

        public string Definition
        {
            get
            {
                if (IsKey && IsDbGenerated)
                    return "[" + Name + "] INTEGER PRIMARY KEY AUTOINCREMENT";
                Type t = Nullable.GetUnderlyingType(Type) ?? Type;
                string affinity = "INTEGER";
                if (t == typeof(string) || t == typeof(decimal))
                    affinity = "TEXT";
                else if (t == typeof(double) || t == typeof(float))
                    affinity = "REAL";
                else if (t.IsArray || t == typeof(Binary))
                    affinity = "BLOB";
                return "[" + Name + "] " + affinity + (IsKey ? " PRIMARY KEY" : "");
            }
        }

        /// <summary>The member's value as SQLite stores it.</summary>
        public object Get(object entity)
        {
            object v = _field != null ? _field.GetValue(entity) : _property.GetValue(entity);
            if (v == null) return DBNull.Value;
            if (v is Binary) return ((Binary)v).ToArray();
            if (v is sbyte[]) return (byte[])(Array)((sbyte[])v).Clone();
            if (v is DateTime) return ((DateTime)v).Ticks;
            if (v is bool) return (bool)v ? 1L : 0L;
            if (v is char) return (long)(char)v;
            if (v is Enum) return System.Convert.ToInt64(v);
            if (v is double || v is float) return System.Convert.ToDouble(v);
            if (v is decimal) return ((decimal)v).ToString(CultureInfo.InvariantCulture);
            if (v is string || v is byte[]) return v;
            return System.Convert.ToInt64(v);
        }

        public void Set(object entity, object dbValue)
        {
            object v = Convert(dbValue);
            if (_field != null)
                _field.SetValue(entity, v);
            else
                _property.SetValue(entity, v);
        }

        public object Convert(object dbValue)
        {
            Type t = Nullable.GetUnderlyingType(Type) ?? Type;
            if (dbValue == null || dbValue is DBNull)
                return Type.IsValueType ? Activator.CreateInstance(Type) : null;
            if (t == typeof(Binary)) return new Binary((byte[])dbValue);
            if (t == typeof(sbyte[])) return (sbyte[])(Array)((byte[])dbValue).Clone();
            if (t == typeof(DateTime)) return new DateTime((long)dbValue);
            if (t == typeof(bool)) return (long)dbValue != 0;
            if (t == typeof(char)) return (char)(long)dbValue;
            if (t.IsEnum) return Enum.ToObject(t, dbValue);
            return System.Convert.ChangeType(dbValue, t, CultureInfo.InvariantCulture);
        }
    }

    internal sealed class MetaTable
    {
        private static readonly Dictionary<Type, MetaTable> _tables = new Dictionary<Type, MetaTable>();

        private MetaTable(Type type)
        {
            Name = type.Name;
            Columns = new List<MetaColumn>();
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MemberInfo m in t.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    ColumnAttribute a = m.GetCustomAttribute<ColumnAttribute>();
                    if (a != null && (m is FieldInfo || m is PropertyInfo))
                        Columns.Add(new MetaColumn(m, a));
                }
            }
            Key = Columns.FirstOrDefault(c => c.IsKey);
            Version = Columns.FirstOrDefault(c => c.IsVersion);
        }

        public string Name { get; private set; }
        public List<MetaColumn> Columns { get; private set; }
        public MetaColumn Key { get; private set; }
        public MetaColumn Version { get; private set; }

        public static MetaTable Of(Type type)
        {
            lock (_tables)
            {
                MetaTable table;
                if (!_tables.TryGetValue(type, out table))
                    _tables[type] = table = new MetaTable(type);
                return table;
            }
        }

        public string CreateSql
        {
            get { return "CREATE TABLE [" + Name + "] (" + string.Join(", ", Columns.Select(c => c.Definition)) + ")"; }
        }

        public MetaColumn Column(string name)
        {
            return Columns.Single(c => c.Name == name);
        }

        public object[] Values(object entity)
        {
            return Columns.Select(c => c.Get(entity)).ToArray();
        }
    }

    public class DataContext : IDisposable
    {
        private readonly string _path;
        private readonly string _password;
        private SqliteConnection _connection;
        private readonly Dictionary<Type, Dictionary<object, object>> _identity = new Dictionary<Type, Dictionary<object, object>>();
        private readonly Dictionary<object, object[]> _original = new Dictionary<object, object[]>(ReferenceEqualityComparer.Instance);
        private readonly List<object> _inserts = new List<object>();
        private readonly List<object> _deletes = new List<object>();

        public DataContext(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            string source = (string)builder["data source"];
            _password = builder.ContainsKey("password") ? (string)builder["password"] : null;
            _path = source.StartsWith("isostore:") ? IsolatedStorePath(source.Substring(9).TrimStart('/')) : source;

            foreach (FieldInfo f in TableFields)
                f.SetValue(this, Activator.CreateInstance(f.FieldType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this }, null));
        }

        private static string IsolatedStorePath(string name)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                PropertyInfo root = typeof(IsolatedStorageFile).GetProperty("RootDirectory", BindingFlags.NonPublic | BindingFlags.Instance);
                return Path.Combine((string)root.GetValue(store), name);
            }
        }

        internal SqliteConnection Connection
        {
            get
            {
                if (_connection == null)
                {
                    SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder { DataSource = _path, Pooling = false };
                    if (_password != null)
                        builder.Password = _password;
                    SqliteConnection connection = new SqliteConnection(builder.ToString());
                    connection.Open();
                    _connection = connection;
                }
                return _connection;
            }
        }

        internal int Execute(SqliteTransaction transaction, string sql, params object[] values)
        {
            using (SqliteCommand command = Connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                return command.ExecuteNonQuery();
            }
        }

        private IEnumerable<FieldInfo> TableFields
        {
            get
            {
                return GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Table<>));
            }
        }

        public bool DatabaseExists()
        {
            return File.Exists(_path);
        }

        public void CreateDatabase()
        {
            if (DatabaseExists())
                throw new InvalidOperationException("Database already exists: " + _path);
            using (SqliteTransaction transaction = Connection.BeginTransaction())
            {
                foreach (FieldInfo f in TableFields)
                    Execute(transaction, MetaTable.Of(f.FieldType.GetGenericArguments()[0]).CreateSql);
                transaction.Commit();
            }
        }

        public void DeleteDatabase()
        {
            Dispose();
            File.Delete(_path);
        }

        internal List<T> Load<T>()
        {
            MetaTable table = MetaTable.Of(typeof(T));
            Dictionary<object, object> identity = IdentityOf(typeof(T));
            List<T> result = new List<T>();
            using (SqliteCommand command = Connection.CreateCommand())
            {
                command.CommandText = "SELECT " + string.Join(", ", table.Columns.Select(c => "[" + c.Name + "]")) + " FROM [" + table.Name + "]";
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    int keyIndex = table.Columns.IndexOf(table.Key);
                    while (reader.Read())
                    {
                        object key = table.Key.Convert(reader.GetValue(keyIndex));
                        object entity;
                        // A key that is already tracked gives back the tracked object as it is.
                        if (!identity.TryGetValue(key, out entity))
                        {
                            entity = Activator.CreateInstance(typeof(T), true);
                            for (int i = 0; i < table.Columns.Count; i++)
                                table.Columns[i].Set(entity, reader.GetValue(i));
                            identity[key] = entity;
                            _original[entity] = table.Values(entity);
                        }
                        result.Add((T)entity);
                    }
                }
            }
            return result;
        }

        private Dictionary<object, object> IdentityOf(Type type)
        {
            Dictionary<object, object> identity;
            if (!_identity.TryGetValue(type, out identity))
                _identity[type] = identity = new Dictionary<object, object>();
            return identity;
        }

        internal void QueueInsert(object entity)
        {
            _inserts.Add(entity);
        }

        internal void QueueDelete(object entity)
        {
            if (!_deletes.Any(e => ReferenceEquals(e, entity)))
                _deletes.Add(entity);
        }

        /// <summary>
        /// Writes the queued inserts, the tracked entities whose mapped values changed, and the
        /// queued deletes in one transaction. A changed or missing row fails the whole submit.
        /// </summary>
        public void SubmitChanges()
        {
            List<object> updates = _original.Where(p => !_deletes.Any(d => ReferenceEquals(d, p.Key)) && !Same(p.Value, MetaTable.Of(p.Key.GetType()).Values(p.Key)))
                .Select(p => p.Key).ToList();
            using (SqliteTransaction transaction = Connection.BeginTransaction())
            {
                foreach (object entity in _inserts)
                {
                    MetaTable table = MetaTable.Of(entity.GetType());
                    // The version is a random GUID written by this stub on insert and update,
                    // where SQL Server CE fills a row version column itself.
                    if (table.Version != null)
                        table.Version.Set(entity, Guid.NewGuid().ToByteArray());
                    List<MetaColumn> columns = table.Columns.Where(c => !c.IsDbGenerated).ToList();
                    Execute(transaction, "INSERT INTO [" + table.Name + "] (" + string.Join(", ", columns.Select(c => "[" + c.Name + "]"))
                        + ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")", columns.Select(c => c.Get(entity)).ToArray());
                    if (table.Key.IsDbGenerated)
                    {
                        using (SqliteCommand command = Connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = "SELECT last_insert_rowid()";
                            table.Key.Set(entity, command.ExecuteScalar());
                        }
                    }
                }
                foreach (object entity in updates)
                {
                    MetaTable table = MetaTable.Of(entity.GetType());
                    List<object> values = new List<object> { table.Key.Get(entity) };
                    string where = " WHERE [" + table.Key.Name + "] = @p0";
                    if (table.Version != null)
                    {
                        values.Add(table.Version.Get(entity));
                        where += " AND [" + table.Version.Name + "] IS @p1";
                        table.Version.Set(entity, Guid.NewGuid().ToByteArray());
                    }
                    // This stub sets every non-key column, changed or not, and without a version
                    // column it checks the key alone. LINQ to SQL writes only the changed members
                    // and compares original values for columns whose UpdateCheck asks for it.
                    List<MetaColumn> columns = table.Columns.Where(c => !c.IsKey).ToList();
                    string set = string.Join(", ", columns.Select((c, i) => "[" + c.Name + "] = @p" + (i + values.Count)));
                    values.AddRange(columns.Select(c => c.Get(entity)));
                    if (Execute(transaction, "UPDATE [" + table.Name + "] SET " + set + where, values.ToArray()) == 0)
                        throw new ChangeConflictException("Row not found or changed.");
                }
                foreach (object entity in _deletes)
                {
                    MetaTable table = MetaTable.Of(entity.GetType());
                    if (Execute(transaction, "DELETE FROM [" + table.Name + "] WHERE [" + table.Key.Name + "] = @p0", table.Key.Get(entity)) == 0)
                        throw new ChangeConflictException("Row not found or changed.");
                }
                transaction.Commit();
            }

            foreach (object entity in _inserts.Concat(updates))
            {
                MetaTable table = MetaTable.Of(entity.GetType());
                IdentityOf(entity.GetType())[table.Key.Convert(table.Key.Get(entity))] = entity;
                _original[entity] = table.Values(entity);
            }
            foreach (object entity in _deletes)
            {
                MetaTable table = MetaTable.Of(entity.GetType());
                IdentityOf(entity.GetType()).Remove(table.Key.Convert(table.Key.Get(entity)));
                _original.Remove(entity);
            }
            _inserts.Clear();
            _deletes.Clear();
        }

        private static bool Same(object[] a, object[] b)
        {
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] is byte[] && b[i] is byte[] ? !((byte[])a[i]).SequenceEqual((byte[])b[i]) : !Equals(a[i], b[i]))
                    return false;
            }
            return true;
        }

        public void Dispose()
        {
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }
    }

    /// <summary>
    /// Implements only IEnumerable&lt;T&gt;, not IQueryable&lt;T&gt; as in LINQ to SQL. Every
    /// enumeration therefore reads all rows of the table, and Where, Select and the like run in
    /// memory rather than as SQL.
    /// </summary>
    public sealed class Table<T> : IEnumerable<T> where T : class
    {
        private readonly DataContext _context;

        internal Table(DataContext context)
        {
            _context = context;
        }

        /// <summary>
        /// A null entity is queued here without a check and fails only in SubmitChanges, whereas
        /// LINQ to SQL throws ArgumentNullException at once.
        /// </summary>
        public void InsertOnSubmit(T entity)
        {
            _context.QueueInsert(entity);
        }

        /// <summary>
        /// Queues any entity, tracked or not. LINQ to SQL throws InvalidOperationException for an
        /// entity that is not attached to the context, and ArgumentNullException for null.
        /// </summary>
        public void DeleteOnSubmit(T entity)
        {
            _context.QueueDelete(entity);
        }

        public void DeleteAllOnSubmit<TSubEntity>(IEnumerable<TSubEntity> entities) where TSubEntity : T
        {
            foreach (TSubEntity entity in entities)
                _context.QueueDelete(entity);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _context.Load<T>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
