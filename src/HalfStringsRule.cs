/*
 * Requires at least half the courses to sound, with Math.Round rounding halves to even: 6 courses
 * need 3, 5 need 2, 7 need 4.
 */
using System;

namespace ChordGuru
{
	public class HalfStringsRule : BaseRule
	{
		protected byte _CourseCount;
		
		public HalfStringsRule()
		{
		}

		public override void Initialize(Instrument instrument,
			Note key, ChordType type)
		{
			_CourseCount = (byte)instrument.Courses.Length;
		}

		public override bool IsValidChord(Chord c)
		{
			byte notesPlayed = 0;
			
			for (int j = 0; j < c.ChordedNotes.Length; ++j)
			{
				if (c.ChordedNotes[j].Fret.Note != Note.X)
					++notesPlayed;
			}
			
			return (notesPlayed >=
				Math.Ceiling(Math.Round((_CourseCount / 2.0))));
		}
	}
}
