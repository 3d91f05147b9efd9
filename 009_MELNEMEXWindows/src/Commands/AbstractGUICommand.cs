using System.Windows.Forms;

namespace MELNEMEX.Windows.Commands
{
	/// <summary>
	/// Base for UI commands; Owner is the window that dialogs belong to and may be replaced later.
	/// </summary>
	public abstract class AbstractGUICommand : IGUICommand
	{
		/// <summary>
		/// El owner sera la ventana que lo invoque, para que el MessageBox sea siempre Modal
		/// </summary>
		private IWin32Window _owner;

		public AbstractGUICommand(IWin32Window owner)
		{
			this._owner = owner;
		}

		public abstract void Execute();

		#region Metodos
		public IWin32Window Owner { get => _owner; set => _owner = value; }
		#endregion

	}
}
