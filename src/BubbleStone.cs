/*
 * Obstacle bubble with no hit reaction of its own. Popping empties its cell in the three
 * BubbleManager grids and moves it to the pop layer. A coroutine then waits fPopTimer, removes its
 * collider, scores it, adds a shell box on drops, plays the pop animation and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BubbleStone : Bubble
{
	private void Start()
	{
		InitBubble();
	}

	private void InitBubble()
	{
		base.InitBubble();
	}

	public override void BubblePop(BubblePopType _PopType)
	{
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
		if (_PopType == BubblePopType.Drop)
		{
			ShellBox.Instance.AddShellBox(1);
		}
		yield return StartCoroutine(SpriteAnimationRoutine(SABubble.BubblePop, myImage));
		Object.Destroy(base.gameObject);
	}
}
