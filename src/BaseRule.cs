/*
 * Common base for chord filter rules; subclasses supply Initialize and IsValidChord, and all share
 * an IsEnabled switch that starts true.
 */
namespace ChordGuru
{
	public abstract class BaseRule : IRule
	{
		public abstract bool IsValidChord(Chord c);
		public abstract void Initialize(Instrument instrument, Note key, ChordType type);

		protected bool _IsEnabled = true;
		public bool IsEnabled
		{
			get
			{
				return _IsEnabled;
			}
			set
			{
				_IsEnabled = value;
			}
		}
	}
}
