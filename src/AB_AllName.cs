/*
 * Wraps a loaded AssetBundle with a lowercase list of its asset names. Each name has its folder
 * path and its .bytes and .ogg extensions removed, so Search can test a bare file name. A null
 * bundle leaves the list null, and Search then returns false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Define;
public class AB_AllName
{
    public AssetBundle AB;
    public string[] AllName;

    public AB_AllName(AssetBundle ab)
    {
        AB = ab;

        if (AB == null)
        {
            return;
        }

        AllName = AB.GetAllAssetNames();

        for (int i = 0; i < AllName.Length; i++)
        {
            // Worked example: for "assets/data/Voice01.ogg" the last slash is at 11, so a = 12,
            // which leaves "voice01" after the replacements and lowercasing.
            int a = AllName[i].LastIndexOf("/") + 1;
            AllName[i] = AllName[i].Remove(0, a);

            AllName[i] = AllName[i].Replace(".bytes", "");
            AllName[i] = AllName[i].Replace(".ogg", "");

            AllName[i] = AllName[i].ToLower();
        }
    }

    public void Unload(bool flg)
    {
        if (AB != null)
        {
            AB.Unload(flg);
        }
    }

    public bool Search(string file_name)
    {
        if (AllName == null)
        {
            return false;
        }
        file_name = file_name.ToLower();

        for (int i = 0; i < AllName.Length; i++)
        {
            if (AllName[i].CompareTo(file_name) == 0)
            {
                return true;
            }
        }

        return false;
    }
}
