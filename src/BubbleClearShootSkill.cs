/*
 * Runs a coloured clear-shoot bubble whose pop plays an effect chosen by its colour and then adds
 * a skill particle, score and sound. The pop path clears the grid cell, waits fPopTimer, then runs
 * PopEffect alongside the pop sprite animation; PopEffect ends by destroying the bubble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleClearShootSkill : Bubble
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

		StartCoroutine(PopEffect());
		// Play Sprite Animation.
		yield return StartCoroutine(SpriteAnimationRoutine(SABubble.BubblePop, myImage));
	}
	IEnumerator PopEffect()
	{
		// The prefab path appends the colour's integer value, so a colour whose value is 2 loads
		// Prefabs/Ingame/ef_clearshoot2.
		GameObject objSkill_ = Instantiate(Resources.Load("Prefabs/Ingame/ef_clearshoot"+(int)eColor, typeof(GameObject)), transform) as GameObject;
		objSkill_.transform.localScale = Vector3.one;
		objSkill_.transform.SetParent(this.transform);
		objSkill_.transform.position = transform.position;
		Animator objAnimator_ = objSkill_.GetComponent<Animator>();
		objAnimator_.enabled = true;
		yield return new WaitForSeconds(objAnimator_.GetCurrentAnimatorStateInfo(0).length);


		ParticleManager.Instance.ParticleSkillReady((SkillManager.SkillColor)eColor, transform.position);
		// Scores as ClearShootSkill whatever pop type triggered the bubble; the caller's _PopType
		// is not passed on.
		ScoreManager.Instance.AddScoreObject(ScoreManager.Instance.IncreaseScore(BubblePopType.ClearShootSkill), transform.position);
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_FIRECRACKER);

		// Destroy Bubble Collider.
		Destroy(myCollider);
		// Decremented once per bubble, just before it is destroyed.
		BubbleManager.nClearShootCount--;
		Destroy(this.gameObject);
	}
}
