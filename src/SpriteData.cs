/*
 * Holds serializable data for frame animations. Each SpriteChunk stores its frames under an
 * SABubble name, together with delay and loop settings. SpriteChunkList groups chunks under a
 * title so they can be filled in from serialized data. Of the chunk fields, only IsPlaying can be
 * changed from code.
 */
using System.Collections.Generic;

// This class contains all animation sprites 
// So maybe easier to change image 
// Just re-take all chunk in folder and assign

[System.Serializable]
public class SpriteChunk
{
	[UnityEngine.SerializeField] private SABubble animationName;
	[UnityEngine.SerializeField] private bool isPlaying;
	[UnityEngine.SerializeField] private float delayTime;
	[UnityEngine.SerializeField] private bool loop;
	[UnityEngine.SerializeField] private List<UnityEngine.Sprite> animationList;

	#region Getter
	public bool Loop
	{
		get{ return loop; }
	}

	public float DelayTime
	{
		get{ return delayTime; }
	}

	public bool IsPlaying
	{
		get{ return isPlaying; }
        set { isPlaying = value; }
	}

	public SABubble AnimationName
	{
		get{ return animationName; }
	}

	/// <summary>
	/// A frame at or past the count returns null instead of throwing, but a negative frame still
	/// throws.
	/// </summary>
	public UnityEngine.Sprite GetAnimationFrame(int frame)
	{
		if (frame >= animationList.Count)
		{
			return null;
		}
		return animationList[frame];
	}

	public int GetAnimationCount()
	{
		return animationList.Count;
	}
	#endregion
}

[System.Serializable]
public class SpriteChunkList
{	
	[UnityEngine.SerializeField] private string title;
	[UnityEngine.SerializeField] private List<SpriteChunk> spriteChunkDataList;
	
	public string Title
	{
		get{ return title; }
	}
	
	/// <summary>
	/// Returns the stored list itself, so changes made by callers alter this object's chunks.
	/// </summary>
	public List<SpriteChunk> SpriteChunkDataList
	{
		get{ return spriteChunkDataList; }
	}
}
