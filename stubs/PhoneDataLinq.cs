// Stand-in for the phone's schema updater (Microsoft.Phone.Data.Linq, Microsoft.Phone.Data.Linq.Mapping)
// on the SQLite file of the LINQ to SQL stand-in. The schema version is the file's user_version,
// 0 for a new database; AddColumn and AddTable change the real schema when Execute runs.
using System;
using System.Collections.Generic;
using System.Data.Linq;
using Microsoft.Data.Sqlite;

namespace Microsoft.Phone.Data.Linq
{
    public sealed class DatabaseSchemaUpdater
    {
        private readonly DataContext _context;
        private readonly List<string> _statements = new List<string>();

        internal DatabaseSchemaUpdater(DataContext context)
        {
            _context = context;
            using (SqliteCommand command = context.Connection.CreateCommand())
            {
                command.CommandText = "PRAGMA user_version";
                DatabaseSchemaVersion = Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public int DatabaseSchemaVersion { get; set; }

        public void AddColumn<T>(string columnPropertyName)
        {
            MetaTable table = MetaTable.Of(typeof(T));
            _statements.Add("ALTER TABLE [" + table.Name + "] ADD COLUMN " + table.Column(columnPropertyName).Definition);
        }

        public void AddTable<T>()
        {
            _statements.Add(MetaTable.Of(typeof(T)).CreateSql);
        }

        public void Execute()
        {
            using (SqliteTransaction transaction = _context.Connection.BeginTransaction())
            {
                foreach (string statement in _statements)
                    _context.Execute(transaction, statement);
                _context.Execute(transaction, "PRAGMA user_version = " + DatabaseSchemaVersion);
                transaction.Commit();
            }
            _statements.Clear();
        }
    }

    public static class Extensions
    {
        public static DatabaseSchemaUpdater CreateDatabaseSchemaUpdater(this DataContext context)
        {
            return new DatabaseSchemaUpdater(context);
        }
    }
}

namespace Microsoft.Phone.Data.Linq.Mapping
{
    /// <summary>
    /// Marker only: the stand-in creates no index.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IndexAttribute : Attribute
    {
        public string Columns { get; set; }
        public bool IsUnique { get; set; }
        public string Name { get; set; }
    }
}
