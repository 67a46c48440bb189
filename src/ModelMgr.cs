/*
 * A ClassBase component that only holds a public list of strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelMgr : ClassBase {

	public List<string> ModelList = new List<string>();
}
