/*
 * Shows an exception in a modal error box owned by the given window, optionally adding the stack
 * trace, and keeps the pressed button in Result.
 */
using System;
using System.Windows.Forms;

namespace MELNEMEX.Windows.Commands
{
	public class ShowErrorMessageCommand : AbstractGUICommand
	{
		private Exception _exception;
		
		private bool _showStackTrace;
		
		private DialogResult _result;

		#region Constructor
		public ShowErrorMessageCommand(IWin32Window owner, Exception e, bool showStackTrace) : base (owner)
		{
			_exception = e;
			_showStackTrace = showStackTrace;
		}

		public override void Execute()
		{
			   _result =  MessageBox.Show(GetMessage(),"Error"
									, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
		}
		#endregion

		#region Método Privado
		private string GetMessage()
		{
			if(_showStackTrace)
			{
				// The message and trace are joined with " : ", e.g. "Timeout : at X.Run()".
				return _exception.Message + " : " + _exception.StackTrace;
			}
			else
			{
				return _exception.Message;
			}
		}
		#endregion

		#region Propiedad
		/// <summary>
		/// Before Execute runs this is DialogResult.None, the enum's default.
		/// </summary>
		public DialogResult Result
		{
			get
			{
				return _result;
			}
		}
		#endregion
	}
}
