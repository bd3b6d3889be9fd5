/*
 * A regular bubble whose pop frees its grid slot unless it is still the catapult bubble, then
 * waits fPopTimer before scoring, feeding the skill gauge and counting drops. Clear-shoot pops
 * show a particle and lower the clear-shoot count; other pops play the pop animation before the
 * object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BubbleBase : Bubble
{
	/// <summary>
	/// Set when the catapult bubble pops during SkillShoot, and suppresses its score.
	/// </summary>
	bool							bNotScore;
	/// <summary>
	/// Keeps the skill gauge from being increased more than once by the same bubble.
	/// </summary>
	bool							bPopStart2;

	#region COMMON METHOD
	void Start()
	{
		InitBubble();
	}

	void InitBubble()
	{
		base.InitBubble();
	}
	#endregion

	#region NEW METHOD
	public override void BubblePop(BubblePopType _PopType)
	{
		if(tag != "CatapultBubble")
		{
			//연쇄폭파 할때 버블 Pop에 대한 정산
			int nIndex_                         	= nRow * BubbleManager.nMaxCol + nCol;
			// Bubbles with a negative row or column have no grid slot to clear.
			if(nRow >= 0 && nCol >= 0 && nIndex_ >= 0)
			{
				BubbleManager.listGrid[nIndex_]         = null;
				BubbleManager.listAnchoredGrid[nIndex_] = false;
				BubbleManager.listColorGrid[nIndex_]    = BubbleColor.NONE;
			}
		}
		else
		{
			if(GameManager.GetGameState() == GameManager.GameState.SkillShoot)
			{
				bNotScore = true;
			}
		}
		tag                                	    = "PopBubble";
		transform.SetParent(GlobalData.objGameUIPopBubble.transform);
		StartCoroutine(StartBubblePopSpriteAnimation(_PopType));
	}
	IEnumerator StartBubblePopSpriteAnimation(BubblePopType _PopType)
	{
		yield return new WaitForSeconds(fPopTimer);
		
		//현재 버블의 자식이 있으면 : 꽃, 태엽, 별똥별
		DeleteChild();
		
		Destroy(myCollider);
		
		if (bNotScore || _PopType == BubblePopType.ObjectPop)
		{
			
		}
		else
		{
			ScoreManager.Instance.AddScoreObject(ScoreManager.Instance.IncreaseScore(_PopType), transform.position, 0);
		}
		if (_PopType != BubblePopType.ObjectPop &&
			_PopType != BubblePopType.ClearShoot)
		{
			if (bPopStart2 == false)
			{
				SkillManager.Instance.IncreaseSkillGage(eBubbleType);
			}
			bPopStart2	= true;		// 버블 팝 시작한 버블인지 확인
		}
		if (_PopType == BubblePopType.Drop)
		{
			ShellBox.Instance.AddShellBox(1);
		}
		
		if (_PopType == BubblePopType.ClearShoot)
		{
			ParticleManager.Instance.ClearShootParticle(transform.position);
			// Each clear-shot bubble lowers BubbleManager.nClearShootCount as it pops, and skips
			// the pop animation.
			BubbleManager.nClearShootCount--;
			SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BUBBLE_SALUTE, false);
		}
		else
		{
			yield return StartCoroutine(SpriteAnimationRoutine(SABubble.BubblePop, myImage));	
		}
		Destroy(gameObject);
	}	
	#endregion

}
