/*
 * Holds the open-string notes of an instrument, one per course, from an array or from a
 * space-separated string, and turns them back into that string form.
 */
using System;
using System.Text;

namespace ChordGuru {
    /// <summary>
    /// Container class for grouping related notes.
    /// </summary>
    public class Tuning {

        public Note[] Notes;

        #region c'tors
        public Tuning(params Note[] notes) {
            this.Notes = notes;
        }
        /// <summary>
        /// Each single-space-separated token goes to Note.Parse, so two spaces in a row produce an
        /// empty token.
        /// </summary>
        public Tuning(string s) {
            string[] noteStrings = s.Split(' ');
            this.Notes = new Note[noteStrings.Length];

            for (int i = 0; i < noteStrings.Length; i++) {
                this.Notes[i] = Note.Parse(noteStrings[i]);
            }
        }
        #endregion


        /// <summary>
        /// Joins the notes with single spaces, the same format the string constructor splits.
        /// </summary>
        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            for (byte i = 0; i < this.Notes.Length; i++) {
                if (i > 0) sb.Append(" ");
                sb.Append(this.Notes[i].ToString());
            }

            return sb.ToString();
        }
    }
}
