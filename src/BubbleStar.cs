/*
 * Star bubble: a shot bubble that lands on it is popped, and then the star and every tagged bubble
 * of the shot's color within a row band are flagged to pop, each with a star effect. Init fills
 * the shared effect array and must run before any hit. Popping clears the star's grid cell. A
 * delayed coroutine then scores it, plays the pop animation and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BubbleStar : Bubble
{
	/// <summary>
	/// Indexed by (int)BubbleColor, so only color values 0 to 4 have an effect, and entries stay
	/// null until Init runs.
	/// </summary>
	private static GameObject[] objEffStar = new GameObject[5];

	private bool bBubbleCollision;

	public static void Init()
	{
		for (int i = 0; i < 5; i++)
		{
			objEffStar[i] = (GameObject)Resources.Load("Prefabs/Ingame/ef_star" + i.ToString("0"), typeof(GameObject));
		}
	}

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
		// The grids are flat row-major arrays: with nMaxCol 10, row 2 column 3 maps to key 23.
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
		// Read first so that the star effects use the shot bubble's color.
		BubbleColor bubbleColor = _CatapultBubble.GetColor();
		_CatapultBubble.SetOnGrid(_bOnGrid: true);
		_CatapultBubble.SetPopFlag(_bPopFlag: true);
		_CatapultBubble.PopStarter(BubblePopType.ObjectPop);
		SetPopFlag(_bPopFlag: true, 0.35f);
		MakeEffStar(base.transform.position, bubbleColor);
		BubbleStarProcess(bubbleColor);
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_STAR_BUBBLE);
		bBubbleCollision = true;
		return true;
	}

	private void BubbleStarProcess(BubbleColor _Color)
	{
		// Popped bubbles are retagged PopBubble, so they drop out of this search.
		GameObject[] objBubbles = GameObject.FindGameObjectsWithTag("Bubble");
		int nLastRow = BubbleManager.Instance.CheckCurrentLastRow();
		for (int i = 0; i < objBubbles.Length; i++)
		{
			Bubble bubble = objBubbles[i].GetComponent<Bubble>();
			// Only rows from nLastRow - nLimitRow upward are hit: with last row 12 and limit 10,
			// rows 2 and higher qualify.
			if (bubble.GetRow() >= nLastRow - BubbleManager.nLimitRow && bubble.GetColor() == _Color)
			{
				bubble.SetPopFlag(_bPopFlag: true, 0.35f);
				MakeEffStar(bubble.transform.position, _Color);
			}
		}
	}

	private void MakeEffStar(Vector3 _vPosition, BubbleColor _Color)
	{
		GameObject objEffect = Object.Instantiate(objEffStar[(int)_Color], _vPosition, base.transform.rotation);
		objEffect.transform.SetParent(GlobalData.objGameUIBubbleEffect1.transform);
		objEffect.transform.localScale = Vector3.one;
		Animator objAnimator = objEffect.GetComponent<Animator>();
		objAnimator.enabled = true;
		// The effect lives for the length of whatever state layer 0 reports right after the
		// animator is enabled.
		Object.Destroy(objEffect, objAnimator.GetCurrentAnimatorStateInfo(0).length);
	}
}
