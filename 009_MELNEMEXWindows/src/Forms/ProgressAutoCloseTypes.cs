namespace MELNEMEX.Windows.Forms
{
	/// <summary>
	/// 命令执行完成后进度条自动关闭的方式
	/// </summary>
	public enum ProgressAutoCloseTypes
	{
		/// <summary>
		/// 立即关闭
		/// </summary>
		AutoClose,
		/// <summary>
		/// 等待用户点确定
		/// </summary>
		WaitOnEnd,
		/// <summary>
		/// 出错等待用户点确定，不出错则立即关闭
		/// </summary>
		WaitOnError,
	}
}
