using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubblePlus : Bubble
{
	void Start()
	{
		InitBubble();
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

		// Release Bubble Grid.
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

		// Destroy Bubble Collider.
		Destroy(myCollider);
		SkillManager.Instance.IncreaseSkillGage(eBubbleType);

		if (_PopType == BubblePopType.Pop)
		{
			PlayerManager.Instance.AddPlusMinusCount(3);
		}

		ScoreManager.Instance.AddScoreObject(ScoreManager.Instance.IncreaseScore(_PopType), transform.position);

		if (_PopType == BubblePopType.Drop)
		{
			ShellBox.Instance.AddShellBox();
		}
		// Play Sprite Animation.
		yield return StartCoroutine(SpriteAnimationRoutine(SABubble.BubblePop, myImage));
		Destroy(this.gameObject);
	}
}
