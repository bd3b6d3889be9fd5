/*
 * Runs a skill bubble that starts one of three skills at its own row and column, chosen by
 * ActionType. The skill starts either when a shot bubble's last collision lands on it, which also
 * pops the shot as ObjectPop, or when it is popped with the Skill pop type; bBubbleCollision keeps
 * the second route from firing after the first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleSkill : Bubble
{
	/// <summary>
	/// Red starts skill 11000, Yellow 10100 and Blue 10001; Max matches no case and starts nothing.
	/// </summary>
	public enum SkillBubbleActionType
	{
		Red = 0,
		Yellow,
		Blue,
		Max
	};

	public SkillBubbleActionType ActionType;
	bool bBubbleCollision;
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


		// All three must hold: skill code not 11111, a Skill pop type, and no earlier collision
		// trigger on this bubble.
		if (SkillManager.Instance.GetSkillCode() != 11111 && _PopType == BubblePopType.Skill && bBubbleCollision == false)
		{
			switch (ActionType)
			{
				case SkillBubbleActionType.Red:
				{
					SkillProcess.StartSkillProcess(11000, nRow, nCol );
				}
				break;
				case SkillBubbleActionType.Yellow:
				{
					SkillProcess.StartSkillProcess(10100, nRow, nCol);
				}
				break;
				case SkillBubbleActionType.Blue:
				{
					SkillProcess.StartSkillProcess(10001, nRow, nCol);
				}
				break;
			}
		}

		ScoreManager.Instance.AddScoreObject(ScoreManager.Instance.IncreaseScore(_PopType), transform.position);

		if (_PopType == BubblePopType.Drop)
		{
			ShellBox.Instance.AddShellBox();
		}

		yield return StartCoroutine(SpriteAnimationRoutine(SABubble.BubblePop, myImage));
		Destroy(this.gameObject);
	}

	public override bool BubbleLastCollisionProcess(Bubble _CatapultBubble)
	{
		// The shot is set on the grid and flagged to pop with no delay before it is popped as
		// ObjectPop.
		_CatapultBubble.SetOnGrid(true);
		_CatapultBubble.SetPopFlag(true, 0f);

		_CatapultBubble.PopStarter(BubblePopType.ObjectPop);

		switch (ActionType)
		{
			case SkillBubbleActionType.Red:
			{
				SkillProcess.StartSkillProcess(11000, nRow, nCol);
			}
			break;
			case SkillBubbleActionType.Yellow:
			{
				SkillProcess.StartSkillProcess(10100, nRow, nCol);
			}
			break;
			case SkillBubbleActionType.Blue:
			{
				SkillProcess.StartSkillProcess(10001, nRow, nCol);
			}
			break;
		}

		// Set after the skill starts, so a later Skill pop of this bubble does not start it again.
		bBubbleCollision = true;

		return true;
	}
}
