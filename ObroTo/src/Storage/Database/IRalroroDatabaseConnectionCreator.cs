/*
 * One method hands out a new ADO.NET IDbConnection.
 */
using System.Data;

namespace ObroTo.Storage.Database
{
    public interface IRalroroDatabaseConnectionCreator
    {
        IDbConnection CreateDatabaseConnection();
    }
}
