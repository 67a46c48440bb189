/*
 * Writes a patch file with a version header and the application path in encoded form, and checks
 * such a path against the current one. The file layout is a 16-byte header, one random key byte,
 * seven random bytes, then a length and the encoded bytes. ReadEncryPath expects a reader already
 * past the first 24 bytes, with the key already read.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class Encry : MonoBehaviour {

    public int Ver = 0;
    public string from_path;

    [Button("Save", "保存")]
    public int _save = 0;
    public int Ana;
    public string out_path;
    public void Save() {
        SavePatchData(Ver);
    }
    
    public bool SavePatchData(int ver) {
        // With Ver 7 the file name ends in D5PatchSub007.dat under the application path.
        FileStream fs = File.Create(SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "/D5PatchSub" + ver.ToString("D3") + ".dat");
        BinaryWriter bw = new BinaryWriter(fs);

        string patch_str = "DEN5_PATCH" + ver.ToString("D3");
        // The 13-character text, such as DEN5_PATCH007, is padded with zero bytes to 16.
        byte[] patch_header_data = this.to_byte(patch_str, 16);

        bw.Write(patch_header_data);

        // Random.Range with ints excludes the upper bound, so the key lies between 3 and 249.
        byte analysis = (byte)UnityEngine.Random.Range(3, 250);
        bw.Write(analysis);
        byte[] dusty = new byte[7];
        for (int i = 0; i < 7; i++) {
            dusty[i] = (byte)UnityEngine.Random.Range(3, 250);
        }

        bw.Write(dusty);

        WriteEncryPath(bw, analysis);

        bw.Flush();
        bw.Close();
        fs.Close();
        return true;
    }
    public void WriteEncryPath(BinaryWriter bw, byte ana) {
        char[] str = SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath().ToCharArray();
        if (str != null) {
            // The char count is written as a 4-byte int, and the encoded byte count equals it.
            bw.Write(str.Length);
            byte[] com_out = this._Encry(str, ana);
            bw.Write(com_out);
        }
    }
    public static bool ReadEncryPath(BinaryReader br, byte ana) {
        int str_length = br.ReadInt32();
        if (str_length <= 0) {
            return false;
        }
        // Any exception while reading, such as a stream that is too short, is swallowed and
        // reported as false.
        try {
            char[] decode_path = _Decry(br.ReadBytes(str_length), ana);
            if (decode_path != null) {
                char[] path = SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath().ToCharArray();
                // A match needs equal length and every char equal to the current application path.
                if (decode_path.Length != path.Length) {
                    return false;
                }
                for (int i = 0; i < path.Length; i++) {
                    if (decode_path[i] != path[i]) {
                        return false;
                    }
                }
                return true;
            }
        }
        catch {
        }
        return false;
    }
    byte[] to_byte(string str, int size) {
        return to_byte(str.ToCharArray(), size);
    }
    public static byte[] s_to_byte(string str, int size) {
        return to_byte(str.ToCharArray(), size);
    }
    /// <summary>
    /// Pads with zeros up to size, or grows to the string length when the string is longer; each
    /// char keeps only its low byte.
    /// </summary>
    static byte[] to_byte(char[] _str, int size) {
        if (_str.Length > size) {
            size = _str.Length;
        }

        byte[] result = new byte[size];
        for (int i = 0; i < size; i++) {
            if (i >= _str.Length) {
                break;
            }

            result[i] = (byte)_str[i];
        }

        return result;
    }

    byte[] _Encry(char[] p, byte analysis) {
        List<byte> encry = new List<byte>();
        for (int i = 0; i < p.Length; i++) {
            // Each char becomes 255 - (c + key) mod 256: with c 65 and key 10 the result is 180,
            // and _Decry computes 255 - 180 - 10 = 65, undoing it.
            encry.Add((byte)((byte)255 - ((byte)p[i] + analysis)));
        }
        return encry.ToArray();
    }
    /// <summary>
    /// Byte form of the same encoding, undone by _ByteDecry.
    /// </summary>
    public static byte[] _Encry(byte[] p, byte analysis) {
        List<byte> encry = new List<byte>();
        for (int i = 0; i < p.Length; i++) {
            encry.Add((byte)((byte)255 - ((byte)p[i] + analysis)));
        }
        return encry.ToArray();
    }

    static char[] _Decry(byte[] p, byte analysis) {
        List<char> encry = new List<char>();
        for (int i = 0; i < p.Length; i++) {
            encry.Add((char)(byte)((byte)255 - p[i] - analysis));
        }
        return encry.ToArray();
    }
    public  static byte[] _ByteDecry(byte[] p, byte analysis) {
        List<byte> encry = new List<byte>();
        for (int i = 0; i < p.Length; i++) {
            encry.Add((byte)((byte)255 - p[i] - analysis));
        }
        return encry.ToArray();
    }
}
