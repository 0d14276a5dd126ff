/*
 * Gives each stored entity an integer id key.
 */
namespace ObroTra.Interfaces
{
    public interface ISQLiteEntity
    {
        int id { get; set; }
    }
}
