/*
 * Runs the NHibernate generator over the Shop and Blog schemas from Sample and checks the
 * generated mapping and entity code as strings, then runs the file-writing Execute and inspects
 * the project written under Output/Shop. The last test also moves the ProjectData.xml template
 * away to see Execute fail, and puts it back in a finally block so later runs still find it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MELNEMEX.CodeGenerator.TemplateAdapter;
using NhibernateGenerator;
using Xunit;

namespace Tests
{
    public class NhibernateTests
    {
        /// <summary>
        /// CustomerRole is a link table: it yields no files of its own, only a bag on Customer.
        /// </summary>
        static readonly List<string> Tables = new List<string> { "Customer", "CustomerOrder", "Role", "CustomerRole" };

        [Fact]
        public void MappingsAndEntitiesFollowKeysAndTheLinkTable()
        {
            List<FileNameAndCode> files = NhibernateManager.ExecuteString(Sample.Shop, Tables, null);

            // Files come as all mapping files first, then all entity classes, each group in table
            // order.
            Assert.Equal(new[] { "CustomerInfo.hbm.xml", "CustomerOrderInfo.hbm.xml", "RoleInfo.hbm.xml", "CustomerInfo.cs", "CustomerOrderInfo.cs", "RoleInfo.cs" },
                files.Select(f => f.FileName).ToArray());
            string customerMap = files[0].Code, orderMap = files[1].Code, roleMap = files[2].Code;
            // Customer's auto-increment key maps to an identity generator, while Role's key gets
            // assigned.
            Assert.Contains("<generator class=\"identity\" />", customerMap);
            Assert.Contains("<generator class=\"assigned\" />", roleMap);
            Assert.Contains("<many-to-one name=\"CustomerInfo\" column=\"`CustomerID`\" lazy=\"false\" />", orderMap);
            Assert.Contains("<bag name=\"RoleInfoList\" table=\"`CustomerRole`\"", customerMap);
            Assert.Contains("<many-to-many class=\"Shop.RoleInfo,Shop\" column=\"`RoleID`\" />", customerMap);
            Assert.Contains("<property name=\"Name\" column=\"`Name`\" type=\"System.String\" />", customerMap);
            // With every "<id " removed, the ID column must not show up as an ordinary property,
            // so the key is mapped only as the id.
            Assert.DoesNotContain("name=\"ID\" column=\"`ID`\" type=\"System.Int32\" />", customerMap.Replace("<id ", ""));

            string customer = files[3].Code, order = files[4].Code;
            Assert.Contains("public virtual IList RoleInfoList", customer);
            // The Visits column's default of 0 becomes the field's initial value.
            Assert.Contains("private int visits = 0;", customer);
            Assert.Contains("public virtual CustomerInfo CustomerInfo", order);
        }

        [Fact]
        public void TwoKeysToOneTableAndEveryLinkTableAreMappedOnce()
        {
            // In Blog, Article refers to Author through two columns, so each many-to-one is named
            // after its column instead of AuthorInfo, while the single reference to Section keeps
            // SectionInfo; the TagWatcher link table gives Tag an AuthorInfoList.
            List<FileNameAndCode> files = NhibernateManager.ExecuteString(Sample.Blog, new List<string> { "Article", "Author", "Tag" }, null);

            string articleMap = files.Single(f => f.FileName == "ArticleInfo.hbm.xml").Code;
            Assert.Contains("<many-to-one name=\"CreatorID\" column=\"`CreatorID`\"", articleMap);
            Assert.Contains("<many-to-one name=\"EditorID\" column=\"`EditorID`\"", articleMap);
            Assert.Contains("<many-to-one name=\"SectionInfo\"", articleMap);
            string article = files.Single(f => f.FileName == "ArticleInfo.cs").Code;
            Assert.Contains("public virtual AuthorInfo CreatorID", article);
            Assert.Contains("public virtual AuthorInfo EditorID", article);
            Assert.Contains("<bag name=\"AuthorInfoList\" table=\"`TagWatcher`\"", files.Single(f => f.FileName == "TagInfo.hbm.xml").Code);
            Assert.Contains("public virtual IList AuthorInfoList", files.Single(f => f.FileName == "TagInfo.cs").Code);
        }

        [Fact]
        public void ExecuteWritesTheProjectUnderTheSettingsOutputFolder()
        {
            // Paths are relative to the working directory; old output is removed so the existence
            // checks see only this run.
            if (Directory.Exists("Output/Shop")) Directory.Delete("Output/Shop", true);
            NhibernateManager.Execute(Sample.Shop, new List<string> { "Customer", "Role" }, null);

            Assert.True(File.Exists("Output/Shop/Entity/CustomerInfo.hbm.xml"));
            Assert.True(File.Exists("Output/Shop/DAL/ICustomerDao.cs"));
            Assert.True(File.Exists("Output/Shop/DAL/RoleDao.cs"));
            // CustomerOrder was not selected, so no DAO is written for it, though the parameter
            // checker still gets a method for it.
            Assert.False(File.Exists("Output/Shop/DAL/CustomerOrderDao.cs"));
            Assert.Contains("CheckCustomerOrder(object customerOrder)", File.ReadAllText("Output/Shop/Common/ParameterChecker.cs"));
            Assert.True(File.Exists("Output/Shop/Exception/NotExistException.cs"));
            string project = File.ReadAllText("Output/Shop/Project.csproj");
            Assert.Contains("<Compile Include=\"DAL/RoleDao.cs\" />", project);
            Assert.Contains("<EmbeddedResource Include=\"Entity/CustomerInfo.hbm.xml\" />", project);
            Assert.Contains("\"Project\", \"Project.csproj\"", File.ReadAllText("Output/Shop/Solution.sln"));

            // Taking the template away must make Execute throw FileNotFoundException.
            File.Move("NhibernateGenerator/ProjectData.xml", "ProjectData.xml.moved");
            try
            {
                Assert.Throws<FileNotFoundException>(() => NhibernateManager.Execute(Sample.Shop, new List<string> { "Customer" }, null));
            }
            finally
            {
                File.Move("ProjectData.xml.moved", "NhibernateGenerator/ProjectData.xml");
            }
        }
    }
}
