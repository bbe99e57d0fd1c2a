/*
 * Holds the application's preferences as static state and moves them between memory and XML files
 * in the executable's folder. LoadPrefs reads ChordGuru.prefs, copies the simple flags, and hands
 * the instruments, chordTypes and rules sections to their loaders. LoadThemes then reads every
 * *.theme file and picks the current theme, falling back to the first sorted one. SavePrefs
 * rebuilds the same element names from the in-memory arrays and Theory.Rules. LoadPrefs has to run
 * before anything reads CurrentTheme, Instruments or ChordTypes, because those stay null until
 * then.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace ChordGuru
{
	/// <summary>
	/// Every member is static and the private constructor blocks instances, so these fields are
	/// shared by every form in the process.
	/// </summary>
	public sealed class Prefs
	{
		// Container class which holds user preferences

		private Prefs() {}

		private static string VERSION = "1.0";
		/// <summary>
		/// This fallback folder is kept only when the static constructor cannot work out the
		/// executable's folder.
		/// </summary>
		private static string APP_PATH = @"\Program Files\ChordGuru";

		private static Instrument[] _Instruments;
		private static ChordType[] _ChordTypes;
		private static Theme[] _Themes;

		/// <summary>
		/// Only LoadInstruments sets this. If several instruments carry the "current" attribute,
		/// the last one wins. If none carries it, the earlier value stays.
		/// </summary>
		private static Instrument _LastCurrentInstrument;

		private static Theme _CurrentTheme;

		/// <summary>
		/// These defaults hold until a prefs file gives the matching element.
		/// </summary>
		private static bool _AssignFingers = true;
		private static bool _IsRegistered = false;
		private static bool _FlipHorizontal = true;
		private static bool _FlipVertical = true;
		private static string _RegCode = "";
		
		static Prefs()
		{
			try 
			{
				// CodeBase is a file URI, so Uri.LocalPath turns it into a file system path.
				// GetDirectoryName then strips the executable's name. Any failure leaves the
				// default APP_PATH in place.
				string path = new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath;
				APP_PATH = Path.GetDirectoryName(path);
			}
			catch (Exception) {}
		}
		
		public static string AppPath { get { return APP_PATH; } }

		public static bool AssignFingers { get { return _AssignFingers; } set { _AssignFingers = value; } }

		public static ChordType[] ChordTypes { get { return _ChordTypes; } set { _ChordTypes = value; } }
		public static Instrument[] Instruments { get { return _Instruments; } set { _Instruments = value; } }
		public static Theme[] Themes { get { return _Themes; } set { _Themes = value; } }

		public static Instrument LastCurrentInstrument { get { return _LastCurrentInstrument; } }

		public static Theme CurrentTheme { get { return _CurrentTheme; } set { _CurrentTheme = value; } }

		public static bool IsRegistered { get { return _IsRegistered; } set { _IsRegistered = value; } }

		public static string Version { get { return VERSION; } }

		public static bool FlipHorizontal { get { return _FlipHorizontal; } set { _FlipHorizontal = value; } }
		public static bool FlipVertical { get { return _FlipVertical; } set { _FlipVertical = value; } }
		public static string RegCode { get { return _RegCode; } set { _RegCode = value; } }

		/// <summary>
		/// Replaces the whole chord type array with one entry per chordType child element. Other
		/// element names are skipped.
		/// </summary>
		private static void LoadChordTypes(System.Xml.XmlNode top)
		{
			// chord types
			ArrayList ctArray = new ArrayList();

			foreach (XmlNode node in top.ChildNodes)
			{
				if (node.Name == "chordType")
				{
					ChordType ct = new ChordType();
					// Every chordType needs a name attribute. Without one, indexing the attribute
					// gives null and .Value throws, which aborts LoadPrefs.
					ct.Name = node.Attributes["name"].Value;
					foreach (XmlNode child in node.ChildNodes)
					{
						switch (child.Name)
						{
							case "notes":
								// Tokens must be split by single spaces. A doubled space makes an
								// empty token, and Byte.Parse throws on it. Example: "0 4 7 (10)"
								// gives Intervals {0,4,7,10} and OptFlags
								// {false,false,false,true}.
								string[] notes = child.InnerText.Split(' ');
								ct.Intervals = new byte[notes.Length];
								ct.OptFlags = new bool[notes.Length];
								for (int i = 0; i < notes.Length; i++)
								{
									if (notes[i].StartsWith("(") && notes[i].EndsWith(")"))
									{
										ct.OptFlags[i] = true;
										// Substring drops the two parentheses, so "(10)" parses as
										// 10.
										ct.Intervals[i] = Byte.Parse(notes[i].Substring(1, notes[i].Length - 2));
									} else
									{
										ct.OptFlags[i] = false;
										ct.Intervals[i] = Byte.Parse(notes[i]);
									}
								}
								break;
						}
					}

					ctArray.Add(ct);
				}
			}

			// The typed copy replaces the old array. An empty section gives an empty array, not
			// null.
			_ChordTypes = (ChordType[])ctArray.ToArray(typeof(ChordType));
		}

		/// <summary>
		/// Builds a new Instrument array from the instrument child elements, reading counts first
		/// and tuning in a second pass.
		/// </summary>
		private static void LoadInstruments(System.Xml.XmlNode top)
		{
			// instruments
			ArrayList iArray = new ArrayList();

			foreach (System.Xml.XmlNode node in top.ChildNodes)
			{
				if (node.Name == "instrument")
				{
					Instrument i = new Instrument();
					i.Name = node.Attributes["name"].Value;
					
					// Only the attribute's presence counts here, not its value.
					if(node.Attributes["current"] != null)
						_LastCurrentInstrument = i;

					foreach (System.Xml.XmlNode child in node.ChildNodes)
					{
						switch (child.Name)
						{
							case "frets":
								i.FretCount = Byte.Parse(child.InnerText);
								break;
							case "maxSpread":
								i.MaxSpread = Byte.Parse(child.InnerText);
								break;
							case "courses":
								// The course count sets the array length. Each course starts at
								// its index with Note.C and 0 until the tuning pass fills in
								// notes.
								Course[] tmpCourses = new Course[Int32.Parse(child.InnerText)];
								for (byte j = 0; j < tmpCourses.Length; j++)
									tmpCourses[j] = new Course(j, Note.C, 0);
								i.Courses = tmpCourses;
								break;
						}
					}

					// call after getting the number of courses
					foreach (System.Xml.XmlNode child in node.ChildNodes)
					{
						switch (child.Name)
						{
							case "tuning":
								// Any exception here is swallowed. That covers a bad tuning
								// string, a missing courses element, or fewer tuning notes than
								// courses. Courses not reached keep Note.C.
								try 
								{
									i.Tuning = new Tuning(child.InnerText);
									
									for (byte j = 0; j < i.Courses.Length; j++)
										i.Courses[j].Note = i.Tuning.Notes[j];
								}
								catch (Exception) {};
								break;		
						}
					}	

					iArray.Add(i);
				}
			}

			_Instruments = (Instrument[])iArray.ToArray(typeof(Instrument));
		}

		/// <summary>
		/// Reads ChordGuru.prefs from APP_PATH. A missing file makes FileMode.Open throw, and the
		/// exception reaches the caller.
		/// </summary>
		public static void LoadPrefs()
		{
			XmlDocument xmlDoc = new XmlDocument();

			string prefsFile = Path.Combine(APP_PATH, "ChordGuru.prefs");
			
			XmlTextReader reader = new XmlTextReader(new FileStream(prefsFile, FileMode.Open, FileAccess.Read));
			// With no resolver, no external DTD or entity is fetched while loading.
			reader.XmlResolver = null;
			
			// Load specified XML file into XML document and close file when done
			xmlDoc.Load (reader);
			reader.Close();

			string currentTheme = "";
			
			// Only the top-level "prefs" element is read. The XML declaration and comments fall
			// through the switch.
			foreach (System.Xml.XmlNode node in xmlDoc.ChildNodes)
			{
				switch (node.Name)
				{
					case "prefs":
						
						foreach (System.Xml.XmlNode child in node.ChildNodes)
						{
							switch (child.Name)
							{
								case "assignFingers":
									_AssignFingers = Boolean.Parse(child.InnerText);
									break;
								case "flipHorizontal":
									_FlipHorizontal = Boolean.Parse(child.InnerText);
									break;
								case "flipVertical":
									_FlipVertical = Boolean.Parse(child.InnerText);
									break;
								case "currentTheme":
									// The theme name is only held here, because themes are loaded
									// after this loop ends.
									currentTheme = child.InnerText;
									break;
								case "registrationCode":
									_RegCode = child.InnerText;
									// This only ever sets _IsRegistered to true. A failed check
									// leaves the earlier value.
									if(Util.VerifyRegistration(_RegCode))
										_IsRegistered = true;
									break;
						
				
								case "instruments":
									LoadInstruments(child);
									break;
				
								case "chordTypes":
									LoadChordTypes(child);
									break;

								case "rules":
									LoadRules(child);
									break;
							}
						}
						break;
				}
			}

			// themes
			LoadThemes(currentTheme);

			// The first theme in sorted order is the fallback. With no .theme files, _Themes is
			// empty and this index throws.
			if (_CurrentTheme == null)
				_CurrentTheme = _Themes[0];
		}

		/// <summary>
		/// Turns rules in Theory.Rules on or off by matching each rule element's name against the
		/// rule object's class name, without namespace. Names that match no rule are ignored. Rules
		/// missing from the file keep their current IsEnabled.
		/// </summary>
		public static void LoadRules(System.Xml.XmlNode top)
		{
			foreach (System.Xml.XmlNode node in top.ChildNodes)
			{
				if (node.Name == "rule")
				{
					string ruleType = node.Attributes["name"].Value;
					foreach (IRule item in Theory.Rules)
					{
						if (item.GetType().Name == ruleType)
						{
							// Boolean.Parse accepts "True" or "False" in any case, which is the
							// form SavePrefs writes.
							item.IsEnabled = Boolean.Parse(node.Attributes["enabled"].Value);
							break;
						}
					}					
				}
			}
		}

		/// <summary>
		/// Loads every *.theme file in APP_PATH into a sorted array. It sets _CurrentTheme when a
		/// theme's final name equals currentTheme. _CurrentTheme is not cleared first, so with no
		/// match an earlier value stays.
		/// </summary>
		public static void LoadThemes(string currentTheme)
		{
			DirectoryInfo di = new DirectoryInfo(APP_PATH);
			FileInfo[] themeFiles = di.GetFiles("*.theme");
			ArrayList themeArray = new ArrayList();

			for (int i = 0; i < themeFiles.Length; i++)
			{
				try 
				{
					Theme theme = new Theme();
					// Drops the six characters of ".theme", so "Ocean.theme" gives "Ocean". A name
					// element in the file overrides this.
					theme.Name = themeFiles[i].Name.Substring(0, themeFiles[i].Name.Length - 6);

					XmlDocument xmlDoc = new XmlDocument();
					XmlTextReader reader = new XmlTextReader(new FileStream(themeFiles[i].FullName, FileMode.Open, FileAccess.Read));
					reader.XmlResolver = null;
					
					// Load specified XML file into XML document and close file when done
					xmlDoc.Load ( reader );
					reader.Close();
					
					foreach (System.Xml.XmlNode node in xmlDoc.ChildNodes)
					{
						switch (node.Name)
						{
							case "theme":
								foreach (System.Xml.XmlNode child in node.ChildNodes)
								{
									switch (child.Name)
									{
										case "name":
											theme.Name = child.InnerText;
											break;
						
										case "bgImage":
											// Image paths are taken relative to APP_PATH, not to
											// the theme file's own location.
											theme.BackgroundImage = new Bitmap(Path.Combine(APP_PATH, child.InnerText));
											break;
						
										case "noteImage":
											theme.NoteImage = new Bitmap(Path.Combine(APP_PATH, child.InnerText));
											break;
						
										case "bgColor":
											string[] bgColors = child.InnerText.Split(',');
											// The text must be "r,g,b", as in "255,128,0". Fewer
											// than three parts, or a part outside 0 to 255,
											// throws.
											theme.BackgroundColor = Color.FromArgb(Int32.Parse(bgColors[0]), Int32.Parse(bgColors[1]), Int32.Parse(bgColors[2]));
											break;

										case "foreColor":
											string[] fgColors = child.InnerText.Split(',');
											theme.ForegroundColor = Color.FromArgb(Int32.Parse(fgColors[0]), Int32.Parse(fgColors[1]), Int32.Parse(fgColors[2]));
											break;

										case "shadowColor":
											string[] shColors = child.InnerText.Split(',');
											theme.ShadowColor = Color.FromArgb(Int32.Parse(shColors[0]), Int32.Parse(shColors[1]), Int32.Parse(shColors[2]));
											break;
									}
								}
								break;
						}
					}

					themeArray.Add(theme);

					// The match uses the name after any name element was applied. If several
					// themes match, the last file read wins.
					if (theme.Name == currentTheme)
						_CurrentTheme = theme;
				}
				catch (Exception)
				{
					// Rethrowing means one bad theme file stops the whole load, and _Themes keeps
					// its earlier value.
					throw;
				}
			}

			if (themeArray.Count > 0)
			{
				Theme[] themeList = (Theme[])themeArray.ToArray(typeof(Theme));
				// Sorting uses Theme's own comparison. LoadPrefs relies on this order for its
				// first-theme fallback.
				Array.Sort(themeList);
				_Themes = themeList;
			} else
				_Themes = new Theme[0];
		}

		/// <summary>
		/// Writes every preference back to ChordGuru.prefs using the element layout the loaders
		/// read. _CurrentTheme, _Instruments and _ChordTypes must all be non-null. The current
		/// instrument is picked by comparing with curInstrument.
		/// </summary>
		public static void SavePrefs(Instrument curInstrument)
		{
			StringBuilder sb = new StringBuilder();

			XmlDocument xmlDoc = new XmlDocument();

			XmlNode root = xmlDoc.CreateNode(XmlNodeType.Element, "prefs", "");

			XmlNode assignFingers = xmlDoc.CreateNode(XmlNodeType.Element, "assignFingers", "");
			assignFingers.InnerText = _AssignFingers.ToString();
			root.AppendChild(assignFingers);

			XmlNode flipHor = xmlDoc.CreateNode(XmlNodeType.Element, "flipHorizontal", "");
			flipHor.InnerText = _FlipHorizontal.ToString();
			root.AppendChild(flipHor);
			
			XmlNode flipVer = xmlDoc.CreateNode(XmlNodeType.Element, "flipVertical", "");
			flipVer.InnerText = _FlipVertical.ToString();
			root.AppendChild(flipVer);

			XmlNode curTheme = xmlDoc.CreateNode(XmlNodeType.Element, "currentTheme", "");
			curTheme.InnerText = _CurrentTheme.Name;
			root.AppendChild(curTheme);

			XmlNode regCode = xmlDoc.CreateNode(XmlNodeType.Element, "registrationCode", "");
			regCode.InnerText = _RegCode;
			root.AppendChild(regCode);

			// instruments
			XmlNode instsNode = xmlDoc.CreateNode(XmlNodeType.Element, "instruments", "");

			foreach (Instrument inst in _Instruments)
			{
				XmlNode instNode = xmlDoc.CreateNode(XmlNodeType.Element, "instrument", "");

				XmlAttribute instNameAttr = xmlDoc.CreateAttribute("name");
				instNameAttr.Value = inst.Name;
				instNode.Attributes.Append(instNameAttr);

				if (inst == curInstrument)
				{
					XmlAttribute instCurAttr = xmlDoc.CreateAttribute("current");
					instCurAttr.Value = "true";
					instNode.Attributes.Append(instCurAttr);
				}

				XmlNode courseCtNode = xmlDoc.CreateNode(XmlNodeType.Element, "courses", "");
				// Courses is written before tuning. The loader's two passes handle either order
				// anyway.
				courseCtNode.InnerText = inst.Courses.Length.ToString();
				instNode.AppendChild(courseCtNode);

				XmlNode fretCtNode = xmlDoc.CreateNode(XmlNodeType.Element, "frets", "");
				fretCtNode.InnerText = inst.FretCount.ToString();
				instNode.AppendChild(fretCtNode);

				XmlNode spreadNode = xmlDoc.CreateNode(XmlNodeType.Element, "maxSpread", "");
				spreadNode.InnerText = inst.MaxSpread.ToString();
				instNode.AppendChild(spreadNode);

				XmlNode tuningNode = xmlDoc.CreateNode(XmlNodeType.Element, "tuning", "");
				
				// One StringBuilder is reused, so it is cleared before each instrument's tuning
				// text.
				sb.Remove(0, sb.Length);
				for (int i = 0; i < inst.Courses.Length; i++)
				{
					if (i > 0) sb.Append(' ');
					// Notes are joined by single spaces. This is the text LoadInstruments later
					// passes to new Tuning.
					sb.Append(inst.Courses[i].Note.ToString());
				}
				
				tuningNode.InnerText = sb.ToString();
				instNode.AppendChild(tuningNode);
				
				instsNode.AppendChild(instNode);
			}

			root.AppendChild(instsNode);

			// chord types
			XmlNode chordsNode = xmlDoc.CreateNode(XmlNodeType.Element, "chordTypes", "");

			foreach (ChordType chord in _ChordTypes)
			{
				XmlNode chordNode = xmlDoc.CreateNode(XmlNodeType.Element, "chordType", "");

				XmlAttribute chordNameAttr = xmlDoc.CreateAttribute("name");
				chordNameAttr.Value = chord.Name;
				chordNode.Attributes.Append(chordNameAttr);

				XmlNode notesNode = xmlDoc.CreateNode(XmlNodeType.Element, "notes", "");
				sb.Remove(0, sb.Length);
				for (int i = 0; i < chord.Intervals.Length; i++)
				{
					if (i > 0) sb.Append(' ');
					// Wrapping flagged intervals in parentheses is the reverse of what
					// LoadChordTypes parses. For example, an optional 10 is written as "(10)".
					if (chord.OptFlags[i]) 
					{
						sb.Append('(');
						sb.Append(chord.Intervals[i].ToString());
						sb.Append(')');
					} else
					{
						sb.Append(chord.Intervals[i].ToString());
					}
				}
				notesNode.InnerText = sb.ToString();
				chordNode.AppendChild(notesNode);

				chordsNode.AppendChild(chordNode);
			}

			root.AppendChild(chordsNode);

			// rules
			XmlNode rulesNode = xmlDoc.CreateNode(XmlNodeType.Element, "rules", "");
			
			foreach (IRule rule in Theory.Rules)
			{
				XmlNode ruleNode = xmlDoc.CreateNode(XmlNodeType.Element, "rule", "");
				
				XmlAttribute ruleNameAttr = xmlDoc.CreateAttribute("name");
				// The class name is the key LoadRules matches on. bool.ToString writes "True" or
				// "False", which Boolean.Parse reads back.
				ruleNameAttr.Value = rule.GetType().Name;
				ruleNode.Attributes.Append(ruleNameAttr);

				XmlAttribute ruleEnabledAttr = xmlDoc.CreateAttribute("enabled");
				ruleEnabledAttr.Value = rule.IsEnabled.ToString();
				ruleNode.Attributes.Append(ruleEnabledAttr);

				rulesNode.AppendChild(ruleNode);
			}

			root.AppendChild(rulesNode);
			xmlDoc.AppendChild(root);
			
			string prefsFile = Path.Combine(APP_PATH, "ChordGuru.prefs");
			// The file is written as UTF-16, and any existing prefs file is overwritten.
			XmlTextWriter xmlFile = new XmlTextWriter (prefsFile, System.Text.Encoding.Unicode);
			xmlDoc.WriteTo(xmlFile);
			xmlFile.Close();
		}

	}
}
