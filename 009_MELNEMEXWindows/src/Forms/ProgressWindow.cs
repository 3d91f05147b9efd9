/*
 * A progress dialog that a worker thread drives through IProgressCallback. Each public update
 * method marshals onto the UI thread with Invoke to a private Do* method. Messages fill a
 * collapsible list; warnings and criticals are counted, and at End that count together with
 * autoClose decides whether the window closes itself or stays open with a Close button and the
 * list expanded. Closing the window sets abortEvent, which the worker polls through IsAborting.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using MELNEMEX.OrderWater.Commons;
using MELNEMEX.CodeGenerator.Strings;

namespace MELNEMEX.Windows.Forms
{
	public class ProgressWindow : Form, IProgressCallback
	{
		/// <summary>
		/// Set in OnLoad once the form and its handle exist; the Begin overloads and SetRange block
		/// on it, while the other update methods do not, so a Begin call comes first.
		/// </summary>
		private ManualResetEvent	initEvent		= new ManualResetEvent(false);
		private ManualResetEvent	abortEvent		= new ManualResetEvent(false);
		/// <summary>
		/// Cleared in OnClosing so an End call arriving after the window has closed does nothing.
		/// </summary>
		private bool				requiresClose	= true;
		private IContainer			components;
		private ImageList			imageList;
		private Label				txtMessage1;
		private PinkieControls.ButtonXP	cancelButton;
		private PinkieControls.ButtonXP	morelessButton;
		private ListView			listView;
		private ColumnHeader		ColumnHeader1;
		private readonly int		minWidth = 232;
		private bool				firstMsg = true;
		private bool				morelessOpen = false;
		private bool				completed = false;
        private ProgressAutoCloseTypes				autoClose = ProgressAutoCloseTypes.WaitOnError;
        private readonly int openSize;
        private readonly int closedSize;
		private int totalErrors = 0;
        private Label txtMessage2;
        private SmoothProgressBar progressBar;

		public	ProgressWindow()
		{
            CultureInfoUtil.InitializeCulture();
			InitializeComponent();
            // openSize is the designed height; closedSize hides the list and a 16-pixel margin,
            // e.g. height 300 with a 150-high list gives 134.
            openSize = Height;
            closedSize = Height - (listView.Height + 16);

			// The window starts collapsed with the list hidden.
			DoSetMoreLess(false);
		}

		public void Begin(int minimum, int maximum)
		{
			initEvent.WaitOne();
            Invoke(new RangeInvoker(DoBegin), new object[] {minimum, maximum});
		}

		public void Begin(ProgressAutoCloseTypes autoClose, int minimum, int maximum)
		{
			initEvent.WaitOne();
			this.autoClose = autoClose;
            Invoke(new RangeInvoker(DoBegin), new object[] { minimum, maximum });
		}

		public void Begin()
		{
			initEvent.WaitOne();
			Invoke(new MethodInvoker(this.DoBegin));
		}

		public void SetRange(int minimum, int maximum)
		{
			initEvent.WaitOne();
            Invoke(new RangeInvoker(DoSetRange), new object[] {minimum, maximum});
		}

		public void SetAutoClose(ProgressAutoCloseTypes autoClose)
		{
			this.autoClose = autoClose;
		}

		public void SetText(string text1, string text2)
		{
            Invoke(new SetTextInvoker(DoSetText), new object[] { text1, text2 });
		}

		public void SetText(string text)
		{
			SetText(null, text);
		}

		public void Increment(int val)
		{
			 Invoke(new IncrementInvoker(DoIncrement), new object[] { val });
		}

		public void StepTo(int val)
		{
			 Invoke(new StepToInvoker(DoStepTo), new object[] { val });
		}

		public void AddMessage(string message)
		{
			 Invoke(new AddMessageInvoker(DoAddMessage), new object[] { ProgressMessageTypes.Info, message});
		}

		public void AddMessage(ProgressMessageTypes type, string message)
		{
			 Invoke(new AddMessageInvoker(DoAddMessage), new object[] { type, message });
		}


		private void morelessButton_Click(object sender, System.EventArgs e)
		{
			Invoke(new MoreLessInvoker(DoSetMoreLess), new object[] { !morelessOpen });
		}

		private void ProgressWindow_Resize(object sender, System.EventArgs e)
		{
			// Resizing clamps height to closedSize and width to minWidth, then stretches the
			// single column to the list's width.
			if (Height < closedSize)
			{
				Height = closedSize;
			}

			if (Width < minWidth)
			{
				Width = minWidth;
			}

			listView.Columns[0].Width = listView.Width;
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// Cancel logs a Critical message, which raises totalErrors, and then calls End; under
			// WaitOnError the window therefore stays open with a Close button. The abort signal
			// itself is only raised once the window closes.
			Invoke(new SetTextInvoker(DoSetText), new object[] { null, MELNEMEX.CodeGenerator.Strings.ProgressBarCancelled.GetString()});
			Invoke(new AddMessageInvoker(DoAddMessage), new object[] { ProgressMessageTypes.Critical, MELNEMEX.CodeGenerator.Strings.ProgressBarCancelled.GetString()});
			End();
		}

		public bool IsAborting
		{
			get
			{
				// A zero timeout tests the event without blocking the worker.
				return abortEvent.WaitOne(0, false);
			}
		}

		public void End()
		{
			if (requiresClose)
			{
				Invoke(new MethodInvoker(this.DoEnd));
			}
		}

		private void DoSetText(string text1, string text2)
		{
			// A null first text keeps the current upper label, which is how SetText(string)
			// changes only the lower one.
			if (text1 != null)
			{
				this.txtMessage1.Text = text1;
			}

			this.txtMessage2.Text = text2;
		}

		private void DoIncrement(int val)
		{
			progressBar.Increment(val);
			UpdateStatusText();
		}

		private void DoStepTo(int val)
		{
            progressBar.Value = (int)val;
			UpdateStatusText();
		}

		private void DoBegin(int minimum, int maximum)
		{
			DoBegin();
			DoSetRange(minimum, maximum);
		}

		private void DoBegin()
		{
			this.cancelButton.Enabled = true;
		}

		private void DoSetRange(int minimum, int maximum)
		{
			this.progressBar.Minimum= (int)minimum;
            this.progressBar.Maximum = (int)maximum;
            // The value is reset to the new minimum, so the status shows 0 percent after every
            // range change.
            this.progressBar.Value = (int)minimum;
			UpdateStatusText();
		}

		private void DoAddMessage(ProgressMessageTypes type, string message)
		{
			ListViewItem item = new ListViewItem();
			item.Text = message;

			switch (type)
			{
				case ProgressMessageTypes.Info:
					// Image indexes 1–3 follow message type; a type outside these three keeps the
					// default image and is not counted as an error.
					item.ImageIndex = 1;
					break;

				case ProgressMessageTypes.Warning:
					item.ImageIndex = 2;
					totalErrors++;
					break;
				
				case ProgressMessageTypes.Critical:
					item.ImageIndex = 3;
					totalErrors++;
					break;
			}

			listView.Items.Add(item);
			// Runs only for the first message, and since the list then holds at least one item the
			// button is always enabled and painted red here.
			if (firstMsg)
			{
				firstMsg = false;
				this.morelessButton.Enabled = (listView.Items.Count != 0);
				this.morelessButton.ForeColor = (listView.Items.Count == 0) ? Color.Black : Color.Red;
			}
		}

		private void DoSetMoreLess(bool moreless)
		{
			morelessOpen = moreless;

			if (moreless)
			{
				Height = openSize;
				this.morelessButton.Text = MELNEMEX.CodeGenerator.Strings.ProgressBarLess.GetString();
				
				FormBorderStyle = FormBorderStyle.Sizable;
				SizeGripStyle = SizeGripStyle.Show;
			}
			else
			{
				Height = closedSize;
				this.morelessButton.Text = MELNEMEX.CodeGenerator.Strings.ProgressBarMore.GetString();

				FormBorderStyle = FormBorderStyle.FixedSingle;
				SizeGripStyle = SizeGripStyle.Hide;
			}

			this.morelessButton.Enabled = (listView.Items.Count != 0);
		}

		private void DoSetCompleted()
		{
			UpdateStatusText();
			this.completed = true;
			this.cancelButton.Text = MELNEMEX.CodeGenerator.Strings.ProgressBarClose.GetString();
		}

		private void DoEnd()
		{
			// Once DoSetCompleted has run, the next End, such as clicking the relabelled Close
			// button, takes the else branch and closes the window.
			if (!completed && requiresClose)
			{
				switch (autoClose)
				{
					case ProgressAutoCloseTypes.AutoClose:
						// Closing disposes a window shown modelessly, so nothing follows.
						Close();
						return;

					case ProgressAutoCloseTypes.WaitOnEnd:
						Invoke(new MethodInvoker(DoSetCompleted));
						break;

					case ProgressAutoCloseTypes.WaitOnError:
						if (totalErrors == 0)
						{
							Close();
						}
						else
						{
							Invoke(new MethodInvoker(DoSetCompleted));
						}
						break;
				}

				// Expands the log whenever a warning or error was recorded and the window stays open.
				if (totalErrors > 0)
				{
					Invoke(new MoreLessInvoker(DoSetMoreLess), new object[] { true });
				}
			}
			else
			{
				Close();
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// ControlBox is turned off again before initEvent is released, so callers waiting in
			// Begin resume only after loading.
			ControlBox = false;
			initEvent.Set();
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			
			base.Dispose(disposing);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Closing clears requiresClose and signals abortEvent, so later End calls are ignored
			// and the worker sees IsAborting as true.
			requiresClose = false;
			AbortWork();
			base.OnClosing(e);
		}

		private void UpdateStatusText()
		{
            // Example: Value 40 in range 0–200 gives 40 * 100 / 200 = 20 for the status format; an
            // empty range counts as one step wide.
            Text = txtMessage1.Text.Trim() + MELNEMEX.CodeGenerator.Strings.ProgressBarComplete.GetString((int)((progressBar.Value - progressBar.Minimum) * 100 / Math.Max(progressBar.Maximum - progressBar.Minimum, 1)));
		}

		private void AbortWork()
		{
			abortEvent.Set();
		}

		/// <summary>
		/// These delegates match the Do* signatures so that Invoke can pass their arguments as an
		/// object array.
		/// </summary>
		public delegate void RangeInvoker(int minimum, int maximum);
		public delegate void SetTextInvoker(string text1, string text2);
		public delegate void IncrementInvoker(int val);
		public delegate void StepToInvoker(int val);
		public delegate void AddMessageInvoker(ProgressMessageTypes type, string message);
		public delegate void MoreLessInvoker(bool state);

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressWindow));
            this.txtMessage1 = new System.Windows.Forms.Label();
			this.cancelButton = new PinkieControls.ButtonXP();
			this.morelessButton = new PinkieControls.ButtonXP();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.txtMessage2 = new System.Windows.Forms.Label();
			this.listView = new System.Windows.Forms.ListView();
			this.ColumnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.progressBar = new SmoothProgressBar();
			this.SuspendLayout();
			// 
			// txtMessage1
			// 
			this.txtMessage1.AccessibleDescription = null;
			this.txtMessage1.AccessibleName = null;
			resources.ApplyResources(this.txtMessage1, "txtMessage1");
			this.txtMessage1.Name = "txtMessage1";
			// 
			// cancelButton
			// 
			this.cancelButton.AccessibleDescription = null;
			this.cancelButton.AccessibleName = null;
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			this.cancelButton.BackgroundImage = null;
			this.cancelButton.DefaultScheme = true;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Font = null;
			this.cancelButton.Hint = "";
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Scheme = PinkieControls.ButtonXP.Schemes.Blue;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// morelessButton
			// 
			this.morelessButton.AccessibleDescription = null;
			this.morelessButton.AccessibleName = null;
			resources.ApplyResources(this.morelessButton, "morelessButton");
			this.morelessButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(212)))), ((int)(((byte)(208)))), ((int)(((byte)(200)))));
			this.morelessButton.BackgroundImage = null;
			this.morelessButton.DefaultScheme = true;
			this.morelessButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.morelessButton.Font = null;
			this.morelessButton.Hint = "";
			this.morelessButton.Name = "morelessButton";
			this.morelessButton.Scheme = PinkieControls.ButtonXP.Schemes.Blue;
			this.morelessButton.Click += new System.EventHandler(this.morelessButton_Click);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			this.imageList.Images.SetKeyName(2, "");
			this.imageList.Images.SetKeyName(3, "");
			// 
			// txtMessage2
			// 
			this.txtMessage2.AccessibleDescription = null;
			this.txtMessage2.AccessibleName = null;
			resources.ApplyResources(this.txtMessage2, "txtMessage2");
			this.txtMessage2.Font = null;
			this.txtMessage2.Name = "txtMessage2";
			// 
			// listView
			// 
			this.listView.AccessibleDescription = null;
			this.listView.AccessibleName = null;
			resources.ApplyResources(this.listView, "listView");
			this.listView.BackgroundImage = null;
			this.listView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColumnHeader1});
			this.listView.Font = null;
			this.listView.FullRowSelect = true;
			this.listView.GridLines = true;
			this.listView.LargeImageList = this.imageList;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.SmallImageList = this.imageList;
			this.listView.StateImageList = this.imageList;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.SmallIcon;
			// 
			// ColumnHeader1
			// 
			resources.ApplyResources(this.ColumnHeader1, "ColumnHeader1");
			// 
			// progressBar
			// 
			this.progressBar.AccessibleDescription = null;
			this.progressBar.AccessibleName = null;
			resources.ApplyResources(this.progressBar, "progressBar");
			this.progressBar.BackgroundImage = null;
			this.progressBar.Font = null;
			this.progressBar.Maximum = 100;
			this.progressBar.Minimum = 0;
			this.progressBar.Name = "progressBar";
			this.progressBar.ProgressBarColor = System.Drawing.Color.Blue;
			this.progressBar.Value = 0;
			// 
			// ProgressWindow
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.ControlBox = false;
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.txtMessage2);
			this.Controls.Add(this.morelessButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.txtMessage1);
			this.Font = null;
			this.Icon = null;
			this.MaximizeBox = false;
			this.Name = "ProgressWindow";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Resize += new System.EventHandler(this.ProgressWindow_Resize);
			this.ResumeLayout(false);
		}
	}
}
