/*
 * Matches renderers in two hierarchies by object name. _Get collects every MeshRenderer under
 * ToTree and FromTree, inactive ones included. It then drops targets that have no same-named
 * source and sorts both lists by name. _Move depends on those lists: it has MdlCopy give each
 * target its source's mesh and materials, and records the targets in MoveList.
 */
using UnityEngine;
using System.Collections.Generic;

public class MdlCopyTree : MonoBehaviour 
{
    public MdlCopy mMdlCopy;
    public List<MeshRenderer> ToMeshTree = new List<MeshRenderer>();
    public List<MeshRenderer> FromMeshTree = new List<MeshRenderer>();

    public List<GameObject> MoveList = new List<GameObject>();

    public GameObject FromTree;
    public GameObject ToTree;

    void _Get()
	{
        ToMeshTree.Clear();
        FromMeshTree.Clear();
        MoveList.Clear();

        {
            MeshRenderer[] a = ToTree.transform.GetComponentsInChildren<MeshRenderer>(true);
            ToMeshTree.AddRange(a);
        }

        {
            MeshRenderer[] a = FromTree.transform.GetComponentsInChildren<MeshRenderer>(true);
            FromMeshTree.AddRange(a);
        }

        for (int i = 0; i < ToMeshTree.Count; i++)
        {
            if (IsName(ToMeshTree[i].name) == false)
            {
                // Decrementing i after RemoveAt re-checks the element that shifted into slot i.
                ToMeshTree.RemoveAt(i);
                i--;
            }
        }


        ToMeshTree.Sort(delegate (MeshRenderer x, MeshRenderer y)
        {
            return Sort(x, y);
        });


        FromMeshTree.Sort(delegate (MeshRenderer x, MeshRenderer y)
        {
            return Sort(x, y);
        });


    }

    bool IsName( string _name )
    {
        return Search( _name ) != null ;
    }

    int Sort(MeshRenderer x, MeshRenderer y)
    {
        return x.name.CompareTo(y.name);
    }

    void _Move()
    {
        MoveList.Clear();
        for (int i = 0; i < ToMeshTree.Count; i++)
        {
            MeshRenderer f = Search(ToMeshTree[i].name);
            if (f != null)
            {
                // MdlCopy.Move returns true, so every target with a match is added.
                if( mMdlCopy.Move(f.gameObject, ToMeshTree[i].gameObject) == true )
                {
                    MoveList.Add( ToMeshTree[i].gameObject );
                }
            }
        }
    }

    /// <summary>
    /// A linear scan that returns the first source with exactly this name. With duplicate names,
    /// the later ones are never matched.
    /// </summary>
    MeshRenderer Search(string _name)
    {
        for (int i = 0; i < FromMeshTree.Count; i++)
        {
            if (FromMeshTree[i].name.CompareTo(_name) == 0)
            {
                return FromMeshTree[i];
            }
        }

        return null;
    }
}
