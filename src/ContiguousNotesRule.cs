/*
 * Accepts a chord only if its sounded courses form one unbroken run, with muted courses (Note.X)
 * only before or after it. A group is counted whenever a sounded course starts a run, so X,3,2,X
 * has one group and passes, while 3,X,2 reaches a second group at the last course and fails.
 */
namespace ChordGuru
{
	public class ContiguousNotesRule : BaseRule
	{
		public ContiguousNotesRule()
		{
		}

		public override void Initialize(Instrument instrument, Note key,
			ChordType type)
		{
		}

		public override bool IsValidChord(Chord c)
		{
			bool empty = false;
			bool wasEmpty = false;
			byte emptyGroups = 0;
			byte groups = 0;
			
			for (byte i = 0; i < c.ChordedNotes.Length; ++i)
			{
				empty = (c.ChordedNotes[i].Fret.Note == Note.X);
				
				if(i == 0)
				{
					if(empty)
						++emptyGroups;
					else
						++groups;
				}
				else
				{
					if(empty && !wasEmpty)
						++emptyGroups;
					
					if(wasEmpty && !empty)
						++groups;
				}
				
				if(groups > 1)
				{
					return false;
				}
				
				wasEmpty = empty;
			}
			
			return true;
		}
	}
}
