/*
 * Scene singleton holding an inspector-filled list of SpriteChunk entries. The first instance to
 * wake claims Instance, and later copies destroy their GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

//! @class SADataTable
//! @brief spritechunk table
public class SADataTable : MonoBehaviour
{
    private static SADataTable s_Instance;
    public static SADataTable Instance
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

    [SerializeField]
    List<SpriteChunk> ListSA;

    /// <summary>
    /// Linear search that returns the first chunk whose AnimationName matches, or null when none
    /// does.
    /// </summary>
    public SpriteChunk GetSpriteAnimation(SABubble _eSpriteAnimationName)
    {
        for (int nIndex = 0; nIndex < ListSA.Count; ++nIndex)
        {
            if (ListSA[nIndex].AnimationName == _eSpriteAnimationName)
            {
                return ListSA[nIndex];
            }
        }
        return null;
    }
}
