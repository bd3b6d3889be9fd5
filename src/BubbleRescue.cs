/*
 * Runs a rescue bubble that plays an idle animation at random 2 to 4 second intervals and, when
 * popped, reports a rescue and spawns a baby shark at its position. Update counts the timer down
 * and starts RecuseSpriteAnimationRoutine; both stop once the bubble is flagged to pop or drop. A
 * static counter shared by all rescue bubbles makes a batch of ObjectPop rescues play the rescue
 * sound once, until ResetRescuePopCount clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public class BubbleRescue : Bubble
{
	public Image imgRecuse;
	float fRecusePlayTime = 3f;
	static int s_nPopCount = 0 ;
	void Start()
	{
		InitBubble();
		// Replaces the 3 s field default with a random delay from 2 to 4 seconds.
		fRecusePlayTime = Random.Range(2f,4f);
	}

	void Update()
	{
		if (bPopFlag || bDropFlag)
		{
			return;
		}

		fRecusePlayTime -= Time.deltaTime;

		if (fRecusePlayTime < 0f)//구조 할수 있는 확률
		{	
			StartCoroutine(RecuseSpriteAnimationRoutine(SABubble.BubbleRecuse, imgRecuse));
			fRecusePlayTime = Random.Range(2f, 4f);
		}
	}
	// Init Method.
	void InitBubble()
	{
		// Bubble Init.
		base.InitBubble();
	}

	// Pop Method.
	/// <summary>
	/// Bubble 이 터질때 호출 되는 함수
	/// </summary>
	/// <param name="_PopType"></param>
	public override void BubblePop(BubblePopType _PopType)
	{
		// Set Tag.
		gameObject.tag	= "PopBubble";

		// The rescue is reported before the grid cell is freed and the pop delay begins.
		PlayerManager.Instance.RescueSuccess();

		int nKey = nRow * BubbleManager.nMaxCol + nCol;
		BubbleManager.listGrid[nKey]			= null;
		BubbleManager.listAnchoredGrid[nKey]	= false;
		BubbleManager.listColorGrid[nKey]		= BubbleColor.NONE;
		
		this.transform.SetParent(GlobalData.objGameUIPopBubble.transform);
		StartCoroutine(StartBubblePopSpriteAnimation(_PopType));
	}

	// Bubblepop Sprite Animation.
	IEnumerator StartBubblePopSpriteAnimation(BubblePopType _PopType)
	{
		yield return new WaitForSeconds(fPopTimer);

		DeleteChild();

		SharkBabyMananger.Instance.AddSharkBaby(gameObject.gameObject.transform.position);
		// Destroy Bubble Collider.
		Destroy(myCollider);

		ScoreManager.Instance.AddScoreObject(ScoreManager.Instance.IncreaseScore(_PopType), transform.position);
		// The first ObjectPop after a reset plays the sound and later ones only count, so three
		// rescues popped together play it once; any other pop type always plays it.
		if (_PopType == BubblePopType.ObjectPop && GetRescuePopCount() == 0)
		{
			PlaySoundRescuePop();
		}

		if (_PopType == BubblePopType.ObjectPop)
		{
			AddRescuePopCount();
		}
		else
		{
			PlaySoundRescuePop();
		}

		if (_PopType != BubblePopType.ObjectPop && _PopType != BubblePopType.ClearShoot)// 헬퍼는 스킬게이지 증가 안시킨다
		{
			SkillManager.Instance.IncreaseSkillGage(eBubbleType);
		}

		if (_PopType == BubblePopType.Drop)
		{
			ShellBox.Instance.AddShellBox();
		}
		// Play Sprite Animation.
		yield return StartCoroutine(SpriteAnimationRoutine(SABubble.BubblePop, myImage));
		Destroy(this.gameObject);
	}

	/// <summary>
	/// 갯수 제한 없이 호출 버블의 타입이 구조 버블일 경우 2~4 초 사이의 랜덤으로 지정해준다.
	/// </summary>
	/// <param name="_Image"></param>
	/// <returns></returns>
	IEnumerator RecuseSpriteAnimationRoutine(SABubble _eSpriteAnimationName, Image _Image)
	{
		if (bPopFlag || bDropFlag)
		{
			yield break;
		}
		SpriteChunk sprChunk_ = SADataTable.Instance.GetSpriteAnimation(_eSpriteAnimationName);

		float fTime_		= 0.0f;
		int nFrame_			= 0;

		// Get Sprite Animation Frame.
		Sprite SprImage_ = sprChunk_.GetAnimationFrame(nFrame_);
		// Frame 0 is never assigned to the image; each DelayTime step shows the next frame and
		// carries the excess time over. With DelayTime 0.1 and 5 frames, frames 1 to 4 appear at
		// 0.1 to 0.4 s and the loop ends at 0.5 s, leaving frame 4 shown.
		while (SprImage_ != null)
		{
			if (bPopFlag || bDropFlag)
			{
				yield break;
			}
			fTime_ += Time.deltaTime;

			// Check to Delay Time.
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
		yield break;
	}

	static public int GetRescuePopCount()
	{
		return s_nPopCount;
	}

	static public void AddRescuePopCount()
	{
		s_nPopCount++;
	}

	static public void ResetRescuePopCount()
	{
		s_nPopCount = 0;
	}

	static public void PlaySoundRescuePop()
	{
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BABYSHARK);
	}

}
