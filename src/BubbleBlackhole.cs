/*
 * Runs a spinning blackhole bubble that swallows the shot bubble that hits it last.
 * BlackholeAbsorb pulls the shot to the centre; then ScaleTo shrinks and destroys the shot while
 * BlackholeScaleTo shrinks one layer of the blackhole at the same time. Blackhole3 becomes
 * Blackhole2, Blackhole2 becomes Blackhole1, and Blackhole1 destroys itself once the shot is gone.
 * Popping clears its grid cell and plays the shared pop sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleBlackhole : Bubble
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

		this.transform.SetParent(GlobalData.objGameUIBubbleBack.transform);
		StartCoroutine(BlackholeUpdateCoroutine());

	}
	IEnumerator BlackholeUpdateCoroutine()
	{
		while(true)
		{
			// Spins 100 degrees per second, so a 0.016 s frame turns it 1.6 degrees; the loop
			// never ends and stops only when the object is destroyed.
			myRectTransform.Rotate(Vector3.back, Time.deltaTime * 100f);
			yield return null;
		}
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
		// The index is row-major: with nMaxCol of 10, row 2 col 3 gives key 23, and all three grid
		// lists are cleared at that index.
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
		ScoreManager.Instance.AddScoreObject(ScoreManager.Instance.IncreaseScore(_PopType), transform.position);

		if (_PopType == BubblePopType.Drop)
		{
			ShellBox.Instance.AddShellBox();
		}


		// Play Sprite Animation.
		yield return StartCoroutine(SpriteAnimationRoutine(SABubble.BubblePop, myImage));
		Destroy(this.gameObject);
	}

	public override bool BubbleLastCollisionProcess(Bubble _CatapultBubble)
	{
		StartCoroutine(BlackholeAbsorb(_CatapultBubble ));
		return true;
	}

	IEnumerator BlackholeAbsorb(Bubble _CatapultBubble )
	{
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_SWALLOW);

		float fDistance_ = Vector2.Distance(_CatapultBubble.transform.position, this.transform.position);

		while (fDistance_ > 0.05f)
		{
			fDistance_ = Vector2.Distance(_CatapultBubble.transform.position, this.transform.position);

			// The step is ten times the remaining distance per second, so the shot slows as it
			// nears the centre: at distance 1 in a 0.016 s frame it moves 0.16. The loop tests the
			// distance measured before this move.
			_CatapultBubble.transform.position = Vector2.MoveTowards(
				_CatapultBubble.transform.position
				, this.transform.position
				, Time.deltaTime * fDistance_ * 10f);

			yield return null;
		}

		if (fDistance_ <= 0.05f)
		{
			_CatapultBubble. transform.position = this.transform.position;
		}

		// The blackhole's 0.7 s shrink runs alongside while this waits on the shot's 0.5 s shrink,
		// so the shot is destroyed first.
		StartCoroutine(BlackholeScaleTo(_CatapultBubble, 0.7f));
		yield return StartCoroutine(ScaleTo(_CatapultBubble, 0.5f));
	}

	IEnumerator ScaleTo(Bubble _CatapultBubble, float duration)
	{
		float timeThrough_ = 0.0f;
		Vector3 scale_ = new Vector3(0f, 0f, 0f);
		Vector3 initialScale_ = _CatapultBubble.transform.localScale;

		// Lerp clamps its factor at 1, so this loop always ends; from scale 1 over 0.5 s, x drops
		// below 0.1 after 0.45 s.
		while (_CatapultBubble.transform.localScale.x >= 0.1)
		{
			timeThrough_ += Time.deltaTime;

			Vector3 target = Vector3.Lerp(initialScale_, scale_, timeThrough_ / duration);

			_CatapultBubble.transform.localScale = target;

			yield return null;
		}
		if(_CatapultBubble. transform.localScale.x <= 0.1)
		{
			// Only a Blackhole1 frees its own cell, since it is about to go; its type is still
			// unchanged here because BlackholeScaleTo switches it only after its longer shrink.
			if (eBubbleType == BubbleType.Blackhole1)
			{
				// Release Bubble Grid.
				int nKey = nRow * BubbleManager.nMaxCol + nCol;
				BubbleManager.listGrid[nKey]			= null;
				BubbleManager.listAnchoredGrid[nKey]	= false;
				BubbleManager.listColorGrid[nKey]		= BubbleColor.NONE;
			}
			_CatapultBubble.DestroyBubble();
		}
	}

	IEnumerator BlackholeScaleTo(Bubble _CatapultBubble, float duration)
	{
		float timeThrough_ = 0.0f;
		Vector3 scale_ = new Vector3(0f, 0f, 0f);
		float flocalscale = 1f;
		
		GameObject objBlackhole_ = this.gameObject;

		if (eBubbleType == BubbleType.Blackhole3)
		{
			objBlackhole_ = this.transform.Find("Blackhole02").gameObject;
		}
		else if (eBubbleType == BubbleType.Blackhole2)
		{
			objBlackhole_ = this.transform.Find("Blackhole01").gameObject;

		}

		Vector3 initialScale_ = objBlackhole_.transform.localScale;

		while (flocalscale >= 0.1f)
		{
			timeThrough_ += Time.deltaTime;

			Vector3 target = Vector3.Lerp(initialScale_, scale_, timeThrough_ / duration);

			objBlackhole_.transform.localScale = target;

			flocalscale = target.x;

			yield return null;
		}

		// For Blackhole1 this waits until the shot reference equals null, which Unity reports once
		// the shot has been destroyed.
		while (true)
		{
			if (flocalscale <= 0.1f)
			{
				if (eBubbleType == BubbleType.Blackhole1 && _CatapultBubble == null) 
				{
					Destroy(myCollider);
					Destroy(this.gameObject);
					yield break;
				}
				else if (eBubbleType == BubbleType.Blackhole2)
				{
					// Steps down one level and removes only the shrunk child layer, leaving the
					// bubble in place.
					SetBubbleType(BubbleType.Blackhole1);
					Destroy(objBlackhole_);
					yield break;
				}
				else if (eBubbleType == BubbleType.Blackhole3)
				{
					SetBubbleType(BubbleType.Blackhole2);

					Destroy(objBlackhole_);
					yield break;
				}
			}
			yield return null;
		}
	}


}
