/*
 * Rejects a chord unless every non-optional note from Theory.GetChordNotes sounds on some course;
 * extra notes are allowed. Initialize must run first, since IsValidChord reads that array.
 */
namespace ChordGuru
{
	public class FullChordRule : BaseRule
	{
		protected Note[] _ChordTypeNotes = null;
		
		public FullChordRule()
		{
		}

		public override void Initialize(Instrument instrument, Note key,
			ChordType type)
		{
			_ChordTypeNotes = Theory.GetChordNotes(key, type);
		}

		public override bool IsValidChord(Chord c)
		{
			for (int i = 0; i < _ChordTypeNotes.Length; ++i)
			{
				if (!_ChordTypeNotes[i].Optional)
				{
					bool notePresent = false;
					
					for (int j = 0; j < c.ChordedNotes.Length; ++j)
					{
						if (c.ChordedNotes[j].Fret.Note == _ChordTypeNotes[i])
						{
							notePresent = true;
							break;
						}
					}
					
					if (!notePresent)
						return false;
				}
			}
			
			return true;
		}
	}
}
