/*
 * Shows the rules from Theory.Rules as Yes/No pickers and writes changes back to them. When the
 * form loads, DrawForm paints the themed labels onto a bitmap in the backGround picture box and
 * sets each picker from its rule's IsEnabled. Each picker's SelectedItemChanged handler finds its
 * rule by class name and sets IsEnabled from the picker text. Rules are matched by type-name
 * strings, so a rule class must keep its name for its picker to find it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ChordGuru {
    /// <summary>
    /// Summary description for RulesForm.
    /// </summary>
    public class RulesForm : System.Windows.Forms.Form {
        private MainForm _MainForm;
        private System.Windows.Forms.DomainUpDown dudContiguous;
        private System.Windows.Forms.DomainUpDown dudHalfStrings;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.DomainUpDown dudFingerable;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.PictureBox backGround;
        /// <summary>
        /// Set while DrawForm runs, so a nested call to DrawForm returns at once instead of
        /// painting again.
        /// </summary>
        private bool _Updating = false;

        public RulesForm(MainForm mainForm) {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            this._MainForm = mainForm;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            base.Dispose( disposing );
        }

		/// <summary>
		/// Paints the labels first and then syncs the pickers, so the text sits beside the controls
		/// placed at x=176 in InitializeComponent.
		/// </summary>
		private void DrawForm() {
			if (_Updating) return;
			_Updating = true;

			// Reuses the picture box's existing bitmap after the first paint, so later calls draw
			// over the same image instead of allocating a new one.
			Bitmap background = null;
			if (backGround.Image == null) {
				background = new Bitmap(this.backGround.Width, this.backGround.Height);
			} else {
				background = (Bitmap)this.backGround.Image;
			}
			Graphics g = Graphics.FromImage(background);

			// The theme background is drawn at the origin first, so the labels painted after it
			// appear on top.
			g.DrawImage(Prefs.CurrentTheme.BackgroundImage, 0, 0);

			Util.DrawLeftLabel(g, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"See Help for rule descriptions.", 8, 8, 224, 20);
			Util.DrawRightLabel(g, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Require Contiguous Notes:", 8, 48, 164, 20);
			Util.DrawRightLabel(g, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Require 1/2 Strings Sounded:", 8, 72, 164, 20);
			Util.DrawRightLabel(g, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Require Fingerable Chords*:", 8, 96, 164, 20);
			Util.DrawLeftLabel(g, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"*Required for finger assignment", 8, 250, 224, 20);

			g.Dispose();
			// The image is assigned only after the Graphics is disposed, and Refresh makes the box
			// repaint at once.
			backGround.Image = background;
			backGround.Refresh();

			// Rules with no picker on this form, such as FullChordRule and WithinSpreadRule, fall
			// through the switch unchanged.
			foreach (IRule rule in Theory.Rules) {
				switch (rule.GetType().Name) {
					case "ContiguousNotesRule":
						this.dudContiguous.Text = rule.IsEnabled ? "Yes" : "No";
						break;
					case "HalfStringsRule":
						this.dudHalfStrings.Text = rule.IsEnabled ? "Yes" : "No";
						break;
					case "FingerAssignmentRule":
						this.dudFingerable.Text = rule.IsEnabled ? "Yes" : "No";
						break;
				}
			}
			_Updating = false;
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.backGround = new System.Windows.Forms.PictureBox();
			this.dudContiguous = new System.Windows.Forms.DomainUpDown();
			this.dudHalfStrings = new System.Windows.Forms.DomainUpDown();
			this.dudFingerable = new System.Windows.Forms.DomainUpDown();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			// 
			// backGround
			// 
			this.backGround.Size = new System.Drawing.Size(240, 270);
			// 
			// dudContiguous
			// 
			this.dudContiguous.Items.Add("Yes");
			this.dudContiguous.Items.Add("No");
			this.dudContiguous.Location = new System.Drawing.Point(176, 48);
			this.dudContiguous.ReadOnly = true;
			this.dudContiguous.Size = new System.Drawing.Size(56, 20);
			this.dudContiguous.Text = "Yes";
			this.dudContiguous.SelectedItemChanged += new System.EventHandler(this.dudContiguous_SelectedItemChanged);
			// 
			// dudHalfStrings
			// 
			this.dudHalfStrings.Items.Add("Yes");
			this.dudHalfStrings.Items.Add("No");
			this.dudHalfStrings.Location = new System.Drawing.Point(176, 72);
			this.dudHalfStrings.ReadOnly = true;
			this.dudHalfStrings.Size = new System.Drawing.Size(56, 20);
			this.dudHalfStrings.Text = "Yes";
			this.dudHalfStrings.SelectedItemChanged += new System.EventHandler(this.dudHalfStrings_SelectedItemChanged);
			// 
			// dudFingerable
			// 
			this.dudFingerable.Items.Add("Yes");
			this.dudFingerable.Items.Add("No");
			this.dudFingerable.Location = new System.Drawing.Point(176, 96);
			this.dudFingerable.ReadOnly = true;
			this.dudFingerable.Size = new System.Drawing.Size(56, 20);
			this.dudFingerable.Text = "Yes";
			this.dudFingerable.SelectedItemChanged += new System.EventHandler(this.dudFingerable_SelectedItemChanged);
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
			// RulesForm
			// 
			this.Controls.Add(this.dudFingerable);
			this.Controls.Add(this.dudHalfStrings);
			this.Controls.Add(this.dudContiguous);
			this.Controls.Add(this.backGround);
			this.Menu = this.mainMenu1;
			this.Text = "Rules";
			this.Load += new System.EventHandler(this.RulesForm_Load);

		}
		#endregion

		private void RulesForm_Load(object sender, System.EventArgs e) {
			this.DrawForm();
		}

		private void dudContiguous_SelectedItemChanged(object sender, System.EventArgs e) {
			foreach (IRule rule in Theory.Rules) {
				if (rule.GetType().Name == "ContiguousNotesRule") {
					rule.IsEnabled = this.dudContiguous.Text == "Yes";
					break;
				}
			}
		}

		private void dudHalfStrings_SelectedItemChanged(object sender, System.EventArgs e) {
			foreach (IRule rule in Theory.Rules) {
				if (rule.GetType().Name == "HalfStringsRule") {
					rule.IsEnabled = this.dudHalfStrings.Text == "Yes";
					break;
				}
			}
		}

		/// <summary>
		/// Turning this rule off also clears Prefs.AssignFingers, since finger assignment needs
		/// fingerable chords; turning it back on leaves that preference as it is.
		/// </summary>
		private void dudFingerable_SelectedItemChanged(object sender, System.EventArgs e) {
			foreach (IRule rule in Theory.Rules) {
				if (rule.GetType().Name == "FingerAssignmentRule") {
					rule.IsEnabled = this.dudFingerable.Text == "Yes";
					if (!rule.IsEnabled) {
						Prefs.AssignFingers = false;
					}
					break;
				}
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e) {
			Util.LaunchHelp();
		}
	}
}
