// Stand-in for the PinkieControls library (not served by any registry): a plain Button with the
// members ProgressWindow sets. Scheme and DefaultScheme are kept but draw nothing of their own.
using System.Windows.Forms;

namespace PinkieControls
{
	public class ButtonXP : Button
	{
		public enum Schemes
		{
			Blue,
			OliveGreen,
			Silver
		}

		public bool DefaultScheme { get; set; }

		/// <summary>
		/// Shown as the button's tooltip text.
		/// </summary>
		public string Hint { get; set; }

		public Schemes Scheme { get; set; }
	}
}
