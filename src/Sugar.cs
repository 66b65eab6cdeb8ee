using SqlSugar;

namespace SolleRa.Sugar
{
    /// <summary>
    /// Hands ProcessRepository a SqlSugar client on the database that the connection string names.
    /// </summary>
    public class Sugar
    {
        private readonly string _connectionString;

        public Sugar(string connectionString)
        {
            _connectionString = connectionString;
        }

        public SqlSugarClient GetDb() => new SqlSugarClient(_connectionString);
    }
}
