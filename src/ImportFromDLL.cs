namespace BackupInfoParse
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The user32 calls with which Program finds the host program's window and sends it the
    /// result.
    /// </summary>
    public static class ImportFromDLL
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, string lParam);
    }
}
