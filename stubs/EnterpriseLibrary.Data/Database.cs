// Stand-in for Enterprise Library's Data block (Microsoft.Practices.EnterpriseLibrary.Data; no
// registry serves it): Database and DatabaseFactory over ADO.NET's DbProviderFactories and the
// config's connection strings, with the members the pager calls.
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class Database
    {
        private readonly DbProviderFactory factory;
        private readonly string connectionString;

        public Database(string connectionString, DbProviderFactory factory)
        {
            this.connectionString = connectionString;
            this.factory = factory;
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            DbCommand command = factory.CreateCommand();
            command.CommandText = query;
            command.CommandType = CommandType.Text;
            return command;
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter parameter = factory.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Direction = ParameterDirection.Input;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        private DbConnection Open(DbCommand command)
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            connection.Open();
            command.Connection = connection;
            return connection;
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            using (Open(command))
            {
                DbDataAdapter adapter = factory.CreateDataAdapter();
                adapter.SelectCommand = command;
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);
                return dataSet;
            }
        }

        public object ExecuteScalar(DbCommand command)
        {
            using (Open(command))
            {
                return command.ExecuteScalar();
            }
        }
    }

    public static class DatabaseFactory
    {
        /// <summary>
        /// The default database: the connection string that the dataConfiguration section's
        /// defaultDatabase names, opened through its providerName.
        /// </summary>
        public static Database CreateDatabase()
        {
            Configuration.DatabaseSettings settings = (Configuration.DatabaseSettings)ConfigurationManager.GetSection("dataConfiguration");
            return CreateDatabase(settings.DefaultDatabase);
        }

        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            if (settings == null)
            {
                throw new ConfigurationErrorsException("No connection string named " + name);
            }
            // This stub returns its one concrete Database for every provider. In Enterprise
            // Library, Database is abstract, and the factory picks a subclass by provider name,
            // such as SqlDatabase for System.Data.SqlClient.
            return new Database(settings.ConnectionString, DbProviderFactories.GetFactory(settings.ProviderName));
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Data.Configuration
{
    /// <summary>The &lt;dataConfiguration defaultDatabase="..."/&gt; section.</summary>
    public class DatabaseSettings : ConfigurationSection
    {
        [ConfigurationProperty("defaultDatabase", IsRequired = true)]
        public string DefaultDatabase
        {
            get { return (string)this["defaultDatabase"]; }
        }
    }
}
