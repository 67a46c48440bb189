/*
 * Wraps one BGM entry so a comic script can hold it and later release it.
 */
using UnityEngine;
using static Define;

public class ScriptBGM
{
    public BGM BGMData;
}
