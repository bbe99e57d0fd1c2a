/*
 * Holds a display theme's name, colors and images, plus drawing objects built from them. Brushes,
 * the pen and the three fonts are created on first access and cached for the theme's lifetime. The
 * three static NutPens are shared by every theme. CompareTo orders themes by Name, so sorting a
 * list of themes puts them in alphabetical order.
 */
using System;
using System.Drawing;

namespace ChordGuru {
    /// <summary>
    /// Container class for theme colors.
    /// </summary>
    public class Theme : IComparable {
        /// <summary>
        /// Used when drawing 1 thick pen strokes.
        /// </summary>
        public static Pen NutPen1 = new Pen(Color.Black);
        /// <summary>
        /// Used when drawing nuts and notes.
        /// </summary>
        public static Pen NutPen2 = new Pen(Color.DarkGray);
        /// <summary>
        /// Used when drawing hi-lighted nuts and notes.
        /// </summary>
        public static Pen NutPen3 = new Pen(Color.LightGray);

        /// <summary>
        /// Built from ForegroundColor on first read; changing ForegroundColor afterwards does not
        /// change the cached brush. ShadowBrush keeps the same rule for ShadowColor.
        /// </summary>
        private Brush _ForeBrush = null;
		public Brush ForeBrush {
			get {
				if (_ForeBrush == null) {
					_ForeBrush = new SolidBrush(this.ForegroundColor);
				}
				return _ForeBrush;
			}
		}


        private Brush _ShadowBrush = null;
		public Brush ShadowBrush {
			get {
				if (_ShadowBrush == null) {
					_ShadowBrush = new SolidBrush(this.ShadowColor);
				}
				return _ShadowBrush;
			}
		}


        private Pen _Pen = null;
		public Pen Pen {
			get {
				if (_Pen == null) {
					_Pen = new Pen(Color.Black);
				}
				return _Pen;
			}
		}


        /// <summary>
        /// Used as the sort key by CompareTo.
        /// </summary>
        public string Name = "";
        public Bitmap NoteImage = null;
        public Bitmap BackgroundImage = null;
        public Color BackgroundColor = Color.Blue;
        public Color ForegroundColor = Color.White;
		public Color ShadowColor = Color.Black;
        public int ShadowThickness = 1;

        private Font _SmallFont = null;
		public Font SmallFont {
			get {
				if (_SmallFont == null) {
					_SmallFont = new Font(System.Drawing.FontFamily.GenericSansSerif, 9, FontStyle.Regular);
				}
				return _SmallFont;
			}
		}


        private Font _BoldFont = null;
		public Font BoldFont {
			get {
				if (_BoldFont == null) {
					_BoldFont = new Font(System.Drawing.FontFamily.GenericSansSerif, 9, FontStyle.Bold);
				}
				return _BoldFont;
			}
		}


        private Font _LargeFont = null;
		public Font LargeFont {
			get {
				if (_LargeFont == null) {
					_LargeFont = new Font(System.Drawing.FontFamily.GenericSansSerif, 10, FontStyle.Bold);
				}
				return _LargeFont;
			}
		}


		#region IComparable Members
		/// <summary>
		/// The cast throws if o is not a Theme, and a null Name throws when it is compared.
		/// </summary>
		public int CompareTo(object o) {
			Theme th = (Theme)o;
			return this.Name.CompareTo(th.Name);
		}
		#endregion
	}
}
