/*
 * Wraps two Windows calls: playing a WAV file through winmm.dll and logging the user off through
 * user32.dll.
 */
using System;
using System.Runtime.InteropServices;

namespace ExecuteManager
{
	public class WinAPI
	{
        #region consts
        public const uint SND_FILENAME  = 0x00020000;
        public const uint SND_ASYNC     = 0x0001;
        public const uint EWX_LOGOFF = 0x00000000;
        #endregion

        #region DLL_IMPORT

        [DllImport("winmm.dll", SetLastError = true)]   
        private static extern bool PlaySound(string pszSound, UIntPtr hmod, uint fdwSound);
        
        [DllImport("user32.dll")]
        private static extern bool ExitWindowsEx(uint uFlags, uint dwReason);

        #endregion

        public static bool PlaySound(string fileName)
        {
            // SND_FILENAME makes the string a file path, and SND_ASYNC returns at once while the
            // sound plays.
            return PlaySound(fileName, UIntPtr.Zero, SND_FILENAME | SND_ASYNC);
        }

        public static bool LogOff()
        {
            // Flag 0 requests a log-off, with reason code 0.
            return ExitWindowsEx(EWX_LOGOFF, 0);
        }
    }
}
