/*
 * An anchor bubble that sits on the back layer and can swallow a shot bubble whose color matches
 * its type. Popping or swallowing frees its grid slot, and after a swallow GetFixedAnchorBubble
 * reports false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BubbleAnchor : Bubble
{	
	bool bAnchor					= true;
	#region COMMON METHOD
	void Start()
	{
		InitBubble();
	}

	/// <summary>
	/// Hides the base method rather than overriding it; Start here calls this version, which
	/// reparents the anchor to the back layer after base setup.
	/// </summary>
	void InitBubble()
	{
		base.InitBubble();
		bAnchor						= true;
		transform.SetParent(GlobalData.objGameUIBubbleBack.transform);		
	}
	#endregion

	#region NEW METHOD
	/// <summary>
	/// The grid slot is cleared at once, so grid checks see it empty while the delayed pop
	/// animation still plays.
	/// </summary>
	public override void BubblePop(BubblePopType _PopType)
	{
		tag									= "PopBubble";
		int nIndex_							= nRow * BubbleManager.nMaxCol + nCol;
		BubbleManager.listGrid[nIndex_]			= null;
		BubbleManager.listAnchoredGrid[nIndex_]	= false;
		BubbleManager.listColorGrid[nIndex_]	= BubbleColor.NONE;

		transform.SetParent(GlobalData.objGameUIPopBubble.transform);
		StartCoroutine(StartBubblePopSpriteAnimation(_PopType));
	}

	IEnumerator StartBubblePopSpriteAnimation(BubblePopType _PopType)
	{
		yield return new WaitForSeconds(fPopTimer);
	
		//현재 버블의 자식이 있으면 : 꽃, 태엽, 별똥별
		DeleteChild();

		Destroy(myCollider);
		ScoreManager.Instance.AddScoreObject(ScoreManager.Instance.IncreaseScore(_PopType), transform.position, 0);
		if (_PopType == BubblePopType.Drop)
		{
			ShellBox.Instance.AddShellBox(1);
		}
		yield return StartCoroutine(SpriteAnimationRoutine(SABubble.BubblePop, myImage));
		Destroy(gameObject);
	}

	public override bool GetFixedAnchorBubble()
	{
		return bAnchor;
	}

	/// <summary>
	/// A plain Anchor accepts any color; a typed anchor compares its type value minus 40 with the
	/// color value, e.g. type 43 accepts color 3; true means the swallow has started.
	/// </summary>
	public override bool BubbleLastCollisionProcess(Bubble _CatapultBubble)
	{
		if(eBubbleType == BubbleType.Anchor)
		{
			StartCoroutine(AnchorAbsorb(_CatapultBubble));
			return true;
		}
		else
		{
			int nAnchorColor	= (int)eBubbleType - 40;

			if(nAnchorColor == (int)_CatapultBubble.GetColor())
			{
				StartCoroutine(AnchorAbsorb(_CatapultBubble));
				return true;
			}
		}
	
		return false;
	}
	/// <summary>
	/// The shot moves toward the anchor at a speed proportional to the remaining distance, snaps
	/// within 0.05, shrinks, and only then frees the anchor's grid slot and Box link.
	/// </summary>
	IEnumerator AnchorAbsorb(Bubble _CatapultBubble)
	{
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_SWALLOW, false);
		float fDistance_		= Vector2.Distance(_CatapultBubble.transform.position, transform.position);
		while (fDistance_ > 0.05f)
		{
			fDistance_ = Vector2.Distance(_CatapultBubble.transform.position, transform.position);
			_CatapultBubble.transform.position = Vector2.MoveTowards(_CatapultBubble.transform.position, transform.position, Time.deltaTime * fDistance_ * 10f);
			yield return null;
		}
		if (fDistance_ <= 0.05f)
		{
			_CatapultBubble.transform.position = transform.position;
		}

		yield return StartCoroutine(ScaleTo(_CatapultBubble, 0.5f));
		int nIndex_					= nRow * BubbleManager.nMaxCol + nCol;
		BubbleManager.listGrid[nIndex_]			= null;
		BubbleManager.listAnchoredGrid[nIndex_]	= false;
		BubbleManager.listColorGrid[nIndex_]	= BubbleColor.NONE;
		BubbleManager.listBoxGrid[nIndex_].SetBubbleLink(null);
		bAnchor			=false;		
	}
	
	/// <summary>
	/// Lerps from the start scale toward zero over the duration and destroys the shot once x scale
	/// drops below 0.1, e.g. scale 1 over 0.5 seconds ends after about 0.45 seconds.
	/// </summary>
	IEnumerator ScaleTo(Bubble _CatapultBubble, float duration)
	{
		float timeThrough_				= 0.0f;
		Vector3 scale_					= new Vector3(0.0f, 0.0f, 0.0f);
		Vector3 initialScale_			= _CatapultBubble.transform.localScale;
		while(_CatapultBubble.transform.localScale.x >= 0.1)
		{
			timeThrough_				+= Time.deltaTime;
			Vector3 target = Vector3.Lerp(initialScale_, scale_, timeThrough_ / duration);
			_CatapultBubble.transform.localScale = target;
			yield return null;
		}
		
		if(_CatapultBubble.transform.localScale.x <= 0.1)
		{
			_CatapultBubble.DestroyBubble();
		}
	}
	
	#endregion

}
