/*
 * Supplies the database schemas that the generator tests share. Shop is read once from the local
 * shop database with the MySql reader and cached; Blog first recreates a blog database with a
 * fixed script and then reads it the same way. Parallel test runs are turned off for the whole
 * assembly, so these static caches, the shared databases and the output folders are used by one
 * test at a time. StepRecorder is a progress callback that only records the maximum and position
 * it is given.
 */
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;
using MELNEMEX.CodeGenerator.ListData;
using MELNEMEX.Windows.Forms;
using MySqlConnector;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The schema of examples/shop.sql as the MySql reader gives it (MariaDB on 127.0.0.1).</summary>
    static class Sample
    {
        /// <summary>
        /// The local server that holds the shop database; the reader and search tests use it as
        /// well.
        /// </summary>
        public const string ConnectionString = "Server=127.0.0.1;User ID=codegen;Password=codegen;Database=shop";

        /// <summary>
        /// Null until Shop is first read, then kept for the rest of the process.
        /// </summary>
        private static DatabaseInfo shop;

        public static DatabaseInfo Shop
        {
            get
            {
                if (shop == null)
                {
                    DbInstanceInfo instance = new DbInstanceInfo();
                    // Fill loads the server's databases into instance, and only shop is kept.
                    new MySql(ConnectionString).Fill(instance);
                    shop = instance.DatabaseList["shop"];
                }
                return shop;
            }
        }

        /// <summary>
        /// Null until Blog is first read, so the blog database is rebuilt at most once per process.
        /// </summary>
        private static DatabaseInfo blog;

        /// <summary>
        /// A second database: Article names Author twice (creator, editor), Article and Section refer to
        /// each other, and Tag is in two link tables, the first of which refers to it from its second column.
        /// </summary>
        public static DatabaseInfo Blog
        {
            get
            {
                if (blog == null)
                {
                    using (var connection = new MySqlConnection(ConnectionString))
                    {
                        connection.Open();
                        // One command runs the whole script, dropping any old blog database first.
                        // Article and Section refer to each other, so Section's foreign key is
                        // added by ALTER TABLE once Article exists.
                        new MySqlCommand("DROP DATABASE IF EXISTS blog; CREATE DATABASE blog; USE blog;"
                            + "CREATE TABLE Author (AuthorID INT NOT NULL AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(40) NOT NULL);"
                            + "CREATE TABLE Section (SectionID INT NOT NULL PRIMARY KEY, FeaturedArticleID INT NULL);"
                            + "CREATE TABLE Article (ArticleID INT NOT NULL AUTO_INCREMENT PRIMARY KEY, CreatorID INT NOT NULL, EditorID INT NULL, SectionID INT NULL, Cover VARBINARY(64) NULL,"
                            + " FOREIGN KEY (CreatorID) REFERENCES Author (AuthorID), FOREIGN KEY (EditorID) REFERENCES Author (AuthorID), FOREIGN KEY (SectionID) REFERENCES Section (SectionID));"
                            + "ALTER TABLE Section ADD FOREIGN KEY (FeaturedArticleID) REFERENCES Article (ArticleID);"
                            + "CREATE TABLE Tag (TagID INT NOT NULL PRIMARY KEY, Name VARCHAR(30) NOT NULL);"
                            + "CREATE TABLE ArticleTag (ArticleID INT NOT NULL, TagID INT NOT NULL, PRIMARY KEY (ArticleID, TagID),"
                            + " FOREIGN KEY (ArticleID) REFERENCES Article (ArticleID), FOREIGN KEY (TagID) REFERENCES Tag (TagID));"
                            + "CREATE TABLE TagWatcher (TagID INT NOT NULL, AuthorID INT NOT NULL, PRIMARY KEY (TagID, AuthorID),"
                            + " FOREIGN KEY (TagID) REFERENCES Tag (TagID), FOREIGN KEY (AuthorID) REFERENCES Author (AuthorID));", connection).ExecuteNonQuery();
                    }
                    // The schema is read only after the script has run, so blog is among the read
                    // databases.
                    DbInstanceInfo instance = new DbInstanceInfo();
                    new MySql(ConnectionString).Fill(instance);
                    blog = instance.DatabaseList["blog"];
                }
                return blog;
            }
        }
    }

    /// <summary>Keeps the range a generator starts and the last step it reaches.</summary>
    class StepRecorder : IProgressCallback
    {
        /// <summary>
        /// Public fields that the tests read after a run.
        /// </summary>
        public int Maximum, Position;

        public void Begin(int minimum, int maximum) { Maximum = maximum; }
        public void Begin(ProgressAutoCloseTypes autoClose, int minimum, int maximum) { Maximum = maximum; }
        public void Begin() { }
        public void SetRange(int minimum, int maximum) { Maximum = maximum; }
        public void SetAutoClose(ProgressAutoCloseTypes autoClose) { }
        public void SetText(string text1, string text2) { }
        public void SetText(string text) { }
        /// <summary>
        /// Increment adds to Position while StepTo overwrites it: Increment(2) then StepTo(5)
        /// leaves 5, and StepTo(5) then Increment(2) leaves 7.
        /// </summary>
        public void Increment(int val) { Position += val; }
        public void StepTo(int val) { Position = val; }
        public void AddMessage(string message) { }
        public void AddMessage(ProgressMessageTypes type, string message) { }
        /// <summary>
        /// Never asks the generator to stop.
        /// </summary>
        public bool IsAborting { get { return false; } }
        public void End() { }
    }
}
