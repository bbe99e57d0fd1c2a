/*
 * Takes a registration code typed into one text box and checks it when the form loses activation.
 * On deactivation the soft input panel is hidden and the code goes into Prefs if
 * Util.VerifyRegistration accepts it. Then the form hides, closes and disposes itself. The input
 * panel shows only while the text box has focus. DrawForm needs Prefs.CurrentTheme to be loaded
 * already.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace ChordGuru
{
	public class RegForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox backGround;
		private System.Windows.Forms.TextBox txtCode;
		private System.Windows.Forms.MainMenu mainMenu1;
		private Microsoft.WindowsCE.Forms.InputPanel pnlInput;
		private System.Windows.Forms.MenuItem menuItem1;

		private MainForm _MainForm = null;

		public RegForm(MainForm mainForm)
		{
			_MainForm = mainForm;

			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.backGround = new System.Windows.Forms.PictureBox();
			this.txtCode = new System.Windows.Forms.TextBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.pnlInput = new Microsoft.WindowsCE.Forms.InputPanel();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			// 
			// backGround
			// 
			this.backGround.Size = new System.Drawing.Size(240, 270);
			// 
			// txtCode
			// 
			this.txtCode.Location = new System.Drawing.Point(8, 40);
			this.txtCode.Size = new System.Drawing.Size(224, 22);
			this.txtCode.Text = "";
			this.txtCode.LostFocus += new System.EventHandler(this.txtCode_LostFocus);
			this.txtCode.GotFocus += new System.EventHandler(this.txtCode_GotFocus);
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
			// RegForm
			// 
			this.Controls.Add(this.txtCode);
			this.Controls.Add(this.backGround);
			this.Menu = this.mainMenu1;
			this.Text = "Register ChordGuru";
			this.Load += new System.EventHandler(this.RegForm_Load);
			this.Deactivate += new System.EventHandler(this.RegForm_Deactivated);
		}
		#endregion

		private void RegForm_Load(object sender, System.EventArgs args)
		{
			DrawForm();
		}

		/// <summary>
		/// The prompt is painted onto the theme background, reusing the PictureBox bitmap once it
		/// exists.
		/// </summary>
		private void DrawForm() 
		{
			Bitmap bmp = null;

			if (backGround.Image == null)
				bmp = new Bitmap(backGround.Width, backGround.Height);
			else
				bmp = (Bitmap)backGround.Image;

			Graphics gfx = System.Drawing.Graphics.FromImage(bmp);

			gfx.DrawImage(Prefs.CurrentTheme.BackgroundImage, 0, 0);

			Util.DrawCenteredLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Enter registration code:",
				8, 20, 224, 20);
			
			gfx.Dispose();
			backGround.Image = bmp;
			backGround.Refresh();
		}

		#region events

		/// <summary>
		/// Deactivation ends this form. A code that fails the check is dropped without notice and
		/// Prefs stays unchanged. An accepted code is only held in memory until SavePrefs writes
		/// it.
		/// </summary>
		private void RegForm_Deactivated(object sender, System.EventArgs args)
		{
			pnlInput.Enabled = false;
			
			if (Util.VerifyRegistration(txtCode.Text)) 
			{
				Prefs.RegCode = txtCode.Text;
				Prefs.IsRegistered = true;
			}

			Hide();
			Close();
			Dispose();
		}

		/// <summary>
		/// The soft keyboard comes up only while the code box has focus. LostFocus and Deactivate
		/// both hide it again.
		/// </summary>
		private void txtCode_GotFocus(object sender, System.EventArgs e)
		{
			pnlInput.Enabled = true;
		}

		private void txtCode_LostFocus(object sender, System.EventArgs e)
		{
			pnlInput.Enabled = false;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			Util.LaunchHelp();
		}
		#endregion
  }
}
