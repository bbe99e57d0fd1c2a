// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the Pocket PC's soft keyboard, which no
// desktop package serves. It only keeps the Enabled flag that the forms set; no keyboard is shown.
namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		private bool _Enabled = false;

		public InputPanel()
		{
		}

		public bool Enabled
		{
			get
			{
				return _Enabled;
			}
			set
			{
				_Enabled = value;
			}
		}
	}
}
