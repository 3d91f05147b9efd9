using System.Windows.Forms;

namespace MELNEMEX.Windows.Commands
{
	/// <summary>
	/// 命令接口
	/// </summary>
	public interface ICommand
	{
		/// <summary>
		/// 执行命令
		/// </summary>
		void Execute();
	}

	/// <summary>
	/// 带GUI界面的命令接口
	/// </summary>
	public interface IGUICommand : ICommand
	{
		/// <summary>
		/// 设置或获取窗口对象
		/// </summary>
		IWin32Window Owner
		{
			// Any Form or Control implements IWin32Window, so either can serve as the owner.
			get;
			set;
		}
	}
}
