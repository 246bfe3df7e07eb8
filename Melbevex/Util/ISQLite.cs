/*
 * Platform provider of the SQLite connection used by the local services.
 */
using SQLite;


namespace Melbevex.Util
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
