/*
 * Serializable holder for a list of strings.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StaffNameData
{
	public List<string> StrList = new List<string>();
}
