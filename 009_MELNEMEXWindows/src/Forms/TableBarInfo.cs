/*
 * Holds the schema objects for one run, a table list plus view, procedure and package dictionaries
 * keyed by string, together with the progress callback that reports on them and an untyped extra
 * object. The short constructor sets only the tables and callback, so the other three dictionaries
 * keep their empty initial values; the long constructor overwrites all five fields.
 */
using System;
using System.Collections.Generic;
using MELNEMEX.CodeGenerator.DatabaseModel.Schema;

namespace MELNEMEX.Windows.Forms
{
	/// <summary>
	/// 进度表对象
	/// </summary>
	public class TableBarInfo
	{
		#region -- Constructor ---------------------------------------------------------------------
		/// <summary>
		/// 构造一个TableBarInfo类的新实例。
		/// </summary>
		/// <param name="tableList">表信息集合</param>
		/// <param name="progress">进度条显示接口</param>
		public TableBarInfo(IList<TableInfo> tableList, IProgressCallback progress)
		{
			// The caller's list reference is stored, not copied, so later changes the caller makes
			// to it show here; passing null replaces the empty default list.
			this.tableList = tableList;
			this.progress = progress;
		}

		/// <summary>
		/// 构造一个TableBarInfo类的新实例。
		/// </summary>
		/// <param name="tableList">表信息集合</param>
		/// <param name="progress">进度条显示接口</param>
		/// <param name="viewList">视图信息集合</param>
		/// <param name="procedureList">存储过程信息集合</param>
		/// <param name="packageList">包信息集合</param>
		public TableBarInfo(IList<TableInfo> tableList, IProgressCallback progress
			,IDictionary<string, ViewInfo> viewList
			, IDictionary<string, ProcedureInfo> procedureList
			, IDictionary<string, PackageInfo> packageList)
		{
			// Any null argument here replaces the matching empty default collection, so code
			// reading these properties cannot assume a non-null value.
			this.tableList = tableList;
			this.progress = progress;
			this.viewList = viewList;
			this.procedureList = procedureList;
			this.packageList = packageList;
		}
		#endregion

		#region -- Public Properties ---------------------------------------------------------------
		/// <summary>
		/// 获取或设置表信息集合
		/// </summary>
		public IList<TableInfo> TableList
		{
			get { return tableList; }
			set { tableList = value; }
		}

		public IDictionary<string, ViewInfo> ViewList
		{
			get { return viewList; }
			set { viewList = value; }
		}

		public IDictionary<string, ProcedureInfo> ProcedureList
		{
			get { return procedureList; }
			set { procedureList = value; }
		}

		public IDictionary<string, PackageInfo> PackageList
		{
			get { return packageList; }
			set { packageList = value; }
		}

		/// <summary>
		/// 进度条显示接口
		/// </summary>
		public IProgressCallback Progress
		{
			get { return progress; }
			set { progress = value; }
		}
		#endregion

		#region -- Private Fields ------------------------------------------------------------------
		private IProgressCallback progress;
		/// <summary>
		/// Stores whatever object a caller attaches; nothing in this class reads or checks it.
		/// </summary>
		private object extensableObject;

		public object ExtensableObject
		{
			get { return extensableObject; }
			set { extensableObject = value; }
		}
		/// <summary>
		/// Field initializers run before either constructor body, so these empty collections
		/// survive only where a constructor does not assign the field.
		/// </summary>
		private IList<TableInfo> tableList = new List<TableInfo>();
		private IDictionary<string, ViewInfo> viewList = new Dictionary<string, ViewInfo>();
		private IDictionary<string, ProcedureInfo> procedureList = new Dictionary<string, ProcedureInfo>();
		private IDictionary<string, PackageInfo> packageList = new Dictionary<string, PackageInfo>();
		#endregion
	}
}
