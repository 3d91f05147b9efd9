namespace MELNEMEX.Windows.Forms
{
	/// <summary>
	/// The generators' steps on an optional progress callback; each call returns false once the
	/// user has cancelled, so the generator stops.
	/// </summary>
	public static class ProgressBarHelper
	{
		/// <summary>
		/// Starts a range of totalCount steps at position 0, showing message.
		/// </summary>
		public static bool StartProgress(IProgressCallback progress, string message, int totalCount, ref int position)
		{
			position = 0;
			if (progress == null)
			{
				return true;
			}
			progress.Begin(0, totalCount);
			progress.SetText(message);
			return !progress.IsAborting;
		}

		/// <summary>
		/// Moves one step on, showing message and adding it to the window's messages.
		/// </summary>
		public static bool IncrProgress(IProgressCallback progress, string message, ref int position)
		{
			position++;
			if (progress == null)
			{
				return true;
			}
			if (progress.IsAborting)
			{
				return false;
			}
			progress.SetText(message);
			progress.StepTo(position);
			progress.AddMessage(message);
			return !progress.IsAborting;
		}
	}
}
