/*
 * Holds one course of an instrument: its index, open note and starting fret, with unset fields
 * left at 0 and Note.C.
 */
namespace ChordGuru
{
  public class Course
  {
    public byte Number = 0;
    public byte StartingFret = 0;
    public Note Note = Note.C;

    public Course()
    {
    }

    public Course(byte number)
    {
      Number = number;
    }

    public Course(byte number, Note note)
    {
      Number = number;
      Note = note;
    }

    public Course(byte number, Note note, byte startingFret)
    {
      Number = number;
      Note = note;
      StartingFret = startingFret;
    }
	}
}
