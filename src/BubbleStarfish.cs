/*
 * Starfish bubble whose pop sets a static flag shared by every instance, so other code can ask
 * whether any starfish popped. When dropped, it releases its child Starfish to fall on its own.
 * After a delay, popping also scores it and fills the skill gauge except on object and clear-shot
 * pops. On drops it also adds a shell box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BubbleStarfish : Bubble
{
	/// <summary>
	/// Set by any starfish pop and only cleared through SetPopStarfish(false).
	/// </summary>
	private static bool bCurrentTurnPop = false;

	private Image imgStarfish;

	private Starfish objStarfish;

	private bool bStarfishFlag = true;

	private void Start()
	{
		InitBubble();
	}

	private void InitBubble()
	{
		base.InitBubble();
		// Needs a child named Starfish, and Init must come before the breed animation, which draws
		// into the child's Image.
		objStarfish = base.transform.Find("Starfish").gameObject.GetComponent<Starfish>();
		objStarfish.Init(this);
		objStarfish.StartBreedAnimation();
		bStarfishFlag = true;
	}

	public override void BubblePop(BubblePopType _PopType)
	{
		SetPopStarfish(_bCurrentPop: true);
		if (_PopType == BubblePopType.Drop)
		{
			if (bStarfishFlag)
			{
				// Reparents the starfish under the drop layer, so it is no longer a child of this
				// bubble when teardown starts.
				objStarfish.DropStar();
			}
		}
		base.tag = "PopBubble";
		int nKey = nRow * BubbleManager.nMaxCol + nCol;
		BubbleManager.listGrid[nKey] = null;
		BubbleManager.listAnchoredGrid[nKey] = false;
		BubbleManager.listColorGrid[nKey] = BubbleColor.NONE;
		base.transform.SetParent(GlobalData.objGameUIPopBubble.transform);
		StartCoroutine(StartBubblePopSpriteAnimation(_PopType));
	}

	private IEnumerator StartBubblePopSpriteAnimation(BubblePopType _PopType)
	{
		yield return new WaitForSeconds(fPopTimer);
		DeleteChild();
		Object.Destroy(myCollider);
		ScoreManager.Instance.AddScoreObject(ScoreManager.Instance.IncreaseScore(_PopType), base.transform.position, 0f);
		if (_PopType != BubblePopType.ObjectPop && _PopType != BubblePopType.ClearShoot)
		{
			SkillManager.Instance.IncreaseSkillGage(eBubbleType);
		}
		if (_PopType == BubblePopType.Drop)
		{
			ShellBox.Instance.AddShellBox(1);
		}
		yield return StartCoroutine(SpriteAnimationRoutine(SABubble.BubblePop, myImage));
		Object.Destroy(base.gameObject);
	}

	public override bool GetIsStarfish()
	{
		return true;
	}

	public static void SetPopStarfish(bool _bCurrentPop)
	{
		bCurrentTurnPop = _bCurrentPop;
	}

	public static bool GetPopStarfish()
	{
		return bCurrentTurnPop;
	}
}
