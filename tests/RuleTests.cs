/*
 * Checks each rule's IsValidChord on chords built fret by fret with Shape. Rules that depend on
 * the instrument, root or chord type are given them through Initialize first.
 */
using Xunit;

namespace ChordGuru.Tests
{
	/// <summary>
	/// Each rule's documented cases, on chords built fret by fret.
	/// </summary>
	public class RuleTests
	{
		const string Guitar = "E A D G B E";

		static Instrument Strung(string tuning)
		{
			return new Instrument("Test", new Tuning(tuning));
		}

		/// <summary>
		/// Frets from the first course, "X" for muted, as the search builds them.
		/// </summary>
		static Chord Shape(string tuning, string frets)
		{
			Note[] notes = new Tuning(tuning).Notes;
			string[] f = frets.Split(' ');
			// Muted courses get Note.X and fret 0. Other courses get their open note raised by the
			// fret number, so an A string fretted at 3 sounds C.
			Chord chord = new Chord(Note.C, null, (byte)f.Length);
			for (int i = 0; i < f.Length; i++)
			{
				Course course = new Course((byte)i, notes[i]);
				chord.ChordedNotes[i].Fret = f[i] == "X" ? new Fret(course, Note.X, 0)
					: new Fret(course, Theory.AddInterval(notes[i], byte.Parse(f[i])), byte.Parse(f[i]));
			}
			return chord;
		}

		[Fact]
		public void ContiguousNotesAllowMutedEdgesOnly()
		{
			ContiguousNotesRule rule = new ContiguousNotesRule();
			Assert.True(rule.IsValidChord(Shape(Guitar, "X 3 2 0 1 0")));
			// A muted course between two sounding ones fails, while muted outer courses pass.
			Assert.False(rule.IsValidChord(Shape("E A D", "3 X 2")));
		}

		[Fact]
		public void HalfStringsRoundsHalfToEven()
		{
			HalfStringsRule rule = new HalfStringsRule();
			rule.Initialize(Strung(Guitar), Note.C, null);
			Assert.False(rule.IsValidChord(Shape(Guitar, "X X X X 1 0")));
			// Six courses need three sounding notes. With five courses, two sounding notes pass,
			// because half of five rounds to two.
			Assert.True(rule.IsValidChord(Shape(Guitar, "X X X 0 1 0")));

			rule.Initialize(Strung("G D G B D"), Note.C, null);
			Assert.True(rule.IsValidChord(Shape("G D G B D", "X X X 1 0")));
		}

		[Fact]
		public void WithinSpreadIsStrict()
		{
			WithinSpreadRule rule = new WithinSpreadRule();
			rule.Initialize(Strung(Guitar), Note.C, null);
			Assert.True(rule.IsValidChord(Shape(Guitar, "1 2 3 4 X X")));
			// Frets 1 to 4 pass, while frets 1 and 5 fail.
			Assert.False(rule.IsValidChord(Shape(Guitar, "1 5 X X X X")));
		}

		[Fact]
		public void FullChordSkipsOptionalNotes()
		{
			ChordType seventh = new ChordType("7th");
			seventh.Intervals = new byte[] { 0, 4, 7, 10 };
			seventh.OptFlags = new[] { false, false, true, false };
			FullChordRule rule = new FullChordRule();
			rule.Initialize(Strung(Guitar), Note.C, seventh);

			// C, E and Bb pass without the optional G, but the shape fails once the E is dropped.
			Assert.True(rule.IsValidChord(Shape(Guitar, "X 3 2 3 X X")));
			Assert.False(rule.IsValidChord(Shape(Guitar, "X 3 X 3 X X")));
		}

		[Fact]
		public void FingerAssignmentBarreUsesFingerOneAndFailsAtAFifthFinger()
		{
			// The preference is set here because it is static and another test turns it off.
			Prefs.AssignFingers = true;
			FingerAssignmentRule rule = new FingerAssignmentRule();
			rule.Initialize(Strung(Guitar), Note.F, null);

			Chord barre = Shape(Guitar, "1 3 3 2 1 1");
			Assert.True(rule.IsValidChord(barre));
			Assert.True(barre.IsBarred);
			// The first finger covers every course at fret 1 as a barre, and the other fretted
			// notes take fingers 3, 4 and 2.
			Assert.Equal(new byte[] { 1, 3, 4, 2, 1, 1 }, System.Array.ConvertAll(barre.ChordedNotes, cn => cn.Finger));

			// This shape would need a fifth finger, so it fails.
			Assert.False(rule.IsValidChord(Shape(Guitar, "1 2 2 2 2 1")));
		}
	}
}
