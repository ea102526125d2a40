using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LannoTix.Models.Db;
using LannoTix.Models.Local;
using SQLite;

namespace LannoTix.DataAccessLayer
{
    /// <summary>
    /// The signed-in user's local database, one sqlite file per user in GlobalSettings.DataFolder;
    /// the Models.Db classes and UserSettings are its tables.
    /// </summary>
    public class DbAccessor
    {
        private static readonly Type[] Tables = { typeof(Patient), typeof(Appointment), typeof(Note), typeof(SmsBulkLog), typeof(SmsLogItem), typeof(UserSettings) };

        public static DbAccessor Current { get; } = new DbAccessor();

        /// <summary>
        /// Null until a database is opened.
        /// </summary>
        public SQLiteAsyncConnection Connection { get; private set; }

        public string Username { get; private set; }

        public Task InitializeDb(string username)
        {
            return Task.Run(() => Open(username));
        }

        /// <summary>
        /// Opens the user's file, creating it and any missing table or column; the user already
        /// open is kept as is.
        /// </summary>
        internal void Open(string username)
        {
            lock (Tables)
            {
                if (Connection != null && Username == username)
                {
                    return;
                }

                Directory.CreateDirectory(GlobalSettings.DataFolder);
                string fileName = string.Concat(username.Split(Path.GetInvalidFileNameChars())) + ".db3";
                var connection = new SQLiteAsyncConnection(Path.Combine(GlobalSettings.DataFolder, fileName));
                Username = username;
                Connection = connection;
                Locked(db => db.CreateTables(CreateFlags.None, Tables));
            }
        }

        /// <summary>
        /// Runs synchronous work on the open database, for callers that cannot await.
        /// </summary>
        internal T Locked<T>(Func<SQLiteConnection, T> work)
        {
            SQLiteConnectionWithLock db = Connection.GetConnection();
            using (db.Lock())
            {
                return work(db);
            }
        }

        public async Task<IReadOnlyList<T>> GetAllAsync<T>() where T : new()
        {
            return await Connection.Table<T>().ToListAsync();
        }

        public Task DeleteAllAsync<T>()
        {
            return Connection.DeleteAllAsync<T>();
        }

        public AsyncTableQuery<T> Table<T>() where T : new()
        {
            return Connection.Table<T>();
        }

        /// <summary>
        /// Fills an AutoIncrement key of the item.
        /// </summary>
        public Task<int> InsertAsync(object item)
        {
            return Connection.InsertAsync(item);
        }

        public Task<int> UpdateAsync(object item)
        {
            return Connection.UpdateAsync(item);
        }

        /// <summary>
        /// Replaces the whole table in one transaction, as a sync does with what the server sent.
        /// </summary>
        public Task ReplaceAllAsync<T>(IEnumerable<T> items)
        {
            return Connection.RunInTransactionAsync(db =>
            {
                db.DeleteAll<T>();
                db.InsertAll(items, false);
            });
        }
    }
}
