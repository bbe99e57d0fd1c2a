/*
 * A chord rule that rejects chords whose sounded courses span too many frets for the instrument,
 * using the limit copied from the instrument when the search starts.
 */
namespace ChordGuru {
    /// <summary>
    /// A rule that ensures that no fret spans exceed
    /// the maximum size.
    /// </summary>
    public class WithinSpreadRule : BaseRule {

        protected byte _MaxSpread;

        public WithinSpreadRule() {
        }


        /// <summary>
        /// Refreshed for each search, so the limit follows the instrument passed to FindChords.
        /// </summary>
        public override void Initialize(Instrument instrument, Note key, ChordType type) {
            this._MaxSpread = instrument.MaxSpread;
        }


        /// <summary>
        /// Muted courses are ignored, but open strings count as fret 0. With MaxSpread 4, frets 0,
        /// 3 and muted pass because 3 &lt; 4, while a spread of exactly 4 fails. If every course is
        /// muted, 0 - 255 is negative, so the chord passes.
        /// </summary>
        public override bool IsValidChord(Chord c) {
            byte minF = 255;
            byte maxF = 0;
            for (int i = 0; i < c.ChordedNotes.Length; i++) {
                if (c.ChordedNotes[i].Fret.Note != Note.X) {
                    byte fn = c.ChordedNotes[i].Fret.FretNumber;
                    if (fn > maxF) {
                        maxF = fn;
                    }
                    if (fn < minF) {
                        minF = fn;
                    }
                }
            }

            return ((maxF - minF) < _MaxSpread);
        }
    }
}
