/*
 * Runs the main window: the user picks a key and a chord type, the Search menu looks up matching
 * fingerings on the current instrument, and the window shows one result at a time as a fretboard
 * diagram. The key and chord type lists only record a selection. FindChords fills _Chords through
 * Theory.FindChords, and the scroll bar then moves _Index through the results. Most changes end in
 * DrawForm, which repaints the whole picture box onto a reused bitmap, using Prefs and the current
 * theme. _Ready holds searching off until the constructor finishes, and again while a search is
 * running.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace ChordGuru {
	public class MainForm : Form {
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.ListBox keyList;
		private System.Windows.Forms.ListBox chordTypesList;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;

		Instrument _CurrentInstrument;
		/// <summary>
		/// Null means no chord type is chosen, and FindChords then does nothing.
		/// </summary>
		ChordType _CurrentChordType;
		/// <summary>
		/// Note.X means no key is chosen; FindChords does nothing until a real key is set.
		/// </summary>
		Note _CurrentKey = Note.X;
		/// <summary>
		/// Search results, or null after ClearChords; _Index picks the one drawn.
		/// </summary>
		Chord[] _Chords;
		/// <summary>
		/// Position in _Chords being drawn. For unregistered users indexScroll_ValueChanged keeps
		/// it at 9 or below, so it can differ from the scroll bar value.
		/// </summary>
		int _Index;
		private System.Windows.Forms.HScrollBar indexScroll;
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.PictureBox backGround;

		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem10;

		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItem12;

		/// <summary>
		/// False until the constructor ends and while FindChords runs; FindChords returns at once
		/// at those times.
		/// </summary>
		bool _Ready = false;

		public MainForm() {
			InitializeComponent();
			Prefs.LoadPrefs();
			// The list order follows Prefs.ChordTypes, so chordTypesList_SelectedIndexChanged can
			// map a list index back to a chord type.
			for (int i=0;i<Prefs.ChordTypes.Length;i++) {
				chordTypesList.Items.Add(Prefs.ChordTypes[i].Name);
			}
			// The property setter is used here, so the chords are cleared and the form is drawn
			// once the lists are filled and the fallback instrument is chosen.
			_CurrentInstrument = Prefs.LastCurrentInstrument;
			// With no saved instrument the first configured one is used, so Prefs.Instruments
			// needs at least one entry here.
			if (_CurrentInstrument == null) {
				_CurrentInstrument = Prefs.Instruments[0];
			}
			CurrentInstrument = _CurrentInstrument;
			_Ready = true;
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
			this.mnuMain = new System.Windows.Forms.MainMenu();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.keyList = new System.Windows.Forms.ListBox();
			this.chordTypesList = new System.Windows.Forms.ListBox();
			this.indexScroll = new System.Windows.Forms.HScrollBar();
			this.backGround = new System.Windows.Forms.PictureBox();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.Add(this.menuItem5);
			this.mnuMain.MenuItems.Add(this.menuItem1);
			this.mnuMain.MenuItems.Add(this.menuItem8);
			this.mnuMain.MenuItems.Add(this.menuItem9);
			// 
			// menuItem5
			// 
			this.menuItem5.MenuItems.Add(this.menuItem6);
			this.menuItem5.Text = "File";
			// 
			// menuItem6
			// 
			this.menuItem6.Text = "Exit";
			this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.MenuItems.Add(this.menuItem2);
			this.menuItem1.MenuItems.Add(this.menuItem3);
			this.menuItem1.MenuItems.Add(this.menuItem11);
			this.menuItem1.MenuItems.Add(this.menuItem7);
			this.menuItem1.MenuItems.Add(this.menuItem12);
			this.menuItem1.Text = "Options";
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Instruments...";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Text = "Chord Types...";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Text = "Rules...";
			this.menuItem11.Click += new System.EventHandler(this.menuItem11_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Text = "Preferences...";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Text = "Search";
			this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.MenuItems.Add(this.menuItem10);
			this.menuItem9.MenuItems.Add(this.menuItem4);
			this.menuItem9.Text = "Help";
			// 
			// menuItem10
			// 
			this.menuItem10.Text = "Contents";
			this.menuItem10.Click += new System.EventHandler(this.menuItem10_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Text = "About";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// keyList
			// 
			this.keyList.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.keyList.Items.Add("C");
			this.keyList.Items.Add("C#/Db");
			this.keyList.Items.Add("D");
			this.keyList.Items.Add("D#/Eb");
			this.keyList.Items.Add("E");
			this.keyList.Items.Add("F");
			this.keyList.Items.Add("F#");
			this.keyList.Items.Add("G");
			this.keyList.Items.Add("G#/Ab");
			this.keyList.Items.Add("A");
			this.keyList.Items.Add("A#/Bb");
			this.keyList.Items.Add("B");
			this.keyList.Location = new System.Drawing.Point(8, 184);
			this.keyList.Size = new System.Drawing.Size(64, 80);
			this.keyList.SelectedIndexChanged += new System.EventHandler(this.keyList_SelectedIndexChanged);
			// 
			// chordTypesList
			// 
			this.chordTypesList.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.chordTypesList.Location = new System.Drawing.Point(80, 184);
			this.chordTypesList.Size = new System.Drawing.Size(152, 80);
			this.chordTypesList.SelectedIndexChanged += new System.EventHandler(this.chordTypesList_SelectedIndexChanged);
			// 
			// indexScroll
			// 
			this.indexScroll.Enabled = false;
			this.indexScroll.Location = new System.Drawing.Point(80, 152);
			this.indexScroll.Maximum = 91;
			this.indexScroll.Size = new System.Drawing.Size(152, 13);
			this.indexScroll.ValueChanged += new System.EventHandler(this.indexScroll_ValueChanged);
			// 
			// backGround
			// 
			this.backGround.Size = new System.Drawing.Size(240, 270);
			// 
			// menuItem12
			// 
			this.menuItem12.Text = "Register...";
			this.menuItem12.Click += new System.EventHandler(this.menuItem12_Click);
			// 
			// MainForm
			// 
			this.Controls.Add(this.indexScroll);
			this.Controls.Add(this.chordTypesList);
			this.Controls.Add(this.keyList);
			this.Controls.Add(this.backGround);
			this.Menu = this.mnuMain;
			this.Text = "ChordGuru";
			this.Load += new System.EventHandler(this.MainForm_Load);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main() {
			Application.Run(new MainForm() );
		}

		/// <summary>
		/// Setting the instrument drops any results and repaints, because those results were found
		/// for the previous instrument.
		/// </summary>
		public Instrument CurrentInstrument {
			get {
				return _CurrentInstrument;
			}
			set {
				_CurrentInstrument = value;
				ClearChords();
			}
		}

		public ChordType CurrentChordType {
			get {
				return _CurrentChordType;
			}
			// Selecting the list entry with the same name fires
			// chordTypesList_SelectedIndexChanged, which stores the Prefs.ChordTypes entry at that
			// index. Null clears the selection. Either way the old results are dropped.
			set {
				_CurrentChordType = value;
				if (_CurrentChordType == null) {
					chordTypesList.SelectedItem = null;
				} else {

					for (int i=0;i<chordTypesList.Items.Count;i++) {
						if (((string)chordTypesList.Items[i]) == _CurrentChordType.Name) {
							chordTypesList.SelectedIndex = i;
							break;
						}
					}
				}
				ClearChords();
			}
		}

		public Note CurrentKey {
			get {
				return _CurrentKey;
			}
			// The list entry is found by comparing its text with Note.ToString, so a key is
			// selected only when the two spellings agree; for example Note.Db matches "C#/Db".
			// Note.X clears the selection.
			set {
				_CurrentKey = value;

				if (_CurrentKey == Note.X) {
					keyList.SelectedItem = null;
				} else {
					for (int i=0;i<keyList.Items.Count;i++) {
						if (((string)keyList.Items[i]) == _CurrentKey.ToString()) {
							keyList.SelectedIndex = i;
							break;
						}
					}
				}

				ClearChords();
			}
		}

		/// <summary>
		/// Forgets the results, goes back to the first position, then repaints the empty board.
		/// </summary>
		public void ClearChords() {
			_Chords = null;
			_Index = 0;
			DrawForm();
		}

		/// <summary>
		/// Disables Register once the user is registered. The chord at _Index is drawn only when it
		/// lies inside a non-empty result set; otherwise the bare fretboard is drawn.
		/// </summary>
		protected void DrawForm() {
			menuItem12.Enabled = !Prefs.IsRegistered;

			if ((_Chords != null)&&(_Chords.Length > 0)&&(_Index < _Chords.Length)) {
				DrawForm(_Chords[_Index]);
			} else {
				DrawForm(null);
			}
		}

		protected void DrawForm(Chord chord) {
			DrawForm(chord, false);
		}

		/// <summary>
		/// Paints into the picture's existing image, creating a bitmap the size of the picture box
		/// only when there is none yet. The bitmap is then assigned back and refreshed so the
		/// control shows the new pixels. waiting hides the counter and makes DrawChord add the
		/// searching banner.
		/// </summary>
		protected void DrawForm(Chord chord, bool waiting) {
			Bitmap b = null;
			if (backGround.Image == null) {
				b = new Bitmap(backGround.Width, backGround.Height);
			} else {
				b = (Bitmap) backGround.Image;
			}
			Graphics g = Graphics.FromImage(b);

			// The theme background goes down first, so each repaint covers the previous chord.
			g.DrawImage(Prefs.CurrentTheme.BackgroundImage,0,0);

			Util.DrawCenteredLabel(g, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Key",28,164,28,20);
			Util.DrawCenteredLabel(g, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
				"Chord",132,164,40,20);
			if (this._CurrentInstrument == null) {
				Util.DrawCenteredLabel(g, Prefs.CurrentTheme.LargeFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
					"(No Instrument Selected)",0,-5,240,20);
			} else {
				Util.DrawCenteredLabel(g, Prefs.CurrentTheme.LargeFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
					_CurrentInstrument.Name,0,-5,240,20);
			}


			// The counter is one-based: _Index 0 with 12 results reads "1 of 12".
			if ((!waiting)&&(_Chords != null)&&(_Chords.Length > 0)) {
				Util.DrawCenteredLabel(g, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush,
					(_Index + 1) + " of " + _Chords.Length, 
					8, 148, 64, 20);
			}
			DrawChord(g,chord,waiting);
			g.Dispose();

			backGround.Image = b;

			backGround.Refresh();
		}

		/// <summary>
		/// Draws the grid in a fixed 224 by 132 area, with courses as horizontal lines and frets as
		/// vertical lines. It then adds the chord's dots, mute marks and either the nut or a
		/// start-fret label, then any banners. FlipHorizontal mirrors the fret direction and
		/// FlipVertical reverses the course order. _CurrentInstrument must be set, because its
		/// Courses and MaxSpread size the grid.
		/// </summary>
		protected void DrawChord(System.Drawing.Graphics g, Chord chord, bool waiting) {
			int fretboardLeft = 8;
			int fretboardTop = 20;
			int fretboardWidth = 224;
			int fretboardHeight = 132;

			int x;
			int y;

			Rectangle rFretboard;
			// Flipped, the board moves 8 pixels left, so the margin sits on the right.
			if (Prefs.FlipHorizontal) {
				rFretboard = new Rectangle(
					fretboardLeft,
					fretboardTop+8,
					fretboardWidth-9,
					fretboardHeight-16);
			} else {
				rFretboard = new Rectangle(
					fretboardLeft+8,
					fretboardTop+8,
					fretboardWidth-9,
					fretboardHeight-16);
			}

			g.FillRectangle(Prefs.CurrentTheme.ForeBrush,rFretboard);
			g.DrawRectangle(Prefs.CurrentTheme.Pen, rFretboard);

			// horizontal:

			int numCourses = _CurrentInstrument.Courses.Length;
			// Course lines share 116 pixels evenly. Six courses are 23.2 pixels apart, at y 28
			// through 144.
			double courseHeight = (((double) fretboardHeight-16)/(((double) numCourses)-1));

			for(int i=0;i<numCourses;i++) {
				y = ((int) Math.Round(i * courseHeight)) + 8 + fretboardTop;
				if (Prefs.FlipHorizontal) {
					g.DrawLine(Prefs.CurrentTheme.Pen,
						fretboardLeft,
						y,
						fretboardLeft+fretboardWidth-9,
						y);
				} else {
					g.DrawLine(Prefs.CurrentTheme.Pen,
						fretboardLeft+8,
						y,
						fretboardLeft+fretboardWidth-1,
						y);
				}
			}

			// vertical:

			int numFrets = _CurrentInstrument.MaxSpread;
			// MaxSpread+1 lines split 216 pixels. A spread of 4 gives 43.2, so unflipped lines
			// fall at x 16, 59, 102, 146 and 189.
			double fretDist = ((double)(fretboardWidth - 8))/(((double) numFrets)+1);
			for (int i=0;i<(numFrets+1);i++) {
				if (Prefs.FlipHorizontal) {
					x = ((int) Math.Round(i * fretDist)) + fretboardLeft;
				} else {
					x = ((int) Math.Round(i * fretDist)) + fretboardLeft+8;
				}
				g.DrawLine(Prefs.CurrentTheme.Pen,
					x,
					fretboardTop + 8,
					x,
					fretboardTop + fretboardHeight-8);
			}

			if (chord != null) {

				// lowFret starts at 255 and highFret at 0, so the first sounding note sets both;
				// muted courses are skipped.
				byte lowFret = 255;
				byte highFret = 0;
				foreach (ChordedNote cn in chord.ChordedNotes) {
					if (cn.Fret.Note != Note.X) {
						if (cn.Fret.FretNumber < lowFret) {
							lowFret = cn.Fret.FretNumber;
						}
						if (cn.Fret.FretNumber > highFret) {
							highFret = cn.Fret.FretNumber;
						}
					}
				}
				// When every course is muted, lowFret stays 255 and is reset to 0, so no offset
				// applies.
				if (lowFret == 255) {
					lowFret = 0;
				}
				// The diagram moves up the neck only when the shape starts above fret 1 and its
				// highest fret is past MaxSpread. Frets 5 to 7 with a spread of 4 give offset 4,
				// so fret 5 lands in the first space and the label reads 5.
				byte fretOffset = 0;
				if ((lowFret > 1) && (highFret > numFrets)) {
					fretOffset = (byte) (lowFret - 1);
				}

				// With no offset, a three-layer nut bar is drawn at the edge the frets count from;
				// otherwise the start fret number is printed beside the first space.
				if (fretOffset == 0) {
					Rectangle rNut;
					if (Prefs.FlipHorizontal) {
						rNut = new Rectangle(
							(fretboardLeft + fretboardWidth - 14),
							(fretboardTop + 8),
							5,
							(fretboardHeight-16));
					} else {
						rNut = new Rectangle(
							(fretboardLeft + 8),
							(fretboardTop + 8),
							5,
							(fretboardHeight-16));
					}

					g.DrawRectangle(Theme.NutPen1, rNut);
					g.DrawRectangle(Theme.NutPen2,
						rNut.Left + 1,
						rNut.Top + 1,
						rNut.Width - 2,
						rNut.Height - 2);
					g.DrawRectangle(Theme.NutPen3,
						rNut.Left + 2,
						rNut.Top + 1,
						rNut.Width - 4,
						rNut.Height - 2);
				} else {
					if (Prefs.FlipHorizontal) {
						Util.DrawLeftLabel(g,
							Prefs.CurrentTheme.SmallFont,
							Prefs.CurrentTheme.ShadowBrush, 
							Prefs.CurrentTheme.ForeBrush, 
							(fretOffset + 1).ToString(),
							fretboardLeft + (fretboardWidth) - ((int) Math.Round(fretDist)) - 8,
							5,
							16,
							20);
					} else {
						Util.DrawRightLabel(g,
							Prefs.CurrentTheme.SmallFont,
							Prefs.CurrentTheme.ShadowBrush, 
							Prefs.CurrentTheme.ForeBrush, 
							(fretOffset + 1).ToString(),
							fretboardLeft + ((int) Math.Round(fretDist)) - 8,
							5,
							16,
							20);
					}
				}

				// The top-left pixel colour of the note image is treated as transparent when the
				// dots are drawn.
				ImageAttributes attr = null;
				if (Prefs.CurrentTheme.NoteImage != null) {
					attr = new ImageAttributes();
					attr.SetColorKey(Prefs.CurrentTheme.NoteImage.GetPixel(0,0),Prefs.CurrentTheme.NoteImage.GetPixel(0,0));
				}

				for(int i=0;i<chord.ChordedNotes.Length;i++) {
					// A muted course gets an X beside the board, level with that course.
					if (chord.ChordedNotes[i].Fret.Note == Note.X) {
						if (Prefs.FlipHorizontal) {
							x = fretboardLeft + fretboardWidth - 8;
						} else {
							x = 8;
						}
						// Without FlipVertical, course 0 goes at the bottom; with six courses it
						// uses row 5.
						if (Prefs.FlipVertical) {
							y = ((int) Math.Round(i * courseHeight)) + 8;
						} else {
							y = ((int) Math.Round((chord.ChordedNotes.Length-i-1) * courseHeight)) + 8;
						}
						string mutedLabel = "X";
						SizeF sfLabel = g.MeasureString(mutedLabel,Prefs.CurrentTheme.LargeFont);
						Util.DrawCenteredLabel(g, Prefs.CurrentTheme.LargeFont,Prefs.CurrentTheme.ShadowBrush, Prefs.CurrentTheme.ForeBrush, 
							mutedLabel, 
							(int) Math.Round(fretboardLeft + (x - (sfLabel.Width/2))) - 4,
							(int) Math.Round(fretboardTop + (y - (sfLabel.Height/2))),
							(int)Math.Round(sfLabel.Width),
							(int) Math.Round(sfLabel.Height));

					} else if (chord.ChordedNotes[i].Fret.FretNumber > 0) {
						// Open strings at fret 0 get no dot. A dot's right edge sits on the line
						// for its fret minus fretOffset, so it fills the space behind that fret:
						// fret 1 with 43.2 spacing puts the dot from x 43 to 59.
						if (Prefs.FlipHorizontal) {
							x = fretboardWidth - ((int) Math.Round(fretDist * (chord.ChordedNotes[i].Fret.FretNumber - fretOffset))) + 8 + fretboardLeft;
						} else {
							x = ((int) Math.Round(fretDist * (chord.ChordedNotes[i].Fret.FretNumber - fretOffset))) + 8 + fretboardLeft;
						}
						if (Prefs.FlipVertical) {
							y = ((int) Math.Round(i * courseHeight)) + 8 + fretboardTop;
						} else {
							y = ((int) Math.Round((chord.ChordedNotes.Length-i-1) * courseHeight)) + 8 + fretboardTop;
						}

						Rectangle rNote = new Rectangle(
							x - 16,
							y - 8,
							16,
							16);

						if (Prefs.CurrentTheme.NoteImage == null) {
							g.FillEllipse(Prefs.CurrentTheme.ForeBrush,rNote);
							g.DrawEllipse(Prefs.CurrentTheme.Pen, rNote);
						} else {
							g.DrawImage(Prefs.CurrentTheme.NoteImage,rNote,0,0,16,16,GraphicsUnit.Pixel,attr);
						}

						// A finger number is drawn inside the dot only when finger assignment is
						// on and a finger was assigned.
						if ((chord.ChordedNotes[i].Finger > 0)&&(Prefs.AssignFingers)) {
							string text = chord.ChordedNotes[i].Finger.ToString();
							Util.DrawCenteredLabel(g, Prefs.CurrentTheme.SmallFont, Prefs.CurrentTheme.ShadowBrush,Prefs.CurrentTheme.ForeBrush,
								text, rNote.Left, rNote.Top, rNote.Width, rNote.Height);
						}
					}
				}
				if (attr != null) {
					attr.Dispose();
				}
			}

			// The searching banner is centred on the fretboard area.
			if (waiting) {
				string m = " Searching... ";
				
				SizeF szF = g.MeasureString(m, Prefs.CurrentTheme.LargeFont);

				x = ((int) Math.Round((fretboardWidth - szF.Width)/2)) + fretboardLeft;
				y = ((int) Math.Round((fretboardHeight - szF.Height)/2)) + fretboardTop;

				int width = (int) Math.Round(szF.Width);
				int height = (int) Math.Round(szF.Height);


				Rectangle rMessage = new Rectangle(
					x,
					y,
					width,
					height);
				g.FillRectangle(Prefs.CurrentTheme.ForeBrush, rMessage);
				g.DrawString(m,Prefs.CurrentTheme.LargeFont,Prefs.CurrentTheme.ShadowBrush,x,y);
				g.DrawRectangle(Prefs.CurrentTheme.Pen,rMessage);
			}

			// _Index differs from the scroll value when indexScroll_ValueChanged held it at 9.
			// Moving past the tenth result as an unregistered user therefore lays this banner over
			// the tenth chord.
			if (_Index != this.indexScroll.Value) {

				string m = " Unregistered! ";
				
				SizeF szF = g.MeasureString(m, Prefs.CurrentTheme.LargeFont);

				x = ((int) Math.Round((fretboardWidth - szF.Width)/2)) + fretboardLeft;
				y = ((int) Math.Round((fretboardHeight - szF.Height)/2)) + fretboardTop;

				int width = (int) Math.Round(szF.Width);
				int height = (int) Math.Round(szF.Height);


				Rectangle rMessage = new Rectangle(
					x,
					y,
					width,
					height);
				g.FillRectangle(Prefs.CurrentTheme.ForeBrush, rMessage);
				g.DrawString(m,Prefs.CurrentTheme.LargeFont,Prefs.CurrentTheme.ShadowBrush,x,y);
				g.DrawRectangle(Prefs.CurrentTheme.Pen,rMessage);

			}
		}

		/// <summary>
		/// Searches only when ready and when both a key and a chord type are chosen, locking the
		/// controls and showing the searching banner during the run. _Chords is set before the
		/// scroll value is reset, so a ValueChanged fired by that reset already sees the new
		/// results.
		/// </summary>
		private void FindChords() {
			if (_Ready) {
				_Ready = false;
				if ((_CurrentKey != Note.X)&&(_CurrentChordType != null)) {
					indexScroll.Enabled = false;
					keyList.Enabled = false;
					chordTypesList.Enabled = false;
					menuItem8.Enabled = false;
					DrawForm(null, true);
					_Chords = Theory.FindChords(_CurrentInstrument, _CurrentKey, _CurrentChordType);
					_Index = 0;
					indexScroll.Value = _Index;
					if (_Chords.Length > 0) {
						// With the scroll bar's default LargeChange of 10, the highest value a
						// user can reach is Maximum minus 9. Length plus 8 therefore stops at the
						// last index: 5 results give Maximum 13 and a top value of 4.
						indexScroll.Maximum = _Chords.Length + 8;
						DrawForm(_Chords[_Index]);
						indexScroll.Enabled = true;
					} else {
						indexScroll.Maximum = 0;
						DrawForm(null);
					}
					keyList.Enabled = true;
					chordTypesList.Enabled = true;
					menuItem8.Enabled = true;
				}
				_Ready = true;
			}
		}

		private void MainForm_Load(object sender, System.EventArgs e) {
			DrawForm(null);
		}

		private void menuItem4_Click(object sender, System.EventArgs e) {
			AboutForm af = new AboutForm(this);
			af.ShowDialog();
		}

		private void menuItem2_Click(object sender, System.EventArgs e) {
			InstrumentsForm iform = new InstrumentsForm(this);
			iform.ShowDialog();
			// Repaints after the dialog closes so any changes made in it show.
			DrawForm();
		}

		/// <summary>
		/// Saves the current instrument into preferences, then exits the application.
		/// </summary>
		private void menuItem6_Click(object sender, System.EventArgs e) {
			Hide();
			Close();
			Dispose();
			Prefs.SavePrefs(_CurrentInstrument);
			Application.Exit();
		}

		/// <summary>
		/// Stores the key directly instead of using the CurrentKey setter, so choosing a key keeps
		/// the shown results until the next search. The list index is used as an index into
		/// Theory.AllNotes.
		/// </summary>
		private void keyList_SelectedIndexChanged(object sender, System.EventArgs e) {
			_CurrentKey = Theory.AllNotes[keyList.SelectedIndex];
		}

		/// <summary>
		/// This relies on the list order matching Prefs.ChordTypes, which the code rebuilds after
		/// the chord types dialog. Clearing the list leaves no selection, and the current chord
		/// type is kept then.
		/// </summary>
		private void chordTypesList_SelectedIndexChanged(object sender, System.EventArgs e) {
			if (chordTypesList.SelectedIndex >= 0) {
				_CurrentChordType = Prefs.ChordTypes[chordTypesList.SelectedIndex];
			}
		}

		/// <summary>
		/// Moves only when there are results. Unregistered users are held at index 9, the tenth
		/// result, and DrawChord then shows the banner.
		/// </summary>
		private void indexScroll_ValueChanged(object sender, System.EventArgs e) {
			if ((_Chords != null)&&(_Chords.Length > 0)) {
				if ((!Prefs.IsRegistered)&&(indexScroll.Value > 9)) {
					_Index = 9;
				} else {
					_Index = indexScroll.Value;
				}
				DrawForm();
			}
		}

		private void menuItem3_Click(object sender, System.EventArgs e) {
			ChordTypesForm ctform = new ChordTypesForm(this);
			ctform.ShowDialog();
			chordTypesList.Items.Clear();
			for (int i=0;i<Prefs.ChordTypes.Length;i++) {
				chordTypesList.Items.Add(Prefs.ChordTypes[i].Name);
			}
			DrawForm();
		}

		private void menuItem7_Click(object sender, System.EventArgs e) {
			PrefsForm pform = new PrefsForm(this);
			pform.ShowDialog();
			DrawForm();
		}

		/// <summary>
		/// Searches, then repaints once more, which also updates the Register menu item.
		/// </summary>
		private void menuItem8_Click(object sender, System.EventArgs e) {
			FindChords();
			DrawForm();
		}

		private void menuItem10_Click(object sender, System.EventArgs e) {
			Util.LaunchHelp();
		}

		private void menuItem11_Click(object sender, System.EventArgs e) {
			RulesForm rf = new RulesForm(this);
			rf.ShowDialog();
			DrawForm();
		}

		private void menuItem12_Click(object sender, System.EventArgs e) {
			RegForm rform = new RegForm(this);
			rform.ShowDialog();
			this.DrawForm();
		}
	}
}
