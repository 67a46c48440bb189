/*
 * Opens a device through the Windows MCI API from a Unity component. The open-parameter struct is
 * copied into unmanaged memory, sent with mciSendCommand, then copied back so fields the call
 * filled in are kept. The result code and its text are logged.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;

public class CDAudio : MonoBehaviour
{
    uint _err;
    SafeNativeMethods.MCI_OPEN_PARMS _parmsOpen;

    /// <summary>
    /// コンボボタン用のコードと、ボタンにつける名前
    /// ボタンを複数つけたくない時と、以下同様
    /// </summary>
    [Button("Open","open")]
    public int _open;

    const int BufferLength = 256;


    private void Open()
    {
        _parmsOpen.wDeviceID = 0;
        _parmsOpen.lpstrDeviceType = (IntPtr)516;

        IntPtr pParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(SafeNativeMethods.MCI_OPEN_PARMS)));
        Marshal.StructureToPtr(_parmsOpen, pParam, false);
        _err = SafeNativeMethods.mciSendCommand(0, 2051, 12288, pParam);


        Debug.LogError( _err+GetError(_err));

        // パラメーターを作り直す
        _parmsOpen = (SafeNativeMethods.MCI_OPEN_PARMS)Marshal.PtrToStructure(
            pParam, typeof(SafeNativeMethods.MCI_OPEN_PARMS));

        // 解放しなくては
        Marshal.FreeHGlobal(pParam);
    }



 
    private static string GetError(uint errCode)
    {
        // The same BufferLength sizes the builder and is passed as its length, so the native call
        // knows how much room it has.
        StringBuilder sb = new StringBuilder(BufferLength);
        SafeNativeMethods.mciGetErrorString(errCode, sb, (uint)BufferLength);
        return sb.ToString();
    }

}
