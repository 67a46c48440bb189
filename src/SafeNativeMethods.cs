/*
 * Declares the winmm.dll Media Control Interface calls. mciSendCommand sends a command to a
 * device, mciGetErrorString turns its nonzero result into text, and MCI_OPEN_PARMS is the block
 * for an open command, passed through dwParam.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

/// <summary>
/// winmm の MCI 呼び出し
/// </summary>
internal static class SafeNativeMethods
{
    [DllImport("winmm.dll")]
    public static extern uint mciSendCommand(uint IDDevice, uint uMsg, uint fdwCommand, IntPtr dwParam);

    /// <summary>
    /// cchErrorText is the StringBuilder's capacity in characters.
    /// </summary>
    [DllImport("winmm.dll", CharSet = CharSet.Auto)]
    public static extern bool mciGetErrorString(uint fdwError, StringBuilder lpszErrorText, uint cchErrorText);

    [StructLayout(LayoutKind.Sequential)]
    public struct MCI_OPEN_PARMS
    {
        public IntPtr dwCallback;
        public uint wDeviceID;
        public IntPtr lpstrDeviceType;
        public IntPtr lpstrElementName;
        public IntPtr lpstrAlias;
    }
}
