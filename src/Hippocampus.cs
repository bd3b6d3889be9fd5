/*
 * Spawns a creature that swims across the play area. On its first bubble hit it pays a random
 * amount of gold, plays a pop animation on its coin image, and shows a spinning coin with a "+N"
 * number. Static Init decides for each stage whether it appears and on which turn. InitHippocampus
 * places an instance at one edge and clears that flag. Update then moves it toward the far edge
 * and destroys it on arrival.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MathHelper;

using GameDataEditor;
using UnityEngine.UI;

public class Hippocampus : MonoBehaviour 
{
	/// <summary>
	/// Starts at 1 and drops to 0 on the first hit, so CollisionBubble pays gold only once for each
	/// instance.
	/// </summary>
	private int    nLife         = 1;
	private bool   bRight        = false;
	/// <summary>
	/// MinPosition and MaxPosition bound the random start and end y. PositionX is the x distance of
	/// each side edge from the centre.
	/// </summary>
	private static float MinPosition   = -250.0f;
	private static float MaxPosition   =  420.0f;
	private static float PositionX     =  650.0f;

	public Image img00;
	public Image img01;
	public Image img02;
	public Image imgCoin;

	private Vector3 vEndPosition = new Vector3();

	private Vector3 vGoldSize = new Vector3(1,1,1);
	private Vector3 vTextSize = new Vector3(1,1,1);

	/// <summary>
	/// These statics are shared by all instances and are reset only by Init and InitHippocampus.
	/// </summary>
	private static int nPopupTurn = 0;
	private static bool bPopup = false;

	public static void Init(int _nStageTurn)
	{
		// The turn is a percentage of the stage's turns, truncated by the cast. Example: 30 turns
		// and a setting of 50 give (int)(30 * 0.5) = 15.
		nPopupTurn = (int)(_nStageTurn * (GlobalData.fHippocampusPopupTurn / 100.0f));

		// The int Range excludes its upper bound, so values run from 0 to 99. A probability of 30
		// therefore appears for 30 of the 100 values.
		int nRand_ = UnityEngine.Random.Range(0, 100);
		if(nRand_ < GlobalData.nHippocampusProbability)
		{
			bPopup = true;
		}
		else
		{
			bPopup = false;
		}
	}

	public static bool GetHippocampusPopup()
	{
		return bPopup;
	}

	public static int GetHippocampusTurn()
	{
		return nPopupTurn;
	}

	public void InitHippocampus(bool _bRight)
	{
		bRight = _bRight;

		if( bRight )
		{
			// A 180-degree turn around y mirrors the sprite so it faces its direction of travel,
			// from +650 toward -650.
			transform.Rotate(new Vector3(0, 180, 0));
			// The start y and end y are drawn separately, so the path is usually diagonal.
			transform.localPosition = new Vector3(PositionX, UnityEngine.Random.Range(MinPosition, MaxPosition), 0);
			vEndPosition     = new Vector3(-PositionX, UnityEngine.Random.Range(MinPosition, MaxPosition), 0);
		}
		else
		{
			transform.localPosition = new Vector3(-PositionX, UnityEngine.Random.Range(MinPosition, MaxPosition), 0);
			vEndPosition     = new Vector3(PositionX, UnityEngine.Random.Range(MinPosition, MaxPosition), 0);
		}

		// Clearing the flag makes GetHippocampusPopup return false after one instance is placed,
		// until Init runs again.
		bPopup = false;
	}

	void Update() 
	{
		transform.localPosition 		  = Vector3.MoveTowards (transform.localPosition, vEndPosition, Time.deltaTime * GlobalData.fHippocampusMoveSpeed);

		// Vector2.Distance ignores z. The object is destroyed once it is within 10 units of the
		// end, without reaching it exactly.
		float dist = Vector2.Distance(transform.localPosition, vEndPosition);
		if (dist < 10.0f) {
			Destroy(this.gameObject);
		}
	}

	public void CollisionBubble()
	{
		// 꺠지는 부분
		if(nLife == 1)
		{
			// The pop animation runs as its own coroutine while the gold is added and the number
			// effect starts at once.
			StartCoroutine( HideHippocampus(1.0f) );
			nLife = 0;

			// The int Range excludes its maximum. A min of 1 and a max of 20 give 1 to 19 gold.
			int nGold_ = UnityEngine.Random.Range(GlobalData.nHippocampusGoldMin, GlobalData.nHippocampusGoldMax);

			// 골드 추가
			SOLVITIX.User.GOLD += nGold_;
			// Saves right after adding, so the new gold total is stored before any effect plays.
			SOLVITIX.User.Save ();

			StartCoroutine (ShowGoldEffect (nGold_, 0.0f));
		}
	}

	IEnumerator HideHippocampus (float _fTime)
	{
		yield return StartCoroutine (SpriteAnimationRoutine (SABubble.BubblePop, imgCoin));
		// Setting alpha to zero after the last frame hides the coin image, while the creature
		// keeps moving until Update destroys it.
		imgCoin.color = new Color (1.0f, 1.0f, 1.0f, 0.0f);
	}

	IEnumerator ShowGoldEffect(int _nGold, float _fDelay)
	{
		yield return new WaitForSeconds (_fDelay);
		
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_ACTIVATE_SKILL, false);
		
		// The effects appear slightly above the creature in world space.
		Vector3 vPosition_ = transform.position + new Vector3(0, 0.2f, 0);
		
		GameObject objCoinspinEffect_                = (GameObject)Instantiate(Resources.Load("Prefabs/Ingame/coinspin", typeof(GameObject)), vPosition_, Quaternion.Euler(0, 0, 0));
		objCoinspinEffect_.transform.SetParent       (GlobalData.objGameUIMapFixed.transform);
		// The scale is set after parenting, so it is relative to the fixed UI map.
		objCoinspinEffect_.transform.localScale      = vGoldSize;
		
		Animator objAnimatorCoinSpin_ = objCoinspinEffect_.GetComponent<Animator>();
		objAnimatorCoinSpin_.enabled                      = true;
		
		// The effect is destroyed after the length of the animator's current state on layer 0, so
		// it lasts one play of that clip.
		Destroy (objCoinspinEffect_, objAnimatorCoinSpin_.GetCurrentAnimatorStateInfo(0).length);

		// Amounts below 10 use the one-digit prefab. Larger amounts split into tens and ones, so
		// 37 shows as 3 and 7.
		if (_nGold < 10) {
			GameObject objEffect_01 = (GameObject)Instantiate (Resources.Load ("Prefabs/Ingame/ef_combo_string_new2", typeof(GameObject)), vPosition_, Quaternion.Euler (0, 0, 0));
			GameObject oPre_01 = objEffect_01.transform.Find ("ef_combo_string_new").gameObject;
			ChangeImagePlus (oPre_01.transform.Find ("ef_combo_string02").gameObject);
			ChangeImage (oPre_01.transform.Find ("ef_combo_string01").gameObject, _nGold);
			objEffect_01.transform.SetParent (GlobalData.objGameUIMapFixed.transform);
			objEffect_01.transform.localScale = vTextSize;

			Animator objComboStringAni_01 = oPre_01.GetComponent<Animator> ();
			objComboStringAni_01.enabled = true;

			Destroy (objEffect_01, objComboStringAni_01.GetCurrentAnimatorStateInfo (0).length);
		} else {
			GameObject objEffect_01   = (GameObject)Instantiate(Resources.Load("Prefabs/Ingame/ef_combo_string2", typeof(GameObject)), vPosition_, Quaternion.Euler(0, 0, 0));
			GameObject oPre_01 = objEffect_01.transform.Find("ef_combo_string").gameObject;
			ChangeImagePlus(oPre_01.transform.Find("ef_combo_string02").gameObject);
			ChangeImage(oPre_01.transform.Find("ef_combo_string01").gameObject, _nGold / 10);
			ChangeImage(oPre_01.transform.Find("ef_combo_string00").gameObject, _nGold % 10);
			objEffect_01.transform.SetParent(GlobalData.objGameUIMapFixed.transform);
			objEffect_01.transform.localScale = vTextSize;
			
			Animator objComboStringAni_01 = oPre_01.GetComponent<Animator>();
			objComboStringAni_01.enabled = true;
			
			Destroy (objEffect_01, objComboStringAni_01.GetCurrentAnimatorStateInfo(0).length);
		}
	}

	private void ChangeImage(GameObject _objImage, int _nNum)
	{
		_objImage.GetComponent<Image> ().sprite = ScoreManager.Instance.GetScoreSprite (_nNum);
	}
	
	private void ChangeImagePlus(GameObject _objImage)
	{
		_objImage.GetComponent<Image> ().sprite = ScoreManager.Instance.GetScoreSpritePlus ();
	}

	public int GetLife()
	{
		return nLife;
	}


	//================================================================================================
	// "SA" Functions
	//================================================================================================

	IEnumerator
	SpriteAnimationRoutine (SABubble _eSpriteAnimationName, Image _Image)
	{
		SpriteChunk sprChunk_ = SADataTable.Instance.GetSpriteAnimation (_eSpriteAnimationName);

		float fTime_ = 0.0f;
		int nFrame_ = 0;
		// The first frame is only checked and never assigned; if it is null, the loop never runs.
		// Each time the accumulated time reaches DelayTime, the routine moves on one frame.
		// Subtracting the delay keeps any leftover time. The routine ends when the frame index
		// equals GetAnimationCount.
		Sprite SprImage_ = sprChunk_.GetAnimationFrame (nFrame_);

		while (SprImage_ != null)
		{
			fTime_ += Time.deltaTime;
			if (fTime_ >= sprChunk_.DelayTime)
			{
				fTime_ -= sprChunk_.DelayTime;
				++nFrame_;
				if (sprChunk_.GetAnimationCount () == nFrame_) { break; }
				SprImage_ = sprChunk_.GetAnimationFrame (nFrame_);
				_Image.sprite = SprImage_;
				_Image.SetNativeSize ();
			}
			yield return null;
		}
	}
}
