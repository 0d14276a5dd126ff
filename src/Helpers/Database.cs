/*
 * Runs each read or write on a connection from the platform ISQLite service, under one static lock
 * so calls from different threads do not overlap.
 */
using System.Collections.Generic;
using ObroTra.Interfaces;
using SQLite;
using Xamarin.Forms;

namespace ObroTra.Helpers
{
    /// <summary>
    /// Local tables (recently viewed items, cart lines) on the phone's SQLite file.
    /// </summary>
    public static class Database
    {
        /// <summary>
        /// Every public method holds this lock for its whole operation, including the table
        /// creation in Open.
        /// </summary>
        private static readonly object _lock = new object();

        private static SQLiteConnection Open<T>() where T : ISQLiteEntity, new()
        {
            var connection = DependencyService.Get<ISQLite>().GetConnection();
            // Called before every operation so the table for T exists before the first query
            // against it.
            connection.CreateTable<T>();
            return connection;
        }

        public static IEnumerable<T> GetItems<T>() where T : ISQLiteEntity, new()
        {
            lock (_lock)
            {
                return Open<T>().Table<T>().ToList();
            }
        }

        public static T GetItem<T>(int id) where T : ISQLiteEntity, new()
        {
            lock (_lock)
            {
                return Open<T>().Find<T>(id);
            }
        }

        /// <summary>
        /// Inserts a new row (id 0) or updates the row with the same id; returns the id.
        /// </summary>
        public static int SaveItem<T>(T item) where T : ISQLiteEntity, new()
        {
            lock (_lock)
            {
                var connection = Open<T>();
                // Id 0 marks a new row; any other id is sent as an Update, which changes nothing
                // when no row has that id.
                if (item.id != 0)
                {
                    connection.Update(item);
                }
                else
                {
                    connection.Insert(item);
                }
                return item.id;
            }
        }

        public static int DeleteItem<T>(int id) where T : ISQLiteEntity, new()
        {
            lock (_lock)
            {
                // Returns the number of rows removed, 0 when no row has the id.
                return Open<T>().Delete<T>(id);
            }
        }

        public static int ClearTable<T>() where T : ISQLiteEntity, new()
        {
            lock (_lock)
            {
                // Removes every row but keeps the table; the number of deleted rows is returned.
                return Open<T>().DeleteAll<T>();
            }
        }
    }
}
