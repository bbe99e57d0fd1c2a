/*
 * Drives each job of the program end to end through MainForm and its dialogs, using Reach to set
 * private controls, click menu items and buttons, and call event handlers directly. Search, Frets,
 * Fingers and Pixel turn that private state into values the assertions can compare: result arrays,
 * fret and finger strings, and pixels of the drawn background. Prefs keeps its settings in static
 * members, so a change made by one test is still there for later ones. The two tests that rewrite
 * the prefs file put back its shipped contents in a finally block.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace ChordGuru.Tests
{
	/// <summary>
	/// One test for each job, run through MainForm and the dialogs it opens. Each test starts as
	/// Main does, with a new MainForm that loads the shipped prefs and themes.
	/// </summary>
	public class JobTests
	{
		/// <summary>
		/// Selects the key and the chord type by list index, clicks the menu item this helper uses
		/// as the search command, then reads the private _Chords array that the click fills.
		/// </summary>
		static Chord[] Search(MainForm main, int key, int chordType)
		{
			Reach.Field<ListBox>(main, "keyList").SelectedIndex = key;
			Reach.Field<ListBox>(main, "chordTypesList").SelectedIndex = chordType;
			Reach.Field<MenuItem>(main, "menuItem8").PerformClick();
			return Reach.Field<Chord[]>(main, "_Chords");
		}

		/// <summary>
		/// A chord as frets from the first course, "X" for muted: "X 3 2 0 1 0".
		/// </summary>
		public static string Frets(Chord chord)
		{
			// Open strings print 0, and a course prints X only when its note is Note.X, whatever
			// its fret number.
			return string.Join(" ", chord.ChordedNotes.Select(cn => cn.Fret.Note == Note.X ? "X" : cn.Fret.FretNumber.ToString()));
		}

		/// <summary>
		/// The finger numbers the diagram draws: fretted notes only, "-" for the others.
		/// </summary>
		static string Fingers(Chord chord)
		{
			// Open and muted courses both have fret number 0, so both print "-". The shape X 3 2 0
			// 1 0 gives - 3 2 - 1 -.
			return string.Join(" ", chord.ChordedNotes.Select(cn => cn.Fret.FretNumber > 0 ? cn.Finger.ToString() : "-"));
		}

		static Color Pixel(Form form, int x, int y)
		{
			// The cast expects the picture box to hold a Bitmap, and GetPixel reads the drawn
			// result rather than the theme's source image.
			return ((Bitmap)Reach.Field<PictureBox>(form, "backGround").Image).GetPixel(x, y);
		}

		[Fact]
		public void StartShowsCurrentInstrumentKeysChordTypesAndEmptyFretboard()
		{
			MainForm main = new MainForm();

			Assert.Equal("Guitar", main.CurrentInstrument.Name);
			// Same, not Equal, because the form must hold the very object that Prefs records as
			// the last current instrument.
			Assert.Same(Prefs.LastCurrentInstrument, main.CurrentInstrument);
			Assert.Equal(12, Reach.Field<ListBox>(main, "keyList").Items.Count);
			Assert.Equal(new[] { "Major", "Minor", "7th", "Major 7th", "Minor 7th", "6th", "9th", "Sus4", "Diminished", "Augmented" },
				Reach.Field<ListBox>(main, "chordTypesList").Items.Cast<string>());
			Assert.Equal("Ocean", Prefs.CurrentTheme.Name);
			Assert.Equal(Prefs.CurrentTheme.BackgroundImage.GetPixel(2, 100), Pixel(main, 2, 100));
			// Colors are compared with ToArgb because Color equality also compares names, and a
			// named color never equals the same value read back from a pixel.
			Assert.Equal(Prefs.CurrentTheme.ForegroundColor.ToArgb(), Pixel(main, 20, 40).ToArgb());
			// No search has run yet, so the result array is still null.
			Assert.Null(Reach.Field<Chord[]>(main, "_Chords"));
		}

		[Fact]
		public void StartWithNoSavedCurrentInstrumentShowsTheFirst()
		{
			string prefsFile = Path.Combine(Prefs.AppPath, "ChordGuru.prefs");
			string shipped = File.ReadAllText(prefsFile);
			try
			{
				// Removing every current="true" attribute leaves the file with no instrument
				// marked as current.
				File.WriteAllText(prefsFile, shipped.Replace(" current=\"true\"", ""));
				// The private static cache is reset to null so that a value kept from an earlier
				// MainForm cannot carry over into this start.
				typeof(Prefs).GetField("_LastCurrentInstrument", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

				MainForm main = new MainForm();
				// When no instrument is marked current, the first one in the list is used.
				Assert.Same(Prefs.Instruments[0], main.CurrentInstrument);
			}
			finally
			{
				// The file is restored in finally so that a failed assertion does not leave the
				// edited file for later tests.
				File.WriteAllText(prefsFile, shipped);
			}
		}

		[Fact]
		public void SearchFindsOpenCMajorAndSortsByScore()
		{
			// Index 0 in the chord type list is Major, as the start test shows.
			Chord[] chords = Search(new MainForm(), 0, 0);

			// The open C shape must appear, with fingers 3, 2 and 1 on its fretted courses.
			Assert.Contains(chords, c => Frets(c) == "X 3 2 0 1 0" && Fingers(c) == "- 3 2 - 1 -");
			// Scores must never decrease along the array, so the lowest score comes first.
			for (int i = 1; i < chords.Length; i++)
				Assert.True(chords[i - 1].Score <= chords[i].Score);
		}

		[Fact]
		public void BrowseStopsAtTheTenthResultWhenUnregistered()
		{
			MainForm main = new MainForm();
			// More than ten results are needed, or the clamp below could not be seen.
			Assert.True(Search(main, 0, 0).Length > 10);
			HScrollBar bar = Reach.Field<HScrollBar>(main, "indexScroll");

			bar.Value = 4;
			Assert.Equal(4, Reach.Field<int>(main, "_Index"));

			bar.Value = 12;
			// Past the tenth result the index stays at 9 while the scroll bar keeps 12, so the two
			// values part.
			Assert.Equal(9, Reach.Field<int>(main, "_Index"));
			Assert.NotEqual(bar.Value, Reach.Field<int>(main, "_Index"));
		}

		[Fact]
		public void InstrumentsAddDeleteEditAndSelect()
		{
			MainForm main = new MainForm();
			InstrumentsForm form = new InstrumentsForm(main);
			form.Show();
			ListBox list = Reach.Field<ListBox>(form, "lstInstruments");
			TextBox tuning = Reach.Field<TextBox>(form, "txtTuning");

			// The tuning typed here goes onto the entry that is selected when New is clicked,
			// which is the first instrument. The new instrument is then appended at index 3 and
			// selected.
			tuning.Text = "D A D G B E";
			Reach.Field<Button>(form, "cmdNew").PerformClick();
			Assert.Equal("D A D G B E", Prefs.Instruments[0].Tuning.ToString());
			Assert.Equal("(New Instrument)", Prefs.Instruments[3].Name);
			Assert.Equal(3, list.SelectedIndex);

			// Delete removes the selected new entry and leaves the three shipped instruments in
			// order.
			Reach.Field<Button>(form, "cmdDelete").PerformClick();
			Assert.Equal(new[] { "Guitar", "Ukulele", "Mandolin" }, Prefs.Instruments.Select(i => i.Name));

			list.SelectedIndex = 1;
			// Selecting an entry loads its fields into the editors.
			Assert.Equal("G C E A", tuning.Text);
			Reach.Field<TextBox>(form, "txtName").Text = "Baritone Ukulele";
			tuning.Text = "D G B E";
			Reach.Field<NumericUpDown>(form, "nudFrets").Value = 18;
			Reach.Field<NumericUpDown>(form, "nudSpread").Value = 5;
			// These handlers are called directly because a test produces no focus changes. Once
			// they run, the edits are on the instrument and it becomes the main form's current
			// one.
			Reach.Handler(form, "txtName_LostFocus");
			Reach.Handler(form, "InstrumentsForm_Deactivated");

			Instrument edited = Prefs.Instruments[1];
			Assert.Equal("Baritone Ukulele", edited.Name);
			Assert.Equal("D G B E", edited.Tuning.ToString());
			Assert.Equal(18, edited.FretCount);
			Assert.Equal(5, edited.MaxSpread);
			Assert.Same(edited, main.CurrentInstrument);
		}

		[Fact]
		public void ChordTypesAddParseOptionalNotesAndSelect()
		{
			MainForm main = new MainForm();
			ChordTypesForm form = new ChordTypesForm(main);
			form.Show();
			ListBox list = Reach.Field<ListBox>(form, "lstChordTypes");
			TextBox intervals = Reach.Field<TextBox>(form, "txtIntervals");
			// The count is taken before New so that the index of the appended entry is known.
			int count = Prefs.ChordTypes.Length;

			// As with instruments, the name typed before New goes onto the selected first entry,
			// and the new entry is appended and selected.
			Reach.Field<TextBox>(form, "txtName").Text = "Major Triad";
			Reach.Field<Button>(form, "cmdNew").PerformClick();
			Assert.Equal("Major Triad", Prefs.ChordTypes[0].Name);
			ChordType added = Prefs.ChordTypes[count];
			Assert.Equal(count + 1, Prefs.ChordTypes.Length);
			Assert.Equal(count, list.SelectedIndex);

			// Parentheses mark an optional interval. Moving the selection commits the text to the
			// entry being left, which gives intervals 0 4 7 with only the third one flagged.
			intervals.Text = "0 4 (7)";
			list.SelectedIndex = 0;
			Assert.Equal(new byte[] { 0, 4, 7 }, added.Intervals);
			Assert.Equal(new[] { false, false, true }, added.OptFlags);

			intervals.Text = "0 4 seven";
			// After text that is not a number, the first entry still reads 0 4 7 and has no
			// optional flags.
			Reach.Handler(form, "ChordTypesForm_Deactivated");
			Assert.Equal(new byte[] { 0, 4, 7 }, Prefs.ChordTypes[0].Intervals);
			Assert.Equal(new[] { false, false, false }, Prefs.ChordTypes[0].OptFlags);
			// Deactivating the form also makes the selected chord type the main form's current
			// one.
			Assert.Same(Prefs.ChordTypes[0], main.CurrentChordType);

			Reach.Field<ListBox>(main, "chordTypesList").SelectedIndex = 1;
			// A null set here stays null even while a row is selected in the main list.
			main.CurrentChordType = null;
			Assert.Null(main.CurrentChordType);
		}

		[Fact]
		public void RulesSwitchChangesTheNextSearch()
		{
			MainForm main = new MainForm();
			// Matches a muted run between two sounding courses, as in 3 X 2. Open strings print 0,
			// so they count as sounding.
			Regex gap = new Regex(@"\d( X)+ \d");
			// With the shipped rules, no result has such a gap.
			Assert.DoesNotContain(Search(main, 0, 0), c => gap.IsMatch(Frets(c)));
			RulesForm form = new RulesForm(main);
			form.Show();

			// Changing this selector takes effect on the next search, which then contains shapes
			// with gaps.
			Reach.Field<DomainUpDown>(form, "dudContiguous").SelectedIndex = 1;
			Assert.Contains(Search(main, 0, 0), c => gap.IsMatch(Frets(c)));

			Reach.Field<DomainUpDown>(form, "dudFingerable").SelectedIndex = 1;
			// The finger selector writes straight through to the static preference, so later tests
			// see the change too.
			Assert.False(Prefs.AssignFingers);
			form.Close();
		}

		[Fact]
		public void PreferencesSetThemeAndSwitches()
		{
			MainForm main = new MainForm();
			PrefsForm form = new PrefsForm(main);
			form.Show();
			ListBox themes = Reach.Field<ListBox>(form, "lbThemes");

			themes.SelectedIndex = themes.Items.IndexOf("Sun");
			Reach.Field<DomainUpDown>(form, "dudAssignFingers").SelectedIndex = 1;
			Reach.Field<DomainUpDown>(form, "dudFlipHor").SelectedIndex = 1;
			Reach.Field<DomainUpDown>(form, "dudFlipVer").SelectedIndex = 1;
			// The settings are checked after Close, so they must have reached Prefs by then.
			form.Close();

			Assert.Equal("Sun", Prefs.CurrentTheme.Name);
			Assert.False(Prefs.AssignFingers);
			Assert.False(Prefs.FlipHorizontal);
			Assert.False(Prefs.FlipVertical);
			// Clearing redraws the fretboard, which must now show the Sun background.
			main.ClearChords();
			Assert.Equal(Prefs.CurrentTheme.BackgroundImage.GetPixel(2, 100), Pixel(main, 2, 100));
		}

		[Fact]
		public void RegisterDropsAMadeUpCode()
		{
			RegForm form = new RegForm(new MainForm());
			form.Show();
			Reach.Field<TextBox>(form, "txtCode").Text = "MADE-UP-0000";
			// The deactivate handler commits the code. It rejects the made-up code and leaves the
			// stored code empty.
			Reach.Handler(form, "RegForm_Deactivated");

			Assert.False(Prefs.IsRegistered);
			Assert.Equal("", Prefs.RegCode);
		}

		[Fact]
		public void AboutDrawsOnTheCurrentTheme()
		{
			AboutForm form = new AboutForm(new MainForm());
			form.Show();

			Assert.False(Prefs.IsRegistered);
			// The About form's background at (2, 260) must match the current theme's image, with
			// registration off.
			Assert.Equal(Prefs.CurrentTheme.BackgroundImage.GetPixel(2, 260), Pixel(form, 2, 260));
			form.Close();
		}

		[Fact]
		public void HelpContentsOpensThePageBesideTheProgram()
		{
			MainForm main = new MainForm();

			// The click must run without throwing, and the help page must sit in the program's
			// folder.
			Reach.Field<MenuItem>(main, "menuItem10").PerformClick();
			Assert.True(File.Exists(Path.Combine(Prefs.AppPath, "ChordGuruHelp.html")));
		}

		[Fact]
		public void ExitSavesTheSettingsForTheNextStart()
		{
			string prefsFile = Path.Combine(Prefs.AppPath, "ChordGuru.prefs");
			byte[] shipped = File.ReadAllBytes(prefsFile);
			try
			{
				// Constructing a MainForm loads the prefs before Prefs.Instruments is read.
				new MainForm();
				Instrument uke = Prefs.Instruments[1];
				uke.FretCount = 12;
				uke.MaxSpread = 6;
				// The sharp spelling reads back under its combined name, F#/Gb, after the round
				// trip.
				uke.Tuning = new Tuning("A D F# B");
				ChordType add9 = new ChordType("Add9");
				add9.Intervals = new byte[] { 0, 4, 7, 14 };
				add9.OptFlags = new[] { false, false, true, false };
				Prefs.ChordTypes = Prefs.ChordTypes.Concat(new[] { add9 }).ToArray();
				Theory.Rules[1].IsEnabled = false;
				Prefs.CurrentTheme = Prefs.Themes.First(t => t.Name == "Ruby");
				Prefs.FlipVertical = false;
				// The instrument passed here is saved as the current one, and the next start
				// returns it as current below.
				Prefs.SavePrefs(uke);

				// Each saved value is first changed back in memory, so only reading the file can
				// restore it.
				Theory.Rules[1].IsEnabled = true;
				Prefs.CurrentTheme = null;
				Prefs.FlipVertical = true;
				MainForm next = new MainForm();

				Assert.Equal("Ukulele", next.CurrentInstrument.Name);
				Assert.Equal(12, next.CurrentInstrument.FretCount);
				Assert.Equal(6, next.CurrentInstrument.MaxSpread);
				Assert.Equal("A D F#/Gb B", next.CurrentInstrument.Tuning.ToString());
				ChordType loaded = Prefs.ChordTypes.Last();
				Assert.Equal("Add9", loaded.Name);
				Assert.Equal(add9.Intervals, loaded.Intervals);
				Assert.Equal(add9.OptFlags, loaded.OptFlags);
				Assert.False(Theory.Rules[1].IsEnabled);
				Assert.Equal("Ruby", Prefs.CurrentTheme.Name);
				Assert.False(Prefs.FlipVertical);
			}
			finally
			{
				// Bytes rather than text are restored so that the file is left exactly as shipped.
				File.WriteAllBytes(prefsFile, shipped);
			}
		}
	}
}
