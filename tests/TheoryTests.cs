/*
 * Checks the scoring, interval arithmetic, note parsing and note equality that the chord search
 * relies on, using instruments and chord types built inside each test.
 */
using Xunit;

namespace ChordGuru.Tests
{
	/// <summary>
	/// The scoring, interval and note-name rules the search rests on.
	/// </summary>
	public class TheoryTests
	{
		[Fact]
		public void ScoreFollowsTheDocumentedExample()
		{
			ChordType major = new ChordType("Major");
			major.Intervals = new byte[] { 0, 4, 7 };
			// A new bool array is all false, so no note is optional.
			major.OptFlags = new bool[3];
			Instrument guitar = new Instrument("Guitar", new Tuning("E A D G B E"));
			guitar.FretCount = 20;

			Chord[] chords = Theory.FindChords(guitar, Note.E, major);
			Chord open = System.Array.Find(chords, c => JobTests.Frets(c) == "0 2 2 1 0 X");
			Assert.Equal(55, open.Score);

			ChordType minor = new ChordType("Minor");
			minor.Intervals = new byte[] { 0, 3, 7 };
			minor.OptFlags = new bool[3];
			// The top three open strings, G, B and E, sound an E minor triad.
			Chord allOpen = System.Array.Find(Theory.FindChords(guitar, Note.E, minor), c => JobTests.Frets(c) == "X X X 0 0 0");
			Assert.Equal(33, allOpen.Score);
		}

		[Fact]
		public void AddIntervalWrapsIntoOneOctave()
		{
			// 14 semitones wrap to 2, and Bb raised by 2 is C.
			Assert.True(Theory.AddInterval(Note.Bb, 14) == Note.C);
		}

		[Fact]
		public void NoteParseAcceptsSharpFlatAndCombinedSpellings()
		{
			Assert.Same(Note.Db, Note.Parse("C#"));
			Assert.Same(Note.Db, Note.Parse("Db"));
			Assert.Same(Note.Db, Note.Parse("C#/Db"));
			// An unknown name parses to Note.X.
			Assert.Same(Note.X, Note.Parse("H"));
		}

		[Fact]
		public void NoteEqualityIsFalseAgainstNullAndOtherTypes()
		{
			Note none = null;
			// Comparing with null gives false for == and true for !=, without throwing.
			Assert.False(Note.C == none);
			Assert.True(Note.C != none);
			Assert.True(none == null);
			Assert.False(Note.C.Equals(null));
			Assert.False(Note.C.Equals("C"));
		}
	}
}
