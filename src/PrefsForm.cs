/*
 * Shows the theme, finger-assignment and flip preferences and writes each change straight into the
 * static Prefs properties. DrawForm paints the labels onto a bitmap in the current theme, sets the
 * controls from Prefs, and rebuilds the theme list. The _Updating flag stops the events this
 * rebuild raises from feeding back in. Choosing a theme sets Prefs.CurrentTheme and repaints, so
 * the form switches theme at once. This form never calls SavePrefs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ChordGuru
{
	public class PrefsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lbThemes;
		private System.Windows.Forms.DomainUpDown dudAssignFingers;
		private System.Windows.Forms.DomainUpDown dudFlipHor;
		private System.Windows.Forms.DomainUpDown dudFlipVer;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.PictureBox backGround;

		private MainForm _MainForm;
		
		public PrefsForm(MainForm mainForm)
		{
			InitializeComponent();

			_MainForm = mainForm;
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		/// <summary>
		/// This is true while DrawForm runs. It blocks re-entry and makes the list handler ignore
		/// events from the rebuild.
		/// </summary>
		bool _Updating = false;
		private void DrawForm() 
		{
			if (_Updating) return;

			_Updating = true;
			Bitmap bmp = null;
			
			// The bitmap is reused after the first paint, and the theme background is redrawn over
			// it each time.
			if (backGround.Image == null)
				bmp = new Bitmap(backGround.Width, backGround.Height);
			else
				bmp = (Bitmap)backGround.Image;

			System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(bmp);

			gfx.DrawImage(Prefs.CurrentTheme.BackgroundImage, 0, 0);
			
			// The label y positions 6, 72, 96 and 120 line up with the controls placed at 8, 72,
			// 96 and 120.
			Util.DrawRightLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Theme:",
				8, 6, 92, 20);

			Util.DrawRightLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Assign Fingers:",
				8, 72, 92, 20);

			Util.DrawRightLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Flip Horizontal:",
				8, 96, 92, 20);

			Util.DrawRightLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Flip Vertical:",
				8, 120, 92, 20);

			gfx.Dispose();
			backGround.Image = bmp;
			backGround.Refresh();

			dudAssignFingers.Text = Prefs.AssignFingers ? "Yes" : "No";
			dudFlipHor.Text = Prefs.FlipHorizontal ? "Yes" : "No";
			dudFlipVer.Text = Prefs.FlipVertical ? "Yes" : "No";

			lbThemes.Items.Clear();
			// The list is refilled in Prefs.Themes order, so a list index is also a Prefs.Themes
			// index. It is selected at the current theme.
			for (int i = 0; i < Prefs.Themes.Length; i++)
			{
				lbThemes.Items.Add(Prefs.Themes[i].Name);
				if (Prefs.CurrentTheme == Prefs.Themes[i])
					lbThemes.SelectedIndex = i;
			}

			_Updating = false;
		}

		private void PrefsForm_Load(object sender, System.EventArgs e)
		{
			DrawForm();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.lbThemes = new System.Windows.Forms.ListBox();
			this.backGround = new System.Windows.Forms.PictureBox();
			this.dudAssignFingers = new System.Windows.Forms.DomainUpDown();
			this.dudFlipHor = new System.Windows.Forms.DomainUpDown();
			this.dudFlipVer = new System.Windows.Forms.DomainUpDown();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			// 
			// lbThemes
			// 
			this.lbThemes.Items.Add("BrushedGold");
			this.lbThemes.Items.Add("BrushedSteel");
			this.lbThemes.Items.Add("Ocean");
			this.lbThemes.Items.Add("Ruby");
			this.lbThemes.Items.Add("Sapphire");
			this.lbThemes.Items.Add("Sun");
			this.lbThemes.Location = new System.Drawing.Point(104, 8);
			this.lbThemes.Size = new System.Drawing.Size(128, 58);
			this.lbThemes.SelectedIndexChanged += new System.EventHandler(this.lbThemes_SelectedIndexChanged);
			// 
			// backGround
			// 
			this.backGround.Size = new System.Drawing.Size(240, 270);
			// 
			// dudAssignFingers
			// 
			this.dudAssignFingers.Items.Add("Yes");
			this.dudAssignFingers.Items.Add("No");
			this.dudAssignFingers.Location = new System.Drawing.Point(104, 72);
			this.dudAssignFingers.ReadOnly = true;
			this.dudAssignFingers.Size = new System.Drawing.Size(56, 20);
			this.dudAssignFingers.Text = "No";
			this.dudAssignFingers.SelectedItemChanged += new System.EventHandler(this.dudAssignFingers_SelectedItemChanged);
			// 
			// dudFlipHor
			// 
			this.dudFlipHor.Items.Add("Yes");
			this.dudFlipHor.Items.Add("No");
			this.dudFlipHor.Location = new System.Drawing.Point(104, 96);
			this.dudFlipHor.ReadOnly = true;
			this.dudFlipHor.Size = new System.Drawing.Size(56, 20);
			this.dudFlipHor.Text = "No";
			this.dudFlipHor.SelectedItemChanged += new System.EventHandler(this.dudFlipHor_SelectedItemChanged);
			// 
			// dudFlipVer
			// 
			this.dudFlipVer.Items.Add("Yes");
			this.dudFlipVer.Items.Add("No");
			this.dudFlipVer.Location = new System.Drawing.Point(104, 120);
			this.dudFlipVer.ReadOnly = true;
			this.dudFlipVer.Size = new System.Drawing.Size(56, 20);
			this.dudFlipVer.Text = "No";
			this.dudFlipVer.SelectedItemChanged += new System.EventHandler(this.dudFlipVer_SelectedItemChanged);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Help";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// PrefsForm
			// 
			this.Controls.Add(this.dudFlipVer);
			this.Controls.Add(this.dudFlipHor);
			this.Controls.Add(this.dudAssignFingers);
			this.Controls.Add(this.lbThemes);
			this.Controls.Add(this.backGround);
			this.Menu = this.mainMenu1;
			this.Text = "Preferences";
			this.Load += new System.EventHandler(this.PrefsForm_Load);
		}
		#endregion

		private void lbThemes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Depends on the list order matching Prefs.Themes. DrawForm's rebuild raises this
			// with a SelectedIndex of -1, so events during the rebuild are ignored.
			if (_Updating) return;
			Prefs.CurrentTheme = Prefs.Themes[lbThemes.SelectedIndex];
			DrawForm();
		}

		private void dudAssignFingers_SelectedItemChanged(object sender, System.EventArgs e)
		{
			// The controls are read-only with only "Yes" and "No" items, so this test covers every
			// possible value.
			Prefs.AssignFingers = (dudAssignFingers.Text == "Yes");
		}

		private void dudFlipHor_SelectedItemChanged(object sender, System.EventArgs e)
		{
			Prefs.FlipHorizontal = (dudFlipHor.Text == "Yes");
		}

		private void dudFlipVer_SelectedItemChanged(object sender, System.EventArgs e)
		{
			Prefs.FlipVertical = (dudFlipVer.Text == "Yes");
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			Util.LaunchHelp();
		}
	}
}
