/*
 * Scans message text for inline tags of the form <...>. The static ChkTag only skips one tag at a
 * given index, while ChkStr copies plain characters into dst until it meets a recognized tag.
 * ChkStr then records the tag's kind and arguments in a TagCmd and returns the index just past it,
 * so a caller can call again from there. Both methods share the static sub buffer.
 */
using UnityEngine;

public class Tag
{
	/// <summary>
	/// Shared by both methods and every instance; it holds only the last prefix compared.
	/// </summary>
	public static string sub;

	/// <summary>
	/// Skips only &lt;BR&gt;, &lt;TW#...&gt; and &lt;WAIT...&gt;, setting br only for &lt;BR&gt;
	/// and never clearing it. For "a&lt;BR&gt;b" at index 1, index becomes 5. A tag with no closing
	/// '&gt;' moves index to the end of str.
	/// </summary>
	public static bool ChkTag(string str, ref int index, ref bool br)
	{
		int n = str.Length;
		if ((index + 4 > n) || (str[index] != '<')) return false;

		sub = str.Substring(index, 4);
		if (sub == "<BR>") {
			index += 4;
			br = true;
			return true;
		}
		if (sub == "<TW#") {
			int p = str.IndexOf('>', index + 4);
			if (p != -1) {
				index = p + 1;
				return true;
			}
			else {
				index = str.Length;
				return true;
			}
		}
		if ((index + 5) > n) return false;
		sub = str.Substring(index, 5);
		if (sub == "<WAIT") {
			int p = str.IndexOf('>', index + 5);
			if (p != -1) {
				index = p + 1;
				return true;
			}
			else {
				index = str.Length;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Put is set to 1 for WAIT, 2 PAGE, 3 BR, 4 SHAKE, 5 TW, 6 colour start and 7 colour end. If
	/// no tag is found, every character from copy_pos is appended and copy_pos is returned, with t
	/// as Init left it.
	/// </summary>
	public int ChkStr(string all, ref string dst, int copy_pos, TagCmd t)
	{
		t.Init();
		int n = all.Length;
		// s is not advanced by the plain-character loop, so a tag's return value is built either
		// from p (a length added) or from the closing '>' position.
		int s = copy_pos;

		for (int p = s; p < n; p++) {
			// A '<' that starts no recognized tag is neither copied nor returned on; scanning just
			// moves on.
			if (all[p] != '<') {
				dst += all[p];
			}
			else {
				//----- 改行
				if ((p + 4) <= n) {
					sub = all.Substring(p, 4);
					if (sub == "<BR>") {
						s = p + 4;
						dst += '\n';
						t.Put = 3;
						return s;
					}

					if (sub == "<TW#") {
						int q = all.IndexOf('>', p + 5);
						// Put is set before the '>' search, so an unterminated TW tag still
						// reports 5.
						t.Put = 5;
						if (q != -1) {
							// The arguments are fixed-width: four characters at p+4 and four at
							// p+9. For "<TW#0012,0.50>" this gives Param 12 and FParam 0.5.
							string n1 = all.Substring(p + 4, 4);
							string n2 = all.Substring(p + 9, 4);
							t.Param = int.Parse(n1);
							t.FParam = float.Parse(n2);
							s = q + 1;
							return s;
						}
						else {
							s = n;
							return s;
						}
					}

					if (sub == "<FC#") {
						int q = all.IndexOf('>', p + 13);
						if (q != -1) {
							t.Put = 6;
							s = q + 1;
							// The colour tag writes a fixed marker into dst and keeps the nine
							// characters after "<FC#" in DstStr; "</FC>" below writes "[-]".
							dst += "[FF0000]";
							t.DstStr = all.Substring(p + 4, 9);
							return s;
						}
						else {
							// Unterminated WAIT, FC and SHAKE tags return n without setting Put,
							// which ends the caller's scan.
							s = n;
							return s;
						}
					}

				}

				//--------- WAIT
				if ((p + 5) <= n) {
					sub = all.Substring(p, 5);
					if (sub == "<WAIT") {
						int q = all.IndexOf('>', p + 5);
						if (q != -1) {
							// Three characters are read as the count, e.g. "<WAIT030>" gives Param
							// 30.
							string n1 = all.Substring(p + 5, 3);
							t.Put = 1;
							t.Param = int.Parse(n1);
							s = q + 1;
							return s;
						}
						else {
							s = n;
							return s;
						}
					}
					
					if (sub == "</FC>") {
						t.Put = 7;
						s = p + 5;
						dst += "[-]";
						return s;
					}
				}

				if ((p + 6) <= n) {
					sub = all.Substring(p, 6);
					if (sub == "<PAGE>") {
						s = p + 6;
						t.Put = 2;
						return s;
					}
				}

				if ((p + 7) <= n) {
					sub = all.Substring(p, 7);
					if (sub == "<SHAKE#") {
						int q = all.IndexOf('>', p + 7);
						if (q != -1) {
							// Four characters are read, e.g. "<SHAKE#0100>" gives Param 100.
							string n1 = all.Substring(p + 7, 4);
							t.Param = int.Parse(n1);
							t.Put = 4;
							s = q + 1;
							return s;
						}
						else {
							s = n;
							return s;
						}
					}
				}
			}
		}

		return s;
	}
}
