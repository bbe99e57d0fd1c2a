/*
 * Models one candidate fingering: a key and chord type, one ChordedNote per course pointing at the
 * fret played and finger used, a barre flag, and a Score. CompareTo orders chords by Score
 * ascending, and Clone gives a copy whose note slots can be replaced without touching the
 * original.
 */
using System;
using System.Text;

namespace ChordGuru
{
  public sealed class Chord: ICloneable, IComparable
  {
    public ChordType ChordType = null;
    public Note Key = Note.X;
    public ChordedNote[] ChordedNotes = new ChordedNote[0];
    public bool IsBarred = false;
    public int Score = 0;

    public Chord()
    {
    }

    public Chord(Note key, ChordType type)
    {
      Key = key;
      ChordType = type;
    }

    /// <summary>
    /// Each slot gets an empty ChordedNote whose Fret is still null, so a Fret must be set before
    /// ToString or a rule reads it.
    /// </summary>
    public Chord(Note key, ChordType type, byte numCourses)
    {
      Key = key;
      ChordType = type;
      ChordedNotes = new ChordedNote[numCourses];
      for (int i = 0; i < numCourses; ++i)
        ChordedNotes[i] = new ChordedNote();
    }

    /// <summary>
    /// New ChordedNote objects share the same Fret and finger, ChordType is shared too, and
    /// IsBarred and Score keep their defaults in the copy; the byte cast limits this to 255
    /// courses.
    /// </summary>
    public object Clone()
    {
      Chord newChord = new Chord(Key, ChordType, (byte)ChordedNotes.Length);
		
      for (int i = 0; i < ChordedNotes.Length; ++i)
      {
        ChordedNote note = ChordedNotes[i];
        newChord.ChordedNotes[i] = 
          new ChordedNote(note.Fret, note.Finger);
      }
		
      return newChord;
    }

    public int CompareTo(object o)
    {
      return Score.CompareTo(((Chord)o).Score);
    }

    public override string ToString()
    {
      bool first = true;
      StringBuilder sb = new StringBuilder();

      foreach (ChordedNote chordedNote in ChordedNotes)
      {
        if (first)
          first = false;
        else
          sb.Append(", ");
        sb.Append(chordedNote.Fret.Note.ToString());
        sb.Append(" (");
        sb.Append(chordedNote.Fret.FretNumber.ToString());
        sb.Append(")");
      }

      return sb.ToString();
    }
  }

  public class ChordedNote
  {
    public Fret Fret;
    public byte Finger;

    public ChordedNote()
    {
    }

    public ChordedNote(Fret fret)
    {
      Fret = fret;
    }

    public ChordedNote(Fret fret, byte finger)
    {
      Fret = fret;
      Finger = finger;
    }
  }

  /// <summary>
  /// Intervals and OptFlags are parallel: OptFlags[i] marks Intervals[i] optional, and the chord
  /// type editor reads both with the same index, so their lengths must match.
  /// </summary>
  public class ChordType
  {
    public string Name = "";
    public byte[] Intervals = new byte[0];
    public bool[] OptFlags = new bool[0];
    
    public ChordType()
    {
    }
    
    public ChordType(string name)
    {
      Name = name;
    }
  }
}
