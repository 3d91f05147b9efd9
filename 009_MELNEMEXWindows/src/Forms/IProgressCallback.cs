namespace MELNEMEX.Windows.Forms
{
	/// <summary>
	/// What a long-running job reports its progress to; ProgressWindow shows it. The calls may come
	/// from a worker thread.
	/// </summary>
	public interface IProgressCallback
	{
		void Begin(int minimum, int maximum);

		void Begin(ProgressAutoCloseTypes autoClose, int minimum, int maximum);

		void Begin();

		void SetRange(int minimum, int maximum);

		void SetAutoClose(ProgressAutoCloseTypes autoClose);

		void SetText(string text1, string text2);

		void SetText(string text);

		void Increment(int val);

		void StepTo(int val);

		void AddMessage(string message);

		void AddMessage(ProgressMessageTypes type, string message);

		/// <summary>
		/// True once the user has cancelled; the job should then stop.
		/// </summary>
		bool IsAborting { get; }

		void End();
	}
}
