/*
 * Pairs a course with the note sounded and the fret number it is played at.
 */
namespace ChordGuru
{
	public class Fret
	{
		public Course Course;
		public Note Note;
		public byte FretNumber;
		
		public Fret()
		{
		}

		public Fret(Course course, Note note, byte fretNo)
		{
			Course = course;
			Note = note;
			FretNumber = fretNo;
		}
	}
}
