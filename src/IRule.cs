namespace ChordGuru {
    /// <summary>
    /// The base interface for rules.
    /// </summary>
    public interface IRule {
        /// <summary>
        /// Sets up any necessary state.
        /// </summary>
        void Initialize(Instrument instrument, Note key, ChordType type);

        /// <summary>
        /// Does the evaluation.
        /// </summary>
        bool IsValidChord(Chord c);

        /// <summary>
        /// Only enabled rules are consulted during the chord search. The rules form toggles this
        /// flag.
        /// </summary>
        bool IsEnabled {
            get;
            set;
        }
    }
}
