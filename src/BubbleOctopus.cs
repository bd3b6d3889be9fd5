/*
 * Runs an octopus bubble whose pop, when caused by ObjectPop or Skill, shows an octopus character
 * effect and calls BubbleManager.OctopusPopSpray at its row and column. The two effect prefabs are
 * static and loaded by Init, which must run before any octopus pops or GetGameObjectInkEffect is
 * read, or they are null. Popping clears the grid cell, waits fPopTimer, applies score, skill
 * gauge and shell-box rewards, then plays the pop animation and destroys the bubble.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BubbleOctopus : Bubble
{
	static GameObject objOctopusEffect;
	static GameObject objInkEffect;
	public static bool bOctopusProcess = false;
	public static void Init()
	{
		objOctopusEffect = (GameObject)Resources.Load("Prefabs/character/cha_octo2", typeof(GameObject));
		objInkEffect = (GameObject)Resources.Load("Prefabs/character/cha_octo_ef", typeof(GameObject));
	}
	public static GameObject GetGameObjectInkEffect()
	{
		return objInkEffect;
	}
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



		// The spray runs only for ObjectPop or Skill pops, and not while the skill code is 11111;
		// other pop types only take the rewards below.
		if (_PopType == BubblePopType.ObjectPop || _PopType == BubblePopType.Skill)
		{
			if (SkillManager.Instance.GetSkillCode() != 11111)
			{
				ShowOctopusEffect(transform.position);
				BubbleManager.Instance.OctopusPopSpray(nRow, nCol);
				SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_OCTOPUS_INK);
			}
		}

		ScoreManager.Instance.AddScoreObject(ScoreManager.Instance.IncreaseScore(_PopType), transform.position);

		// ObjectPop and ClearShoot pops leave the skill gauge unchanged; every other pop type
		// raises it.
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

	void ShowOctopusEffect(Vector3 _vPosition)
	{
		GameObject objEffect = Instantiate(objOctopusEffect, _vPosition, transform.rotation);
		
		objEffect.transform.SetParent(GlobalData.objGameUIBubbleEffect2.transform);
		objEffect.transform.localScale = Vector3.one;

		GameObject objChaOcto01 = objEffect.transform.Find("cha_octo").gameObject;
		Animator objAnimator = objChaOcto01.GetComponent<Animator>();

		objAnimator.enabled = true;

		
		// The effect is destroyed after the length of its animator's current state, read right
		// after the animator is enabled.
		Destroy(objEffect, objAnimator.GetCurrentAnimatorStateInfo(0).length);
	}

}
