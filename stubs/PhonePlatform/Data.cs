// Stand-in for the phone platform: the local database (LINQ to SQL on SQL CE), handed on to SQLite. A database
// "isostore:/Name.sdf" is the file Name.sdf in the isolated storage folder: $PHONE_ISOSTORE, else IsolatedStore
// beside the app.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace System.Data.Linq
{
    internal interface ITable
    {
        string CreateSql { get; }
        void Submit();
    }

    public class DataContext : IDisposable
    {
        private readonly string path;
        private readonly List<ITable> tables = new List<ITable>();

        public DataContext(string fileOrConnection)
        {
            string source = fileOrConnection.Substring(fileOrConnection.IndexOf('=') + 1).Trim();
            string folder = Environment.GetEnvironmentVariable("PHONE_ISOSTORE") ?? Path.Combine(AppContext.BaseDirectory, "IsolatedStore");
            path = Path.Combine(folder, source.Replace("isostore:/", ""));
            foreach (FieldInfo field in GetType().GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Table<>)))
            {
                ITable table = (ITable)Activator.CreateInstance(field.FieldType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { this }, null);
                field.SetValue(this, table);
                tables.Add(table);
            }
        }

        public bool DatabaseExists()
        {
            return File.Exists(path);
        }

        public void CreateDatabase()
        {
            tables.ForEach(table => Execute(table.CreateSql));
        }

        public void SubmitChanges()
        {
            // Only pending inserts and deletes are written. Changes made to the properties of
            // loaded rows are not saved, unlike LINQ to SQL, which tracks such changes and updates
            // them.
            tables.ForEach(table => table.Submit());
        }

        /// <summary>Each call opens and closes its own connection, so none is left open here.</summary>
        public void Dispose()
        {
        }

        internal SqliteConnection Open()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            connection.Open();
            return connection;
        }

        internal void Execute(string sql)
        {
            using (SqliteConnection connection = Open())
            {
                new SqliteCommand(sql, connection).ExecuteNonQuery();
            }
        }
    }

    /// <summary>The rows of one [Table] class; changes wait for SubmitChanges.</summary>
    public sealed class Table<T> : IEnumerable<T>, ITable where T : class, new()
    {
        private static readonly string Name = typeof(T).GetCustomAttribute<TableAttribute>().Name ?? typeof(T).Name;
        private static readonly PropertyInfo[] Columns = typeof(T).GetProperties().Where(p => p.IsDefined(typeof(ColumnAttribute))).ToArray();
        /// <summary>
        /// Exactly one primary-key column is required, or the type initializer fails through
        /// Single. LINQ to SQL also accepts keys made of several columns.
        /// </summary>
        private static readonly PropertyInfo Key = Columns.Single(c => Column(c).IsPrimaryKey);

        private readonly DataContext context;
        private readonly List<T> inserts = new List<T>();
        private readonly List<T> deletes = new List<T>();

        internal Table(DataContext context)
        {
            this.context = context;
        }

        internal static string CreateSql
        {
            get
            {
                // DbType is ignored: string properties become TEXT and every other type INTEGER,
                // whereas LINQ to SQL takes a given DbType as the column's type.
                return "CREATE TABLE [" + Name + "] (" + string.Join(", ", Columns.Select(c => "[" + c.Name + "] "
                    + (c.PropertyType == typeof(string) ? "TEXT" : "INTEGER") + (Column(c).IsPrimaryKey ? " PRIMARY KEY" : "")
                    + (Column(c).IsDbGenerated ? " AUTOINCREMENT" : "") + (Column(c).CanBeNull ? "" : " NOT NULL"))) + ")";
            }
        }

        string ITable.CreateSql
        {
            get { return CreateSql; }
        }

        public void InsertOnSubmit(T entity)
        {
            inserts.Add(entity);
        }

        public void DeleteAllOnSubmit(IEnumerable<T> entities)
        {
            deletes.AddRange(entities);
        }

        void ITable.Submit()
        {
            using (SqliteConnection connection = context.Open())
            {
                PropertyInfo[] given = Columns.Where(c => !Column(c).IsDbGenerated).ToArray();
                foreach (T entity in inserts)
                {
                    SqliteCommand insert = Command(connection, "INSERT INTO [" + Name + "] (" + string.Join(", ", given.Select(c => "[" + c.Name + "]"))
                        + ") VALUES (" + string.Join(", ", given.Select(c => "$" + c.Name)) + "); SELECT last_insert_rowid()", entity, given);
                    object id = insert.ExecuteScalar();
                    foreach (PropertyInfo generated in Columns.Where(c => Column(c).IsDbGenerated))
                        generated.SetValue(entity, Convert.ChangeType(id, generated.PropertyType));
                }
                foreach (T entity in deletes)
                    Command(connection, "DELETE FROM [" + Name + "] WHERE [" + Key.Name + "] = $" + Key.Name, entity, Key).ExecuteNonQuery();
            }
            inserts.Clear();
            deletes.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Each enumeration reads the table again into new objects, so two reads of one row
            // give different instances. LINQ to SQL's tracking instead returns the same instance
            // for a key.
            List<T> rows = new List<T>();
            using (SqliteConnection connection = context.Open())
            using (SqliteDataReader reader = new SqliteCommand("SELECT " + string.Join(", ", Columns.Select(c => "[" + c.Name + "]")) + " FROM [" + Name + "]", connection).ExecuteReader())
            {
                while (reader.Read())
                {
                    T row = new T();
                    for (int i = 0; i < Columns.Length; i++)
                        Columns[i].SetValue(row, reader.IsDBNull(i) ? null : Convert.ChangeType(reader.GetValue(i), Columns[i].PropertyType));
                    rows.Add(row);
                }
            }
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static ColumnAttribute Column(PropertyInfo property)
        {
            return property.GetCustomAttribute<ColumnAttribute>();
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, T entity, params PropertyInfo[] values)
        {
            SqliteCommand command = new SqliteCommand(sql, connection);
            foreach (PropertyInfo value in values)
                command.Parameters.AddWithValue("$" + value.Name, value.GetValue(entity) ?? DBNull.Value);
            return command;
        }
    }
}

namespace System.Data.Linq.Mapping
{
    public enum AutoSync
    {
        Default, Always, Never, OnInsert, OnUpdate
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
        public bool CanBeNull { get; set; } = true;
        public string DbType { get; set; }
        public AutoSync AutoSync { get; set; }
    }
}

namespace Microsoft.Phone.Data.Linq
{
    public static class DataContextExtensions
    {
        public static DatabaseSchemaUpdater CreateDatabaseSchemaUpdater(this System.Data.Linq.DataContext context)
        {
            return new DatabaseSchemaUpdater(context);
        }
    }

    /// <summary>Creates the added tables; Execute throws when one of them is already there.</summary>
    public sealed class DatabaseSchemaUpdater
    {
        private readonly System.Data.Linq.DataContext context;
        private readonly List<string> added = new List<string>();

        internal DatabaseSchemaUpdater(System.Data.Linq.DataContext context)
        {
            this.context = context;
        }

        public void AddTable<T>() where T : class, new()
        {
            added.Add(System.Data.Linq.Table<T>.CreateSql);
        }

        public void Execute()
        {
            added.ForEach(context.Execute);
        }
    }
}
