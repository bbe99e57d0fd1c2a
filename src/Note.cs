/*
 * Holds a pitch class as a byte from 0 for C to 11 for B, with 255 as X, which marks no key or a
 * muted course. A shared static instance exists for each of these values. Parse and ToString
 * convert to and from the sharp and flat labels used by the main window. Equality compares Value,
 * so a new Note built from the same byte equals the static one.
 */
using System;

namespace ChordGuru {
	public class Note {
		public byte Value = _X;
		public bool Optional = false;

		private static readonly byte _C = 0;
		private static readonly byte _Db = 1;
		private static readonly byte _D = 2;
		private static readonly byte _Eb = 3;
		private static readonly byte _E = 4;
		private static readonly byte _F = 5;
		private static readonly byte _Gb = 6;
		private static readonly byte _G = 7;
		private static readonly byte _Ab = 8;
		private static readonly byte _A = 9;
		private static readonly byte _Bb = 10;
		private static readonly byte _B = 11;
		private static readonly byte _X = 255;

		public static readonly Note C = new Note(_C);
		public static readonly Note Db = new Note(_Db);
		public static readonly Note D = new Note(_D);
		public static readonly Note Eb = new Note(_Eb);
		public static readonly Note E = new Note(_E);
		public static readonly Note F = new Note(_F);
		public static readonly Note Gb = new Note(_Gb);
		public static readonly Note G = new Note(_G);
		public static readonly Note Ab = new Note(_Ab);
		public static readonly Note A = new Note(_A);
		public static readonly Note Bb = new Note(_Bb);
		public static readonly Note B = new Note(_B);
		public static readonly Note X = new Note(_X);

		public Note(byte val) {
			Value = val;
		}

		/// <summary>
		/// A null note equals only null; otherwise Value is compared on both operands.
		/// </summary>
		public static bool operator ==(Note n1, Note n2) {
			if (((object) n1 == null) || ((object) n2 == null)) {
				return ((object) n1 == (object) n2);
			}
			return (n1.Value == n2.Value);
		}
		public static bool operator !=(Note n1, Note n2) {
			return !(n1 == n2);
		}
		/// <summary>
		/// These byte overloads read Value directly, so the Note operand must not be null.
		/// </summary>
		public static bool operator ==(Note n,byte b) {
			return n.Value == b;
		}
		public static bool operator !=(Note n,byte b) {
			return n.Value != b;
		}
		public static bool operator ==(byte b,Note n) {
			return n.Value == b;
		}
		public static bool operator !=(byte b,Note n) {
			return n.Value != b;
		}

		/// <summary>
		/// Accepts a boxed byte as well as a Note, in line with the byte operators; any other type
		/// is unequal.
		/// </summary>
		public override bool Equals(object obj) {
			if (obj is byte) {
				return (this.Value == ((byte) obj));
			} else if (obj is Note) {
				return (this == ((Note) obj));
			} else {
				return false;
			}
		}

		/// <summary>
		/// Returning Value keeps the hashes equal for Notes that compare equal.
		/// </summary>
		public override int GetHashCode() {
			return Value;
		}

		/// <summary>
		/// Accepts a sharp, a flat or a combined spelling: "F#", "Gb" and "F#/Gb" all give Gb. Any
		/// other text, including lower case, gives X.
		/// </summary>
		public static Note Parse(string n) {
			switch (n) {
				case "C":
					return C;
				case "C#":
				case "Db":
				case "C#/Db":
					return Db;
				case "D":
					return D;
				case "D#":
				case "Eb":
				case "D#/Eb":
					return Eb;
				case "E":
					return E;
				case "F":
					return F;
				case "F#":
				case "Gb":
				case "F#/Gb":
					return Gb;
				case "G":
					return G;
				case "G#":
				case "Ab":
				case "G#/Ab":
					return Ab;
				case "A":
					return A;
				case "A#":
				case "Bb":
				case "A#/Bb":
					return Bb;
				case "B":
					return B;
				default :
					return X;
			}
		}

		/// <summary>
		/// Black keys get the combined label, so Db gives "C#/Db". X and any value outside 0 to 11
		/// give an empty string.
		/// </summary>
		public override string ToString() {
			if (Value == _C) {
				return "C";
			} else if (Value == _Db) {
				return "C#/Db";
			} else if (Value == _D) {
				return "D";
			} else if (Value == _Eb) {
				return "D#/Eb";
			} else if (Value == _E) {
				return "E";
			} else if (Value == _F) {
				return "F";
			} else if (Value == _Gb) {
				return "F#/Gb";
			} else if (Value == _G) {
				return "G";
			} else if (Value == _Ab) {
				return "G#/Ab";
			} else if (Value == _A) {
				return "A";
			} else if (Value == _Bb) {
				return "A#/Bb";
			} else if (Value == _B) {
				return "B";
			} else {
				return "";
			}
		}
	}
}
