/*
 * Stores the per-layer project names in an XML settings file at one fixed relative path. Load
 * deserializes a whole ProjectData from that file but copies only its ProjectNameList onto the
 * current instance, and passes any failure on to the caller. Save serializes the current instance
 * back to the same path and reports failure through its return value instead of an exception.
 * ProjectNameList stays null until Load succeeds or the property is set, so callers must load
 * before reading it.
 */
using System;
using MELNEMEX.OrderWater.Commons;

namespace NhibernateGenerator
{
    /// <summary>
    /// 此类使用XML配置文件存储项目名称配置信息
    /// </summary>
    [Serializable]
    public class ProjectData
    {
        #region private field
        /// <summary>
        /// Load and Save share this path, so a saved file is exactly what the next Load reads.
        /// </summary>
        private const string SETTING_FILE = "NhibernateGenerator/ProjectData.xml";
        private ProjectName projectNameList;
        #endregion

        #region public method
        /// <summary>
        /// 加载XML配置文件，初始化数据
        /// </summary>
        public void Load()
        {
            // The deserialized result replaces this instance before it is used.
            ProjectData setting = new ProjectData();
            try
            {
                setting = XmlHelper.XmlDeserialize(SETTING_FILE, typeof(ProjectData)) as ProjectData;
                // If deserialization returns something that is not a ProjectData, the cast yields
                // null and this line throws.
                this.ProjectNameList = setting.ProjectNameList;
            }
            catch
            {
                // A missing or unreadable settings file goes to the caller, which cannot generate
                // without the project names.
                throw;
            }
        }
        /// <summary>
        /// 保存数据到XML配置文件
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // Stays false if serialization throws, because the catch below swallows the exception.
            bool ret = false;
            try
            {
                XmlHelper.XmlSerialize(SETTING_FILE, this, this.GetType());
                ret = true;
            }
            catch
            {
            }
            return ret;
        }
        #endregion

        #region Get/Set
        public ProjectName ProjectNameList
        {
            get { return projectNameList; }
            set { projectNameList = value; }
        }
        #endregion
    }

    /// <summary>
    /// 各层项目名称
    /// </summary>
    public class ProjectName
    {
        /// <summary>
        /// Entity is read as the output directory for generated entity classes; the other five
        /// names are only stored and serialized.
        /// </summary>
        private string m_Entity;
        public string Entity
        {
            get { return m_Entity; }
            set { m_Entity = value; }
        }

        private string m_DAL;
        public string DAL
        {
            get { return m_DAL; }
            set { m_DAL = value; }
        }

        private string m_BLL;
        public string BLL
        {
            get { return m_BLL; }
            set { m_BLL = value; }
        }

        private string m_UnitTest;
        public string UnitTest
        {
            get { return m_UnitTest; }
            set { m_UnitTest = value; }
        }

        private string m_Common;
        public string Common
        {
            get { return m_Common; }
            set { m_Common = value; }
        }

        private string m_Exception;
        public string Exception
        {
            get { return m_Exception; }
            set { m_Exception = value; }
        }
    }
}
