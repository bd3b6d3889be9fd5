/*
 * Urchin bubble that absorbs shots: a shot bubble landing on it is popped as an object pop while
 * the urchin stays and plays a collision animation. Its own pop clears the grid cell and starts a
 * delayed coroutine that scores it and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BubbleUrchin : Bubble
{
	private void Start()
	{
		InitBubble();
	}

	private void InitBubble()
	{
		// Moved under the front layer's transform before base initialization runs.
		base.transform.SetParent(GlobalData.objGameUIBubbleFront.transform);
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

	public override bool BubbleLastCollisionProcess(Bubble _CatapultBubble)
	{
		StartCoroutine(SpriteAnimationRoutine(SABubble.UrchinCollision, myImage));
		_CatapultBubble.SetOnGrid(_bOnGrid: true);
		_CatapultBubble.SetPopFlag(_bPopFlag: true);
		_CatapultBubble.PopStarter(BubblePopType.ObjectPop);
		// Returns true in every case, as the star bubble does.
		return true;
	}
}
