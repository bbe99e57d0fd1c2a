/*
 * Finds every way to finger a chord on an instrument and ranks the results. FindChords sets up the
 * rules, lists the chord's notes, builds a fret-by-course grid of matching frets, and then lets
 * BuildChords search it depth-first. Each complete candidate passes through IsValidChord, which
 * asks each enabled rule in the _Rules array. Survivors are scored and sorted. The rules are
 * shared static state, so each search starts by calling InitializeRules with the current
 * instrument, key and type.
 */
using System;
using System.Collections;

namespace ChordGuru {
    /// <summary>
    /// Container class for all known theory, notes, chords, etc.
    /// </summary>
    public sealed class Theory {

        /// <summary>
        /// Built once on first access, in chromatic order from C, and the same array is returned
        /// each time after that.
        /// </summary>
        static private Note[] _Notes = null;
			static public Note[] AllNotes {
				get {
					if (_Notes == null) {
						Note[] notes = new Note[12];
						notes[0] = Note.C;
						notes[1] = Note.Db;
						notes[2] = Note.D;
						notes[3] = Note.Eb;
						notes[4] = Note.E;
						notes[5] = Note.F;
						notes[6] = Note.Gb;
						notes[7] = Note.G;
						notes[8] = Note.Ab;
						notes[9] = Note.A;
						notes[10] = Note.Bb;
						notes[11] = Note.B;
						_Notes = notes;
					}
					return _Notes;
				}
			}


        static private IRule[] _Rules = null;
        /// <summary>
        /// The rules are checked in this order, and IsValidChord stops at the first enabled rule
        /// that fails.
        /// </summary>
        static Theory() {
            _Rules = new IRule[5];
            _Rules[0] = new HalfStringsRule();
            _Rules[1] = new ContiguousNotesRule();
            _Rules[2] = new FullChordRule();
            _Rules[3] = new WithinSpreadRule();
            _Rules[4] = new FingerAssignmentRule();
        }
			static public IRule[] Rules {
				get {
					return _Rules;
				}
			}

        /// <summary>
        /// Increments the current note by a specified interval.
        /// </summary>
        static public Note AddInterval(Note note, byte interval) {
            // Wraps around the octave: a note of value 10 plus interval 3 gives (10 + 3) % 12 = 1.
            return new Note((byte)((note.Value + (interval % 12)) % 12));
        }


        /// <summary>
        /// Recursive search, one course per level. Each course is first tried muted (Note.X at fret
        /// 0), then at each grid fret whose note belongs to the chord. One Chord object is changed
        /// in place along the way, so a copy is stored with Clone when the last course is reached.
        /// If a course has two matching frets, it yields three choices, and the number of
        /// candidates is the product of these counts over all courses.
        /// </summary>
        static private void BuildChords(Note[] chordTypeNotes, Fret[,] grid,
                int curCourseNo, Course[] courses, byte fretCount, Chord chord,
                ArrayList chords) {
            chord.ChordedNotes[curCourseNo].Fret = new Fret(courses[curCourseNo], Note.X, 0);
            if (curCourseNo == (courses.Length - 1)) {
                if (IsValidChord(chord)) {
                    chords.Add(chord.Clone());
                }
            } else {
                BuildChords(chordTypeNotes, grid, curCourseNo + 1, courses, fretCount, chord, chords);
            }
            for (int fi = 0; fi < fretCount; fi++) {
                Fret fret = grid[fi, curCourseNo];
                if (fret != null && Theory.IsNoteInList(chordTypeNotes, fret.Note)) {
                    chord.ChordedNotes[curCourseNo].Fret = fret;
                    if (curCourseNo == (courses.Length - 1)) {
                        if (IsValidChord(chord)) {
                            chords.Add(chord.Clone());
                        }
                    } else {
                        BuildChords(chordTypeNotes, grid, curCourseNo + 1, courses, fretCount, chord, chords);
                    }
                }
            }
        }


        static public Chord[] FindChords(Instrument instrument, Note key, ChordType type) {
            // Set up all rules to use this particular type/key
            InitializeRules(instrument, key, type);


            // Get the applicable notes for this instrument and chord.
            Note[] chordTypeNotes = GetChordNotes(key, type);
            byte fretCount = instrument.FretCount;
            byte courseCount = (byte)instrument.Courses.Length;
            Note[] courseNotes = instrument.Tuning.Notes;


            // Populate the grid with valid frets.
            Fret[,] grid = new Fret[fretCount, courseCount];
            // The fret index is the number of semitones above the open note, so fret 0 holds the
            // open string's own note.
            for (byte fi = 0; fi < fretCount; fi++) {
                for (byte ci = 0; ci < courseCount; ci++) {
                    Note fretNote = AddInterval(courseNotes[ci], fi);
                    if (Theory.IsNoteInList(chordTypeNotes, fretNote)) {
                        grid[fi, ci] = new Fret(instrument.Courses[ci], fretNote, fi);
                    }
                }
            }

            // Let the farm work begin!!!
            ArrayList chordList = new ArrayList(200);
			// The search starts at course 0 with a fresh Chord that has one slot per course.
			BuildChords(chordTypeNotes, grid, 0, instrument.Courses, fretCount, new Chord(key, type, courseCount), chordList);


            Chord[] chordArray = (Chord[])chordList.ToArray(typeof(Chord));
            for (int i = 0; i < chordArray.Length; i++) {
                ScoreChord(chordArray[i]);
            }

            // The order comes from Chord's own comparison, which Array.Sort uses after every chord
            // has been given its Score.
            Array.Sort(chordArray);
            return chordArray;
        }


        /// <summary>
        /// Score grows with fret spread, muted and fretted courses, and how far up the neck the
        /// chord sits. Example: frets 0, 2, 2 and muted gives maxF 2 and minF 2, so the spread is
        /// 0; with 1 muted and 2 fretted the score is 0 + 5 + 12 + (2 + 3) * 6 = 47. Open and muted
        /// courses have fret 0, so they do not lower minF.
        /// </summary>
        static private void ScoreChord(Chord c) {
            byte minF = 255;
            byte maxF = 0;
            byte numOpen = 0;
            byte numFretted = 0;
            byte numMuted = 0;
            for (byte i = 0; i < c.ChordedNotes.Length; i++) {
                ChordedNote cn = c.ChordedNotes[i];
                byte fn = cn.Fret.FretNumber;

                if (fn > maxF) {
                    maxF = fn;
                }
                if ((fn > 0) && (fn < minF)) {
                    minF = fn;
                }

                if (cn.Fret.Note == Note.X) {
                    numMuted++;
                } else if (cn.Fret.FretNumber > 0) {
                    numFretted++;
                } else {
                    numOpen++;
                }
            }
            // With no fretted note the lowest fret counts as 0, as for the diagram's nut.
            if (minF == 255) {
                minF = 0;
            }
            byte fretSpread = (byte) (maxF - minF);

            c.Score = (fretSpread * 8) + (numMuted * 5) + (numFretted * 6) + ((minF + 3) * 6);
        }


        /// <summary>
        /// Marks each note Optional from the type's OptFlags at the same index, so Intervals and
        /// OptFlags must be the same length.
        /// </summary>
        static public Note[] GetChordNotes(Note key, ChordType type) {
            Note[] notes = new Note[type.Intervals.Length];
            for (int i = 0; i < notes.Length; i++) {
                notes[i] = AddInterval(key, type.Intervals[i]);
                notes[i].Optional = type.OptFlags[i];
            }
            return notes;
        }


        /// <summary>
        /// Informs all rules about the current key/chord type.
        /// </summary>
        static private void InitializeRules(Instrument instrument, Note key, ChordType type) {
            for (int i = 0; i < Theory._Rules.Length; i++) {
                Theory._Rules[i].Initialize(instrument, key, type);
            }
        }


		/// <summary>
		/// A linear scan that returns false for an empty list.
		/// </summary>
		static public bool IsNoteInList(Note[] notes, Note note) {
			for (int i = 0; i < notes.Length; i++) {
				if (note == notes[i]) {
					return true;
				}
			}
			return false;
		}
        

        /// <summary>
        /// Disabled rules are skipped, so with every rule disabled each candidate chord is
        /// accepted.
        /// </summary>
        static private bool IsValidChord(Chord c) {
            for (int i = 0; i < Theory._Rules.Length; i++) {
                if (Theory._Rules[i].IsEnabled && !Theory._Rules[i].IsValidChord(c)) {
                    return false;
                }
            }
            return true;
        }


        // c'tor
        private Theory() {}
    }
}
