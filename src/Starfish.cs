/*
 * Starfish piece carried by a starfish bubble. While attached, it plays a breed animation. When
 * its bubble drops, it swaps to the drop sprite, moves to the drop layer and falls until it passes
 * a check line, then plays the pop animation and destroys itself. Init must run before either
 * animation because it fetches the Image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Starfish : MonoBehaviour
{
	private Image myImage;

	private CircleCollider2D myCollider;

	public Sprite spriteDropImage;

	private bool DropFlag;

	private BubbleStarfish objParent;

	public void Init(BubbleStarfish _parent)
	{
		myImage = GetComponent<Image>();
		objParent = _parent;
	}

	public void StartBreedAnimation()
	{
		StartCoroutine(SpriteAnimationRoutine(SABubble.BreedStar, myImage));
	}

	public bool GetDropFlag()
	{
		return DropFlag;
	}

	public Bubble GetParentBubble()
	{
		return objParent;
	}

	public void DropStar()
	{
		DropFlag = true;
		myImage.sprite = spriteDropImage;
		base.transform.SetParent(GlobalData.objGameUIDropBubble.transform);
		StartCoroutine(DropCheckRoutine());
	}

	private IEnumerator DropCheckRoutine()
	{
		float fAccelY = 0f;
		float fGravity = Random.Range(GlobalData.fDropBubbleGravityMin, GlobalData.fDropBubbleGravityMax);
		float fAccelX = 0f;
		float fForceX = Random.Range(0f - GlobalData.fDropBubbleForce, GlobalData.fDropBubbleForce);
		// Each frame, x moves by fAccelX and y falls by fAccelY, where Time.deltaTime * 60 equals
		// 1 at 60 fps. fAccelY grows by fGravity * 0.01 each second.
		while (base.transform.position.y > GlobalData.fDropCheckLine)
		{
			Vector3 vPosition = base.transform.position;
			vPosition.x += fAccelX * Time.deltaTime * 60f;
			vPosition.y -= fAccelY * Time.deltaTime * 60f;
			base.transform.position = vPosition;
			// The horizontal push decays by 1% per frame, whatever the frame time.
			fForceX *= 0.99f;
			fAccelX += fForceX * Time.deltaTime * 0.01f;
			fAccelY += fGravity * Time.deltaTime * 0.01f;
			// Past x ±2.5, both push and speed flip sign, bouncing the star back.
			if (base.transform.position.x < -2.5f || base.transform.position.x > 2.5f)
			{
				fForceX = 0f - fForceX;
				fAccelX = 0f - fAccelX;
			}
			yield return null;
		}
		yield return StartCoroutine(SpriteAnimationRoutine(SABubble.BubblePop, myImage));
		Object.Destroy(base.gameObject);
	}

	private IEnumerator SpriteAnimationRoutine(SABubble _eSpriteAnimationName, Image _Image)
	{
		SpriteChunk sprChunk_ = SADataTable.Instance.GetSpriteAnimation(_eSpriteAnimationName);
		float fTime_ = 0f;
		int nFrame_ = 0;
		Sprite SprImage_ = sprChunk_.GetAnimationFrame(nFrame_);
		if (SprImage_ != null)
		{
			_Image.sprite = SprImage_;
			_Image.SetNativeSize();
		}
		// The frame advances at most once per update, and leftover time carries over. With
		// DelayTime 0.1 and three frames, frames show at 0, 0.1 and 0.2 s, and the loop ends at
		// 0.3 s with the last frame still shown. A null first frame ends the routine at once.
		while (SprImage_ != null)
		{
			fTime_ += Time.deltaTime;
			if (fTime_ >= sprChunk_.DelayTime)
			{
				fTime_ -= sprChunk_.DelayTime;
				nFrame_++;
				if (sprChunk_.GetAnimationCount() == nFrame_)
				{
					break;
				}
				SprImage_ = sprChunk_.GetAnimationFrame(nFrame_);
				_Image.sprite = SprImage_;
				_Image.SetNativeSize();
			}
			yield return null;
		}
	}
}
