/*
 * Holds static helpers for the UI. LaunchHelp opens the help page in the browser through the
 * native CreateProcess call. VerifyRegistration checks a code against a fixed list. The DrawLeft,
 * DrawCentered and DrawRight label helpers place text in a box; each one has a second overload
 * that first draws a shadow copy one pixel right and down, then draws the foreground text on top.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace ChordGuru {
    public class Util {

        private Util() {}


        /// <summary>
        /// Bound to coredll, the Windows CE system library, so this call works only on that
        /// platform.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("coredll.Dll", EntryPoint="CreateProcess")]
		private static extern int CreateProcess(
            string strImageName, 
            string strCmdLine, 
            IntPtr pProcessAttributes, 
            IntPtr pThreadAttributes, 
            int bInheritsHandle, 
            int dwCreationFlags, 
            IntPtr pEnvironment, 
            IntPtr pCurrentDir,  
            byte[] bArray, 
            ProcessInfo oProc);


		public static void LaunchHelp() {
			ProcessInfo pr = new ProcessInfo();
            // The help file path is built from Prefs.AppPath, with backslashes turned into forward
            // slashes so it forms a file URL.
            CreateProcess("iexplore.exe",
				"file://" + Prefs.AppPath.Replace("\\", "/") + "/ChordGuruHelp.html",
				IntPtr.Zero,
				IntPtr.Zero,
				0,
				0,
				IntPtr.Zero,
				IntPtr.Zero,
				new byte[128], pr);
		}


        /// <summary>
        /// Verification codes.
        /// </summary>
        static string[] _RegCodes = new string[] {"<REGISTRATION_CODE_01>",
            "<REGISTRATION_CODE_02>","<REGISTRATION_CODE_03>","<REGISTRATION_CODE_04>",
            "<REGISTRATION_CODE_05>","<REGISTRATION_CODE_06>","<REGISTRATION_CODE_07>",
            "<REGISTRATION_CODE_08>","<REGISTRATION_CODE_09>","<REGISTRATION_CODE_10>",
            "<REGISTRATION_CODE_11>","<REGISTRATION_CODE_12>","<REGISTRATION_CODE_13>",
            "<REGISTRATION_CODE_14>","<REGISTRATION_CODE_15>","<REGISTRATION_CODE_16>",
            "<REGISTRATION_CODE_17>","<REGISTRATION_CODE_18>","<REGISTRATION_CODE_19>",
			"<REGISTRATION_CODE_20>"};

        /// <summary>
        /// Needs an exact, case-sensitive match with one entry; a null code matches none and
        /// returns false.
        /// </summary>
        static public bool VerifyRegistration(string code) {
            foreach (string rc in _RegCodes) {
                if (code == rc) {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Centers the text vertically in the box: top 48, height 20 and text height 14 give y =
        /// round(48 + 3) = 51.
        /// </summary>
        static public void DrawLeftLabel(Graphics g, Font font, Brush brush, string text, int left, int top, int width, int height) {
            SizeF txtSize = g.MeasureString(text, font);
            g.DrawString(text, font, brush, left, (int) Math.Round(top + ((height - txtSize.Height) / 2.0f)));
        }
        static public void DrawLeftLabel(Graphics g, Font font, Brush shadowBrush, Brush foreBrush, string text, int left, int top, int width, int height) {
            SizeF txtSize = g.MeasureString(text, font);
            g.DrawString(text, font, shadowBrush, left + 1, (int)Math.Round(top + ((height - txtSize.Height) / 2.0f)) + 1);
            g.DrawString(text, font, foreBrush, left, (int) Math.Round(top + ((height - txtSize.Height) / 2.0f)));
        }


        /// <summary>
        /// Centers on both axes: left 8, width 224 and text width 100 give x = round(8 + 62) = 70.
        /// </summary>
        static public void DrawCenteredLabel(Graphics g, Font font, Brush brush, string text, int left, int top, int width, int height) {
            SizeF txtSize = g.MeasureString(text, font);
            g.DrawString(text, font, brush, (int) Math.Round(left + ((width - txtSize.Width) / 2.0f)), (int)Math.Round(top + ((height - txtSize.Height) / 2.0f)));
        }
        static public void DrawCenteredLabel(Graphics g, Font font, Brush shadowBrush, Brush foreBrush, string text, int left, int top, int width, int height) {
            SizeF txtSize = g.MeasureString(text, font);
            g.DrawString(text, font, shadowBrush, (int)Math.Round(left + ((width - txtSize.Width) / 2.0f)) + 1, (int)Math.Round(top + ((height - txtSize.Height) / 2.0f)) + 1);
            g.DrawString(text, font, foreBrush, (int) Math.Round(left + ((width - txtSize.Width) / 2.0f)), (int)Math.Round(top + ((height - txtSize.Height) / 2.0f)));
        }


        /// <summary>
        /// Right-aligns the text to left + width: left 8, width 164 and text width 100 give x = 72.
        /// Text wider than the box starts left of the left edge.
        /// </summary>
        static public void DrawRightLabel(Graphics g, Font font, Brush brush, string text, int left, int top, int width, int height) {
            SizeF txtSize = g.MeasureString(text, font);
            g.DrawString(text, font, brush, (int) Math.Round(left + width - txtSize.Width), (int)Math.Round(top + ((height - txtSize.Height) / 2.0f)));
        }
        static public void DrawRightLabel(Graphics g, Font font, Brush shadowBrush, Brush foreBrush, string text, int left, int top, int width, int height) {
            SizeF txtSize = g.MeasureString(text, font);
            g.DrawString(text, font, shadowBrush, (int)Math.Round(left + width - txtSize.Width) + 1, (int)Math.Round(top + ((height - txtSize.Height) / 2.0f)) + 1);
            g.DrawString(text, font, foreBrush, (int) Math.Round(left + width - txtSize.Width), (int)Math.Round(top + ((height - txtSize.Height) / 2.0f)));
        }
	}

	/// <summary>
	/// Sequential layout, so the four ints marshal in the same order as the native
	/// process-information structure that CreateProcess fills.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class ProcessInfo {
		public int Process;
		public int Thread;
		public int ProcessID;
		public int ThreadID;
		public ProcessInfo() {
		}
	}
}
