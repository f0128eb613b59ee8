using Jalvavik.Api.Persistance.Model;
using Jalvavik.Core.Extensions;
using MySqlConnector;
using System.Data;

namespace Jalvavik.Api.Persistance.MySqlDriver
{
    /// <summary>
    /// Keeps the store in MySQL or MariaDB; the filter's values reach the SQL as parameters.
    /// </summary>
    public class ApiPersistanceLayerMySqlDriver : ApiPersistanceLayerDbDriver
    {
        public ApiPersistanceLayerMySqlDriver(string connectionString) : base(connectionString)
        {
        }

        protected override IDbConnection CreateConnection()
        {
            return new MySqlConnection(_connectionString);
        }

        protected override string CompileFilterClause(ApiPersistanceLayerGetEntryFilter? filter = null)
        {
            if (filter == null)
                return string.Empty;

            // The base puts the clause after WHERE, so it starts with a condition even when only
            // paging is set.
            var clause = "1 = 1";

            if (filter.KeyLike.IsValidStr())
                clause += " AND Storekey LIKE CONCAT('%', @KeyLike, '%')";

            if (filter.ContentLike.IsValidStr())
                clause += " AND Content LIKE CONCAT('%', @ContentLike, '%')";

            // MySQL takes OFFSET only after a LIMIT, so an offset alone gets the largest one.
            if (filter.Limit.HasValue)
                clause += " LIMIT @Limit";
            else if (filter.Offset.HasValue)
                clause += " LIMIT " + ulong.MaxValue;

            if (filter.Offset.HasValue)
                clause += " OFFSET @Offset";

            return clause;
        }
    }
}
