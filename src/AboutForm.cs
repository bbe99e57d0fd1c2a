/*
 * Shows an about screen whose text is painted into a bitmap held by one full-size PictureBox, not
 * laid out as label controls. Loading the form calls DrawForm, which draws the current theme's
 * background and then each line at fixed coordinates, picking the status lines from
 * Prefs.IsRegistered. Losing activation closes and disposes the form, so each showing needs a new
 * instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;

namespace ChordGuru
{
	public class AboutForm: System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox backGround;
		private System.Windows.Forms.MainMenu mainMenu1;

		private MainForm _MainForm = null;

		public AboutForm(MainForm mainForm)
		{
			_MainForm = mainForm;
			InitializeComponent();
		}

		// Clean up any resources being used
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.backGround = new System.Windows.Forms.PictureBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();

			//
			// backGround
			//
			this.backGround.Size = new System.Drawing.Size(240, 270);

			//
			// AboutForm
			//
			this.Controls.Add(this.backGround);
			this.Menu = this.mainMenu1;
			this.Text = "About ChordGuru";
			this.Load += new System.EventHandler(this.AboutForm_Load);					
			this.Deactivate += new System.EventHandler(this.AboutForm_Deactivated);					
		}

		private void AboutForm_Load(object sender, System.EventArgs args)
		{
			DrawForm();
		}

		/// <summary>
		/// Reuses the PictureBox's bitmap when one is already set, so a repeat draw paints over it;
		/// the first call sizes a new bitmap to the 240x270 box.
		/// </summary>
		private void DrawForm()
		{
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

			Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.LargeFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
			  "ChordGuru " + Prefs.Version, 8, 8, 224, 24);

			Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
			  "A chord finder for most stringed", 8, 32, 224, 20);
			Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
			  "instruments.", 8, 48, 224, 20);

			// The registered branch writes three lines at y 104, 128 and 152 and the unregistered
			// branch two at 104 and 120, both above the footer starting at y 200.
			if(Prefs.IsRegistered)
			{
			  Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.BoldFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Status: Registered", 8, 104, 224, 20);
			  Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush, 
				"Thanks for your support!", 8, 128, 224, 20);
			  Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush, 
				"Key: " + Prefs.RegCode, 8, 152, 224, 20);
			}
			else
			{
			  Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.BoldFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Status: Unregistered", 8, 104, 224, 20);
			  Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush, 
				"You may register at the web site below.", 8, 120, 224, 20);
			}

			Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush, 
				"© Copyright 2005 Jane Doe", 8, 200, 224, 20);
			Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush, 
				"info@chordfinder.example", 8, 216, 224, 20);
			Util.DrawLeftLabel(gfx, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush, 
				"http://www.chordfinder.example/ChordGuru", 8, 232, 224, 20);

			// The Graphics is released before the bitmap goes to the PictureBox, and Refresh
			// repaints it with the new image at once.
			gfx.Dispose();
			backGround.Image = buffer;
			backGround.Refresh();
		}

		/// <summary>
		/// Deactivation acts as dismissal: the form is hidden, closed and disposed, so nothing may
		/// use this instance afterwards.
		/// </summary>
		private void AboutForm_Deactivated(object sender, System.EventArgs args)
		{
			Hide();
			Close();
			Dispose();
		}
	}
}
