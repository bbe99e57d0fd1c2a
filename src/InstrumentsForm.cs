/*
 * Lets the user add, delete, rename and edit the instruments stored in Prefs.Instruments. The
 * instrument being edited is held in _Selected, which starts as the main form's current
 * instrument. DrawForm paints the labels onto a background bitmap, refills the list and loads the
 * selected instrument into the edit controls. UpdateSelected copies the edit controls back into
 * _Selected, so it runs before any change of selection. When the form loses activation it saves,
 * passes its selection to the main form, and closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace ChordGuru {
    public class InstrumentsForm : System.Windows.Forms.Form {
        private System.Windows.Forms.ListBox lstInstruments;
        private System.Windows.Forms.Button cmdNew;
        private System.Windows.Forms.Button cmdDelete;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.NumericUpDown nudFrets;
        private System.Windows.Forms.NumericUpDown nudSpread;
        private System.Windows.Forms.TextBox txtTuning;
        private Microsoft.WindowsCE.Forms.InputPanel pnlInput;
        private System.Windows.Forms.MainMenu mnuMain;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.PictureBox backGround;
        /// <summary>
        /// True while DrawForm fills the controls, so the list events this raises neither save
        /// half-loaded fields nor start another redraw.
        /// </summary>
        bool _Updating = false;
        MainForm _MainForm = null;
        /// <summary>
        /// Edits are written into this object itself, so changes show in Prefs.Instruments at once.
        /// </summary>
        Instrument _Selected = null;

        public InstrumentsForm(MainForm mainForm) {
            _MainForm = mainForm;
            _Selected = mainForm.CurrentInstrument;
            InitializeComponent();
            this.BackColor = _MainForm.BackColor;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            base.Dispose( disposing );
        }

	#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			this.lstInstruments = new System.Windows.Forms.ListBox();
			this.cmdNew = new System.Windows.Forms.Button();
			this.cmdDelete = new System.Windows.Forms.Button();
			this.txtName = new System.Windows.Forms.TextBox();
			this.nudFrets = new System.Windows.Forms.NumericUpDown();
			this.nudSpread = new System.Windows.Forms.NumericUpDown();
			this.txtTuning = new System.Windows.Forms.TextBox();
			this.pnlInput = new Microsoft.WindowsCE.Forms.InputPanel();
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.backGround = new System.Windows.Forms.PictureBox();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			// 
			// lstInstruments
			// 
			this.lstInstruments.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.lstInstruments.Location = new System.Drawing.Point(8, 20);
			this.lstInstruments.Size = new System.Drawing.Size(160, 67);
			this.lstInstruments.SelectedIndexChanged += new System.EventHandler(this.lstInstruments_SelectedIndexChanged);
			// 
			// cmdNew
			// 
			this.cmdNew.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.cmdNew.Location = new System.Drawing.Point(176, 20);
			this.cmdNew.Size = new System.Drawing.Size(56, 20);
			this.cmdNew.Text = "Add";
			this.cmdNew.Click += new System.EventHandler(this.cmdNew_Click);
			// 
			// cmdDelete
			// 
			this.cmdDelete.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.cmdDelete.Location = new System.Drawing.Point(176, 48);
			this.cmdDelete.Size = new System.Drawing.Size(56, 20);
			this.cmdDelete.Text = "Delete";
			this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
			// 
			// txtName
			// 
			this.txtName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.txtName.Location = new System.Drawing.Point(80, 92);
			this.txtName.Size = new System.Drawing.Size(152, 21);
			this.txtName.Text = "";
			this.txtName.LostFocus += new System.EventHandler(this.txtName_LostFocus);
			this.txtName.GotFocus += new System.EventHandler(this.txtName_GotFocus);
			// 
			// nudFrets
			// 
			this.nudFrets.Location = new System.Drawing.Point(80, 140);
			this.nudFrets.Maximum = new System.Decimal(new int[] {
            30,
            0,
            0,
            0});
			this.nudFrets.Minimum = new System.Decimal(new int[] {
            5,
            0,
            0,
            0});
			this.nudFrets.Size = new System.Drawing.Size(56, 20);
			this.nudFrets.Value = new System.Decimal(new int[] {
            5,
            0,
            0,
            0});
			// 
			// nudSpread
			// 
			this.nudSpread.Location = new System.Drawing.Point(80, 164);
			this.nudSpread.Maximum = new System.Decimal(new int[] {
            8,
            0,
            0,
            0});
			this.nudSpread.Minimum = new System.Decimal(new int[] {
            1,
            0,
            0,
            0});
			this.nudSpread.Size = new System.Drawing.Size(56, 20);
			this.nudSpread.Value = new System.Decimal(new int[] {
            5,
            0,
            0,
            0});
			// 
			// txtTuning
			// 
			this.txtTuning.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.txtTuning.Location = new System.Drawing.Point(80, 116);
			this.txtTuning.Size = new System.Drawing.Size(152, 21);
			this.txtTuning.Text = "";
			this.txtTuning.GotFocus += new System.EventHandler(this.txtTuning_GotFocus);
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.Add(this.menuItem1);
			// 
			// backGround
			// 
			this.backGround.Size = new System.Drawing.Size(240, 270);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Help";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// InstrumentsForm
			// 
			this.Controls.Add(this.txtTuning);
			this.Controls.Add(this.nudSpread);
			this.Controls.Add(this.nudFrets);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.cmdDelete);
			this.Controls.Add(this.cmdNew);
			this.Controls.Add(this.lstInstruments);
			this.Controls.Add(this.backGround);
			this.Menu = this.mnuMain;
			this.Text = "Instruments";
			this.Load += new System.EventHandler(this.InstrumentsForm_Load);
			this.Deactivate += new System.EventHandler(this.InstrumentsForm_Deactivated);

		}
		#endregion

		private void InstrumentsForm_Load(object sender, EventArgs args) {
			DrawForm();
		}

        /// <summary>
        /// Deactivation is the form's way out: it saves pending edits, turns off the input panel,
        /// and sets the main form's instrument only when the selection changed.
        /// </summary>
        private void InstrumentsForm_Deactivated(object sender, System.EventArgs args) {
			UpdateSelected();
			pnlInput.Enabled = false;
			Hide();
			if (_Selected != _MainForm.CurrentInstrument) {
				_MainForm.CurrentInstrument = _Selected;
			}
			Close();
			Dispose();
		}

		private void lstInstruments_SelectedIndexChanged(object sender, System.EventArgs e) {
			// Skipped while DrawForm rebuilds the list and sets its index.
			if (_Updating) {
				return;
			}
			// Saves the edits into the previously selected instrument before switching to the new
			// one.
			UpdateSelected();
			Instrument[] instruments = Prefs.Instruments;
			// The list holds the instruments in Prefs order, so they are matched by place and
			// duplicate names are told apart.
			if (lstInstruments.SelectedIndex >= 0) {
				_Selected = instruments[lstInstruments.SelectedIndex];
				DrawForm();
			}
		}

		private void txtName_GotFocus(object sender, System.EventArgs e) {
			pnlInput.Enabled = true;
		}

		private void txtName_LostFocus(object sender, System.EventArgs e) {
			// The list shows names, so the fields are saved and the form redrawn as soon as the
			// box loses focus.
			UpdateSelected();
			DrawForm();
		}

		private void txtTuning_GotFocus(object sender, System.EventArgs e) {
			pnlInput.Enabled = true;
		}

		private void cmdNew_Click(object sender, System.EventArgs e) {
			UpdateSelected();
			Instrument newInstrument = new Instrument();
			newInstrument.FretCount = 20;
			newInstrument.MaxSpread = 4;
			newInstrument.Name = "(New Instrument)";
			newInstrument.Tuning = new Tuning(
				new Note[] { Note.E, Note.A, Note.D, Note.G, Note.B, Note.E});
			// Copies the array into one a slot longer and appends, so three instruments become
			// four, with the new one at index 3.
			Instrument[] all = new Instrument[Prefs.Instruments.Length + 1];
			for (int i=0; i<Prefs.Instruments.Length; i++) {
				all[i] = Prefs.Instruments[i];
			}
			all[all.Length-1] = newInstrument;
			Prefs.Instruments = all;
			_Selected = newInstrument;
			DrawForm();
			// Selects the placeholder name so typing replaces it.
			txtName.Focus();
			txtName.SelectAll();
		}

		private void cmdDelete_Click(object sender, System.EventArgs e) {
			// Copies every instrument except _Selected into an array one shorter, and nextSelected
			// records the index that was skipped. Deleting index 2 of 3 gives nextSelected 2,
			// which equals the new length 2 and so drops to 1, the new last item. Deleting index 0
			// selects the item that was at index 1.
			Instrument[] fewer = new Instrument[Prefs.Instruments.Length-1];
			int j=0;
			int nextSelected=0;
			for (int i=0; i<Prefs.Instruments.Length; i++) {
				if (Prefs.Instruments[i] != _Selected && j < fewer.Length) {
					fewer[j++] = Prefs.Instruments[i];
				}
				else {
					nextSelected = i;
				}
			}
			Prefs.Instruments = fewer;
			if (nextSelected >= fewer.Length) {
				nextSelected--;
			}
			_Selected = fewer[nextSelected];

			DrawForm();
		}


		private void DrawForm() {
			if (_Updating) {
				return;
			}
			_Updating = true;
			Bitmap bmp = null;
			// The first draw creates a bitmap the size of the picture box; later draws paint over
			// that same bitmap.
			if (backGround.Image == null) {
				bmp = new Bitmap(backGround.Width, backGround.Height);
			}
			else {
				bmp = (Bitmap)backGround.Image;
			}
			Graphics g = Graphics.FromImage(bmp);
			// The theme background goes down first so the labels drawn next sit on top, lined up
			// with the controls beside them.
			g.DrawImage(Prefs.CurrentTheme.BackgroundImage, 0, 0);

			Util.DrawLeftLabel(g,
				Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Current Instrument:",
				8, 0, 144, 20
				);
			Util.DrawRightLabel(g,
				Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Name:",
				8, 91, 68, 20
				);
			Util.DrawRightLabel(g,
				Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Tuning:",
				8, 115, 68, 20
				);
			Util.DrawRightLabel(g,
				Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"# Frets:",
				8, 139, 68, 20
				);
			Util.DrawRightLabel(g,
				Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Max Spread:",
				8, 163, 68, 20
				);
			Util.DrawLeftLabel(g,
				Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"frets",
				140, 163, 56, 20
				);

			g.Dispose();
			backGround.Image = bmp;
			backGround.Refresh();


			// Clearing and refilling the list raises SelectedIndexChanged, which _Updating
			// silences.
			lstInstruments.Items.Clear();
			for (int i=0; i<Prefs.Instruments.Length; i++) {
				lstInstruments.Items.Add(Prefs.Instruments[i].Name);
				if (_Selected == Prefs.Instruments[i]) {
					lstInstruments.SelectedIndex = i;
				}
			}
			if (_Selected == null) {
				cmdDelete.Enabled = false;
				txtName.Text = "";
				txtTuning.Text = "";
				nudFrets.Value = 20;
				nudSpread.Value = 4;
			}
			else {
				// Delete is turned off when one instrument remains, so the list never empties.
				cmdDelete.Enabled = Prefs.Instruments.Length > 1;
				txtName.Text = _Selected.Name;
				txtTuning.Text = _Selected.Tuning.ToString();
				nudFrets.Value = _Selected.FretCount;
				nudSpread.Value = _Selected.MaxSpread;
			}
			_Updating = false;

		}

		private void UpdateSelected() {
			_Selected.Name = txtName.Text;
			// Tuning text that Tuning cannot parse is dropped, and the previous tuning is kept.
			try {
				_Selected.Tuning = new Tuning(txtTuning.Text);
			}
			catch (Exception) {
			}
			// The spin box ranges, 5 to 30 and 1 to 8, fit in a byte.
			_Selected.FretCount = (byte)nudFrets.Value;
			_Selected.MaxSpread = (byte)nudSpread.Value;
		}

		private void menuItem1_Click(object sender, EventArgs e) {
			Util.LaunchHelp();
		}

	}
}
