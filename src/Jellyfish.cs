/*
 * Swims across the play area with the same edge-to-edge movement as the gold creature, using its
 * own speed setting. On its first hit it plays the pop animation on img00 and passes its world
 * position to PlayerManager.AddBubble_Jellyfish. InitJellyfish must run before Update; until then
 * the end point is the origin.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MathHelper;

using GameDataEditor;
using UnityEngine.UI;

public class Jellyfish : MonoBehaviour 
{
	private int    nLife         = 1;
	private bool   bRight        = false;

	public Image img00;
	public Image img01;
	public Image img02;

	private Vector3 vEndPosition = new Vector3();
	private static float MinPosition   = -250.0f;
	private static float MaxPosition   =  420.0f;
	private static float PositionX     =  650.0f;

	public void InitJellyfish(bool _bRight)
	{
		bRight = _bRight;

		if( bRight )
		{
			// Mirrors the sprite so it faces left while it travels from +650 to -650.
			transform.Rotate(new Vector3(0, 180, 0));
			transform.localPosition = new Vector3(PositionX, UnityEngine.Random.Range(MinPosition, MaxPosition), 0);
			vEndPosition     = new Vector3(-PositionX, UnityEngine.Random.Range(MinPosition, MaxPosition), 0);
		}
		else
		{
			transform.localPosition = new Vector3(-PositionX, UnityEngine.Random.Range(MinPosition, MaxPosition), 0);
			// The start y and end y are drawn separately, so the path is usually diagonal.
			vEndPosition     = new Vector3(PositionX, UnityEngine.Random.Range(MinPosition, MaxPosition), 0);
		}
	}

	void Update() 
	{
		transform.localPosition 		  = Vector3.MoveTowards (transform.localPosition, vEndPosition, Time.deltaTime * GlobalData.fJellyfishMoveSpeed);

		float dist = Vector2.Distance(transform.localPosition, vEndPosition);
		// The object is removed within 10 units of the end point, measured on x and y only.
		if (dist < 10.0f) {
			Destroy(this.gameObject);
		}
	}

	public void CollisionBubble()
	{
		// 꺠지는 부분
		if(nLife == 1)
		{
			StartCoroutine( HideJellyfish(1.0f) );
			// Setting life to zero before the handoff makes any later hit do nothing, so only one
			// bubble is added.
			nLife = 0;
			PlayerManager.Instance.AddBubble_Jellyfish(this.transform.position);
		}
	}

	IEnumerator HideJellyfish (float _fTime)
	{
		yield return StartCoroutine (SpriteAnimationRoutine (SABubble.BubblePop, img00));
		img00.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
	}

	public int GetLife()
	{
		return nLife;
	}


	//================================================================================================
	// "SA" Functions
	//================================================================================================

	IEnumerator
	SpriteAnimationRoutine (SABubble _eSpriteAnimationName, Image _Image)
	{
		SpriteChunk sprChunk_ = SADataTable.Instance.GetSpriteAnimation (_eSpriteAnimationName);

		float fTime_ = 0.0f;
		// Frame 0 is used only as a null check. Frames advance whenever the accumulated time
		// reaches DelayTime, and the leftover time carries over. The loop ends at
		// GetAnimationCount, after which the caller hides the image.
		int nFrame_ = 0;
		Sprite SprImage_ = sprChunk_.GetAnimationFrame (nFrame_);

		while (SprImage_ != null)
		{
			fTime_ += Time.deltaTime;
			if (fTime_ >= sprChunk_.DelayTime)
			{
				fTime_ -= sprChunk_.DelayTime;
				++nFrame_;
				if (sprChunk_.GetAnimationCount () == nFrame_) { break; }
				SprImage_ = sprChunk_.GetAnimationFrame (nFrame_);
				_Image.sprite = SprImage_;
				_Image.SetNativeSize ();
			}
			yield return null;
		}
	}
}
