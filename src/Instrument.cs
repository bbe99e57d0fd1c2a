/*
 * Describes a fretted instrument whose Courses and Tuning are kept in step: setting either
 * rebuilds the other when course counts differ, or copies notes across in place. The Courses
 * getter builds courses from the tuning when none exist yet.
 */
namespace ChordGuru
{
  public sealed class Instrument
  {
    public string Name;
    public byte FretCount;
    public byte MaxSpread = 4;

    private Course[] _Courses = null;
    private Tuning _Tuning = null;

    public Instrument()
    {
    }

    public Instrument(string name, byte fretCount, byte numberOfCourses)
    {
      Name = name;
      FretCount = fretCount;
      Course[] courses = new Course[numberOfCourses];
      for (byte i = 0; i < courses.Length; ++i)
        courses[i] = new Course(i, Note.C);
      Courses = courses;
    }

    public Instrument(string name, byte fretCount, Course[] courses)
    {
      Name = name;
      FretCount = fretCount;
      Courses = courses;
    }

    /// <summary>
    /// The given Tuning object is not stored; the Courses setter builds a new Tuning from the
    /// course notes, and FretCount stays 0.
    /// </summary>
    public Instrument(string name, Tuning tuning)
    {
      Name = name;
      Course[] courses = new Course[tuning.Notes.Length];
      for (byte i = 0; i < courses.Length; ++i)
      {
        courses[i] = new Course(i, tuning.Notes[i]);
      }
      Courses = courses;
    }

    public Course[] Courses
    {
      get
      {
        if (_Courses == null)
        {
          Course[] courses = new Course[_Tuning.Notes.Length];
          
          for (byte i = 0; i < _Tuning.Notes.Length; ++i)
          {
            courses[i] = new Course(i, _Tuning.Notes[i]);
          }
          
          _Courses = courses;
        }

        return _Courses;
      }
      
      set
      {
        _Courses = value;

        // The in-place branch writes into the existing Tuning's Notes array, so any other holder
        // of that Tuning sees the change.
        if(_Tuning == null || _Courses.Length != _Tuning.Notes.Length)
        {
          Note[] notes = new Note[_Courses.Length];
        
          for(byte i = 0; i < _Courses.Length; ++i)
          {
            notes[i] = _Courses[i].Note;
          }
        
          _Tuning = new Tuning(notes);
        }
        else
        {
          for(byte i = 0; i < _Courses.Length; ++i)
          {
            _Tuning.Notes[i] = _Courses[i].Note;
          }
        }
      }
    }

    public Tuning Tuning
    {
      get
      {
        return _Tuning;
      }

      set
      {
        _Tuning = value;

        // Rebuilt courses are numbered by index with StartingFret 0; in the in-place branch
        // existing courses keep their numbers and starting frets and only their notes change.
        if(_Courses == null || _Courses.Length != _Tuning.Notes.Length)
        {
          _Courses = new Course[_Tuning.Notes.Length];
          
          for(byte i = 0; i < _Courses.Length; ++i)
          {
            _Courses[i] = new Course(i, _Tuning.Notes[i]);
          }
        }
        else
        {
          for(byte i = 0; i < _Courses.Length; ++i)
          {
            _Courses[i].Note = _Tuning.Notes[i];
          }
        }
      }
    }
  }
}
