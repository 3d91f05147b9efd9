using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.ListData;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The schema of examples/shop.sql as the MySql reader gives it (MariaDB on 127.0.0.1).</summary>
    static class Sample
    {
        public const string ConnectionString = "Server=127.0.0.1;User ID=codegen;Password=codegen;Database=shop";

        private static DatabaseInfo shop;

        public static DatabaseInfo Shop
        {
            get
            {
                if (shop == null)
                {
                    DbInstanceInfo instance = new DbInstanceInfo();
                    new MySql(ConnectionString).Fill(instance);
                    shop = instance.DatabaseList["shop"];
                }
                return shop;
            }
        }
    }
}
