/*
 * When Prefs.AssignFingers was on at Initialize, tries to give each fretted note (fret above 0)
 * one of four fingers, writing Finger and IsBarred into the chord as a side effect; chords with no
 * fretted note pass untouched.
 */
namespace ChordGuru
{
	public class FingerAssignmentRule : BaseRule
	{
		protected bool _AssignFingers = true;
		
		public FingerAssignmentRule()
		{
		}

		public override void Initialize(Instrument instrument, Note key, ChordType type)
		{
			_AssignFingers = Prefs.AssignFingers;
		}

		public override bool IsValidChord(Chord chord)
		{
			if (!_AssignFingers)
				return true;

			byte notesInChord = 0;
			byte lowestFretNo = 255;
			byte fn;

			for (byte i = 0; i < chord.ChordedNotes.Length; ++i)
			{
				fn = chord.ChordedNotes[i].Fret.FretNumber;

				if (fn > 0)
				{
					++notesInChord;

					if (fn < lowestFretNo)
						lowestFretNo = fn;
				}
			}
			
				// chord is an open chord, so no need to assign fingers to any notes

			if (lowestFretNo == 255)
				return true;

			bool barred = true;
			byte firstValid = 0;
			byte firstEmpty = 1;
			byte secondValid = 2;
			byte state = firstValid; 

			// Counts down with a byte that stops on wrapping past 0. The chord counts as barred
			// unless an open course is followed by another fretted one; frets 0,3,2,0,1,0 by
			// course are not barred, since course 4 is fretted, 3 open and 2 fretted.
			for (byte i = (byte)(chord.ChordedNotes.Length - 1); i != 255; --i)
			{
				fn = chord.ChordedNotes[i].Fret.FretNumber;
				
				if (state == firstValid)
				{
					if (fn > 0)
						state = firstEmpty;
				}
				else if (state == firstEmpty)
				{
					if (fn == 0)
						state = secondValid;
					else if (fn == lowestFretNo)
						continue;
				}
				else if (state == secondValid)
				{
					if (fn > 0)
					{
						barred = false;
						break;
					}
				}
			}

			// All notes at the lowest fret take finger 1 and higher frets take 2 to 4 by fret then
			// course, e.g. 1,3,3,2,1,1 gives 1,3,4,2,1,1; needing a fifth finger fails.
			if (barred)
			{
				chord.IsBarred = true;
				
				byte finger = 2;
				byte fretCounter = lowestFretNo;
				byte notesCounter = 0;
				
				while (notesCounter < notesInChord)
				{
					for (byte i = 0; i < chord.ChordedNotes.Length; ++i)
					{
						fn = chord.ChordedNotes[i].Fret.FretNumber;
						
						if (fn == fretCounter)
						{
							if (fn == lowestFretNo)
							{
								chord.ChordedNotes[i].Finger = 1;
								++notesCounter;
							}
							else
							{
								if (finger == 5)
									return false;
								
								chord.ChordedNotes[i].Finger = finger++;
								++notesCounter;
							}
						}
					}
					
					++fretCounter;
				}
			}
			else
			{
				// Each fretted note takes the next finger from 1 by fret then course, so
				// 0,3,2,0,1,0 gets 3, 2 and 1 on courses 1, 2 and 4.
				chord.IsBarred = false;
				
				byte fretCounter = lowestFretNo;
				byte finger = 1;
				byte notesCounter = 0;
				
				while (notesCounter < notesInChord)
				{
					for (byte i = 0; i < chord.ChordedNotes.Length; ++i)
					{
						fn = chord.ChordedNotes[i].Fret.FretNumber;
						
						if (fn == fretCounter)
						{
							if(finger == 5)
								return false;

							chord.ChordedNotes[i].Finger = finger++;
							++notesCounter;
						}
					}
					
					++fretCounter;
				}
			}

			return true;
		}
	}
}
