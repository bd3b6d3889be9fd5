/*
 * Scene singleton that keeps an inspector-filled list of bubble entries, each pairing a Sprite
 * with a BubbleType, and maps list index to type and back. The first instance to wake claims
 * Instance, and any later one destroys its GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

//! @class BubbleTable
//! @brief bubble data with file
public class BubbleDataTable : MonoBehaviour
{
	public List<BubbleData>		BubbleInfo = new List<BubbleData>();


    private static BubbleDataTable s_Instance;
    public static BubbleDataTable Instance
    {
        get
        {
            return s_Instance;
        }
    }

    public static bool IsInstance()
    {
        return (s_Instance) ? true : false;
    }

    void Awake()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

	public BubbleType GetIndextoType(int _nIndex)
	{
		return BubbleInfo[_nIndex].Type;
	}


	/// <summary>
	/// Linear search that returns the first index whose Type matches, or -1 when none does. If
	/// types repeat, later entries are never returned.
	/// </summary>
	public int GetTypeToIndex(BubbleType _Type)
	{
		for(int nIndex=0; nIndex<BubbleInfo.Count; ++nIndex)
		{
			if( GetIndextoType(nIndex) == _Type )
			{
				return nIndex;
			}
		}
		return -1;
	}
	
	public int GetTypeToIndex(int _nType)
	{
		return GetTypeToIndex((BubbleType)_nType);
	}
}

//! @class BubbleData
//! @brief element of BubbleDataTable
[System.Serializable]
public class BubbleData
{
	public Sprite			Sprite	= null;

	public BubbleType		Type	= BubbleType.NONE;
}
