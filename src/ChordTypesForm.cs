/*
 * Lets the user add, rename, re-interval and delete the chord types in Prefs.ChordTypes. _Selected
 * is the type being edited; UpdateSelected writes the text boxes back into it before anything
 * changes the selection or the list, and DrawForm then rebuilds the painted labels, the list and
 * the text boxes from Prefs. _Updating stops DrawForm's own selection changes from re-entering the
 * list handler.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;


namespace ChordGuru
{
	public class ChordTypesForm: System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Button cmdDelete;
		private System.Windows.Forms.Button cmdNew;
		private System.Windows.Forms.ListBox lstChordTypes;
		private System.Windows.Forms.TextBox txtIntervals;
		private System.Windows.Forms.PictureBox backGround;
		private System.Windows.Forms.MenuItem menuItem1;
		private Microsoft.WindowsCE.Forms.InputPanel pnlInput;

		private bool _Updating = false;
		private MainForm _MainForm = null;
		private ChordType _Selected = null;

		public ChordTypesForm(MainForm mainForm)
		{
			InitializeComponent();
			_MainForm = mainForm;
			BackColor = mainForm.BackColor;
		}

		// Clean up any resources being used
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		private void txtName_GotFocus(object sender, System.EventArgs e)
		{
			pnlInput.Enabled = true;
		}

		/// <summary>
		/// Committing and redrawing on focus loss makes a rename appear in the list straight away.
		/// </summary>
		private void txtName_LostFocus(object sender, System.EventArgs e)
		{
			UpdateSelected();
			DrawForm();
		}

		private void txtIntervals_GotFocus(object sender, System.EventArgs e)
		{
			pnlInput.Enabled = true;
		}

		private void ChordTypesForm_Load(object sender, System.EventArgs args)
		{
			DrawForm();		
		}

		/// <summary>
		/// The last edit is saved before the selection is handed to MainForm, and the assignment is
		/// skipped when the type is unchanged.
		/// </summary>
		private void ChordTypesForm_Deactivated(object sender, System.EventArgs args)
		{
			UpdateSelected();
			pnlInput.Enabled = false;
			Hide();
			if (_Selected != _MainForm.CurrentChordType)
				_MainForm.CurrentChordType = _Selected;
			Close();
			Dispose();
		}

		/// <summary>
		/// If nothing is selected the first type is chosen, and Delete is enabled only while more
		/// than one type exists, so the list never becomes empty.
		/// </summary>
		private void DrawForm()
		{
			if(_Updating)
				return;

			_Updating = true;

			Bitmap buffer = null;

			if(backGround.Image == null)
			{
				buffer = new Bitmap(backGround.Width, backGround.Height);
			}
			else
			{
				buffer = (Bitmap)backGround.Image;
			}

			Graphics gfx = Graphics.FromImage(buffer);

			gfx.DrawImage(Prefs.CurrentTheme.BackgroundImage, 0, 0);
			
			Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Chord Types:", 8, 0, 144, 20);

			Util.DrawRightLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Name:", 8, 91, 68, 20);

			Util.DrawRightLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Intervals:", 8, 115, 68, 20);

			gfx.Dispose();
			backGround.Image = buffer;
			backGround.Refresh();

			lstChordTypes.Items.Clear();

			for (int i = 0; i < Prefs.ChordTypes.Length; ++i)
			{
				lstChordTypes.Items.Add(Prefs.ChordTypes[i].Name);
				if (_Selected == Prefs.ChordTypes[i])
					lstChordTypes.SelectedIndex = i;
			}

			if (_Selected == null && (lstChordTypes.Items.Count > 0))
			{
				if (lstChordTypes.SelectedIndex < 0)
					lstChordTypes.SelectedIndex = 0;
				_Selected = Prefs.ChordTypes[lstChordTypes.SelectedIndex];
			}

			if (_Selected == null)
			{
				cmdDelete.Enabled = false;
				txtName.Text = "";
				txtIntervals.Text = "";
			}
			else
			{
				cmdDelete.Enabled = (Prefs.ChordTypes.Length > 1);
				txtName.Text = _Selected.Name;
				txtIntervals.Text = GetIntervalsList();
			}

			_Updating = false;
		}

		/// <summary>
		/// Produces the space-separated text that UpdateSelected parses back, with optional
		/// intervals in parentheses, e.g. Intervals {0, 4, 7} with OptFlags {false, false, true}
		/// give "0 4 (7)".
		/// </summary>
		private string GetIntervalsList()
		{
			if (_Selected == null)
				return "";

			StringBuilder sb = new StringBuilder();
			
			for (byte i = 0; i < _Selected.Intervals.Length; ++i)
			{
				if (sb.Length > 0)
					sb.Append(" ");
				if (_Selected.OptFlags[i])
				{
					sb.Append("(");
					sb.Append(_Selected.Intervals[i].ToString());
					sb.Append(")");
				}
				else
				{
					sb.Append(_Selected.Intervals[i].ToString());
				}
			}
			return sb.ToString();
		}

		private void InitializeComponent()
		{
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.pnlInput = new Microsoft.WindowsCE.Forms.InputPanel();
			this.txtName = new System.Windows.Forms.TextBox();
			this.cmdDelete = new System.Windows.Forms.Button();
			this.cmdNew = new System.Windows.Forms.Button();
			this.lstChordTypes = new System.Windows.Forms.ListBox();
			this.txtIntervals = new System.Windows.Forms.TextBox();
			this.backGround = new System.Windows.Forms.PictureBox();
			
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.Add(this.menuItem1);
			
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Help";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);

			// 
			// txtName
			// 
			this.txtName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.txtName.Location = new System.Drawing.Point(80, 92);
			this.txtName.Size = new System.Drawing.Size(152, 21);
			this.txtName.Text = "";

			// 
			// cmdDelete
			// 
			this.cmdDelete.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.cmdDelete.Location = new System.Drawing.Point(176, 44);
			this.cmdDelete.Size = new System.Drawing.Size(56, 20);
			this.cmdDelete.Text = "Delete";
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);

			// 
			// cmdNew
			// 
			this.cmdNew.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.cmdNew.Location = new System.Drawing.Point(176, 20);
			this.cmdNew.Size = new System.Drawing.Size(56, 20);
			this.cmdNew.Text = "Add";
			this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);

			// 
			// lstChordTypes
			// 
			this.lstChordTypes.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.lstChordTypes.Location = new System.Drawing.Point(8, 20);
			this.lstChordTypes.Size = new System.Drawing.Size(160, 67);
			this.lstChordTypes.SelectedIndexChanged += new System.EventHandler(this.lstChordTypes_SelectedIndexChanged);

			// 
			// txtIntervals
			// 
			this.txtIntervals.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.txtIntervals.Location = new System.Drawing.Point(80, 116);
			this.txtIntervals.Size = new System.Drawing.Size(152, 21);
			this.txtIntervals.Text = "";

			// 
			// backGround
			// 
			this.backGround.Size = new System.Drawing.Size(240, 270);

			// 
			// ChordTypesForm
			// 
			this.Controls.Add(this.txtIntervals);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.cmdDelete);
			this.Controls.Add(this.cmdNew);
			this.Controls.Add(this.lstChordTypes);
			this.Controls.Add(this.backGround);
			this.Menu = this.mnuMain;
			this.Text = "Chord Types";
			this.Load += new System.EventHandler(this.ChordTypesForm_Load);
			this.Deactivate += new System.EventHandler(this.ChordTypesForm_Deactivated);
			this.txtName.GotFocus += this.txtName_GotFocus;
			this.txtName.LostFocus += this.txtName_LostFocus;
			this.txtIntervals.GotFocus += this.txtIntervals_GotFocus;
		}

		/// <summary>
		/// Edits are saved to the old selection before _Selected changes; swapping the order would
		/// write the text boxes into the newly chosen type.
		/// </summary>
		private void lstChordTypes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_Updating)
				return;

			UpdateSelected();
			
			int index = lstChordTypes.SelectedIndex;
			if (index < 0)
				_Selected = null;
			else
				_Selected = Prefs.ChordTypes[index];

			DrawForm();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			Util.LaunchHelp();
		}

		/// <summary>
		/// The current edit is committed first, then the array is copied one longer with a default
		/// type at the end, which is selected with its name highlighted for typing over.
		/// </summary>
		private void cmdNew_Click(object sender, System.EventArgs e)
		{
			UpdateSelected();
			ChordType newType = new ChordType();
			newType.Name = "(New Chord Type)";
			newType.Intervals = new byte[]{0, 4, 7};
			newType.OptFlags = new bool[]{false, false, false};
			
			ChordType[] types = new ChordType[Prefs.ChordTypes.Length + 1];
			
			for (int i = 0; i < Prefs.ChordTypes.Length; ++i)
				types[i] = Prefs.ChordTypes[i];
			
			types[types.Length - 1] = newType;
			
			Prefs.ChordTypes = types;

			_Selected = newType;

			DrawForm();

			txtName.Focus();
			txtName.SelectAll();
		}

		/// <summary>
		/// Copies every other type into an array one shorter and remembers the deleted position, so
		/// the type that moves into it is selected next; removing the last entry steps back one,
		/// e.g. with 4 types deleting index 3 selects index 2. Pending text edits are not saved.
		/// </summary>
		private void cmdDelete_Click(object sender, System.EventArgs e)
		{
			ChordType[] types = new ChordType[Prefs.ChordTypes.Length - 1];
			int index = 0;
			int lastIndex = 0;
			
			for (int i = 0; i < Prefs.ChordTypes.Length; ++i)
			{
				if (Prefs.ChordTypes[i] != _Selected)
				{
					if (index < types.Length)
						types[index++] = Prefs.ChordTypes[i];
				}
				else
				{
					lastIndex = i;
				}
			}
			
			Prefs.ChordTypes = types;

			if (lastIndex >= types.Length)
				--lastIndex;

			_Selected = types[lastIndex];
			
			DrawForm();
		}

		/// <summary>
		/// The name is stored at once, but intervals and flags are replaced only if every token
		/// parses as a byte; a value over 255 or the empty token from two adjacent spaces is
		/// swallowed and the old intervals stay. "0 (3) 7" gives Intervals {0, 3, 7} and OptFlags
		/// {false, true, false}.
		/// </summary>
		private void UpdateSelected()
		{
			_Selected.Name = txtName.Text;

			string[] tokens = txtIntervals.Text.Split(' ');
			byte[] intervals = new byte[tokens.Length];
			bool[] flags = new bool[tokens.Length];
			
			try
			{
				for (int i = 0; i < tokens.Length; ++i)
				{
					if (tokens[i].StartsWith("(") && tokens[i].EndsWith(")"))
					{
						flags[i] = true;
						intervals[i] = byte.Parse(tokens[i].Substring(1, tokens[i].Length - 2));
					}
					else
					{
						flags[i] = false;
						intervals[i] = byte.Parse(tokens[i]);
					}
				}
				
				_Selected.Intervals = intervals;
				_Selected.OptFlags = flags;
			}
			catch (Exception)
			{
			}
		}
	}
}
