namespace MELNEMEX.Windows.Forms
{
	/// <summary>
	///  命令执行过程中进度条显示的消息类型
	/// </summary>
	public enum ProgressMessageTypes
	{
		/// <summary>
		/// 一般信息
		/// </summary>
		Info = 0,
		/// <summary>
		/// 警告
		/// </summary>
		Warning = 1,
		/// <summary>
		///  关键性（严重）消息
		/// </summary>
		Critical = 2,
	}
}
