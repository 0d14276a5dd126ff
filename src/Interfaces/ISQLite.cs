/*
 * Supplies a SQLite connection and the path of its database file.
 */
using SQLite;

namespace ObroTra.Interfaces
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
        string GetDatabaseFilePath();
    }
}
