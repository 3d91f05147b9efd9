using MELNEMEX.SearchControl;

namespace SearchFilterModels{
	/// <summary>
	/// 参数配置接口
	/// </summary>
	internal interface ISearchFilter
	{
		/// <summary>
		/// 显示值
		/// </summary>
		string Text{get;set;}
		/// <summary>
		/// 实际值
		/// </summary>
		string Value{get;set;}

		/// <summary>
		/// 字段类型
		/// </summary>
		FieldType FieldType{get;set;}
		/// <summary>
		/// 字段的数据库名
		/// </summary>
		string FieldName{get;set;}
		/// <summary>
		/// 搜寻类型
		/// </summary>
		SqlOperator Operator{get;set;}

		/// <summary>
		/// 控件宽度
		/// </summary>
		System.Web.UI.WebControls.Unit Width{get;set;}
	}
}
