/*
 * Drives one bubble of a grid shooter as a Unity component. Starter bubbles and landed shots write
 * their color, transform and anchored state into the shared flat arrays of BubbleManager at index
 * row * nMaxCol + col, and the popping subclasses clear those slots again. A shot bubble moves in
 * a coroutine that circle-casts each frame's step, bounces off tagged walls and stops on touching
 * a bubble or a Bouncer, recording the nearest empty Box, which CollisionBubble then snaps it
 * into. Unanchored or cleared bubbles fall under hand-rolled gravity coroutines around a call to
 * their subclass's BubblePop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The virtual members at the end do nothing here, so each bubble kind gets its popping and
/// collision behavior from a subclass.
/// </summary>
public class Bubble : MonoBehaviour
{
	/// <summary>
	/// Together with BubbleManager.nMaxCol these give the flat grid index; for example row 2, col 3
	/// with an nMaxCol of 11 gives 2 * 11 + 3 = 25.
	/// </summary>
	public int						nRow;
	public int						nCol;
	public BubbleType				eBubbleType;
	public BubbleColor				eColor;
	/// <summary>
	/// Set through SetBubble before Start runs, because InitBubble reads it to decide whether the
	/// bubble is registered on the grid at once or waits to be shot.
	/// </summary>
	protected bool					bStarterBubble;
	protected bool					bClearShootBubble;
	protected bool					bOnGrid;			// 버블의 배치상태
	protected bool					bAnchored;			// 버블이 그리드에 연결 유무
	protected bool					bMoving;
	/// <summary>
	/// Ends the flight loop in PathMoveBubble; ShootBubble clears it and SetCollision lets other
	/// code set it.
	/// </summary>
	protected bool					bCollision;
	protected CircleCollider2D		myCollider;
	protected RectTransform			myRectTransform;
	protected Image					myImage;

	protected bool					bPopFlag;			// 버블 터짐 플래그
	protected float					fPopTimer;			// 버블 터지는 타임
	protected bool					bPopStart;			// 내가 터진 버블인지 체크하는 변수(재귀호출 대신 사용)
	protected bool					bDropFlag;			// 버블 낙하 플래그

	/// <summary>
	/// Both are reset every flight step and hold the nearest hit bubble and the nearest unlinked
	/// Box found in that step; SetBubblePosition snaps to the Box.
	/// </summary>
	protected Bubble				BubbleLastCollision;
	protected Box					BoxLastCollision;

	/// <summary>
	/// Updated before each cast, so after wall bounces it holds the bounced direction, not the
	/// launch direction.
	/// </summary>
	protected Vector3				vLastShootDir = new Vector3();
	protected bool					bReflect;
	/// <summary>
	/// Counts every bounce in reflect mode and ends the flight once it reaches the skill's limit;
	/// nReflectEffectCount only grows on bubble hits.
	/// </summary>
	protected int					nReflectCount;
	protected int					nReflectEffectCount;

	#region COMMON METHOD
	/// <summary>
	/// useGUILayout false skips Unity's OnGUI layout pass for this behaviour.
	/// </summary>
	void Start()
	{
		this.useGUILayout	= false;
		InitBubble();
	}

	/// <summary>
	/// Components are fetched here, so subclasses that hide this method still get them by calling
	/// base.InitBubble first.
	/// </summary>
	public void  InitBubble()
	{
		myCollider				= GetComponent<CircleCollider2D>();
		myRectTransform			= GetComponent<RectTransform>();
		myImage					= GetComponent<Image>();
		if (bStarterBubble)		// 시작 버블 배치
		{
			int nIndex_			= nRow * BubbleManager.nMaxCol + nCol;
			BubbleManager.listColorGrid[nIndex_]		= eColor;
			BubbleManager.listGrid[nIndex_]				= this.transform;
			BubbleManager.listAnchoredGrid[nIndex_]		= true;
			bOnGrid				= true;
			bAnchored			= true;
			bMoving				= true;
		}
		else
		{
			bOnGrid				= false;
			bAnchored			= false;
			bMoving				= false;
			
			if (bClearShootBubble)
			{
				// A clear-shoot bubble loses its collider entirely instead of keeping a disabled
				// one.
				Destroy(myCollider);
			}
			else
			{
				// Other bubbles keep a disabled, solid collider until ShootBubble enables it.
				myCollider.enabled	= false;
				myCollider.isTrigger = false;
			}
		}
	}

	/// <summary>
	/// True while BubbleManager still reports this bubble's color in play.
	/// </summary>
	public bool ChangeBubble()
	{
		if (BubbleManager.Instance.ContainColor(eColor) == true)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The direction is used unnormalized as the per-frame step, so its length scales the flight
	/// speed.
	/// </summary>
	public void ShootBubble(Vector3 _vShootDir)
	{
		myCollider.enabled	= true;
		bMoving				= true;						// 버블 발사 or 그리드와 충돌 하지 않음
		bCollision			= false;
		StartCoroutine(PathMoveBubble(_vShootDir));
	}
	IEnumerator PathMoveBubble(Vector3 _vShootDir)
	{
		Vector3 vPathDir_					= _vShootDir;
		while (!bCollision)
		{
			// Stops before moving when the reflection count has reached the skill's limit, the
			// green skill is active and the skill code is not 11111.
			if(GetReflectCount() >= SkillManager.Instance.GetSkillReflect(SkillManager.Instance.GetSkillCode()) && SkillManager.Instance.GetIsSkillColor(SkillManager.SkillColor.Green) == true && SkillManager.Instance.GetSkillCode() != 11111)
			{
				bCollision = true;
				break;
			}

			// Cleared each step so that only this step's hits decide where the bubble lands.
			BubbleLastCollision	= null;
			BoxLastCollision	= null;
			float fMostBubbleDistance_ = 0;

			// Step is dir * nMoveSpeed * 0.01 * deltaTime * 60; at 60 fps deltaTime * 60 is 1, so
			// a unit direction with nMoveSpeed 10 moves 0.1 world units per frame, and other frame
			// rates cover the same distance per second.
			Vector2 vNextPosition_ = (Vector2)(transform.position + (vPathDir_ * GlobalData.nMoveSpeed * 0.01f * Time.deltaTime * 60f));
			
			Ray2D rayCircleCast_				= new Ray2D(transform.position, vPathDir_);
			vLastShootDir						= vPathDir_;
			// Sweeps a bubble-sized circle over exactly this step's distance, so a fast bubble
			// cannot pass through a bubble between two frames.
			RaycastHit2D[] arCircleCastHits_	= Physics2D.CircleCastAll(rayCircleCast_.origin, GlobalData.fCollWorldSizeRadius, rayCircleCast_.direction, Vector2.Distance(rayCircleCast_.origin, vNextPosition_));
			foreach (RaycastHit2D collisionTarget_ in arCircleCastHits_)
			{	
				// Jellyfish hits do not stop the flight; the jellyfish is only notified while its
				// life is above zero.
				if (collisionTarget_.transform.CompareTag("JellyFish"))
				{
					Jellyfish	MyJellyFish		= collisionTarget_.collider.gameObject.GetComponent<Jellyfish>();
					if(MyJellyFish.GetLife() > 0)
					{
						MyJellyFish.CollisionBubble();
					}
				}
				if (collisionTarget_.transform.CompareTag("Bubble"))		// 버블 충돌
				{	
					bCollision			= true;
					float fDistance_	= Vector3.Distance(this.transform.position, collisionTarget_.transform.position);
					// Keeps the closest hit bubble; the first hit is taken because
					// BubbleLastCollision starts null, so the zero starting distance never blocks
					// it.
					if ((BubbleLastCollision == null) || (fMostBubbleDistance_ > fDistance_))
					{
						fMostBubbleDistance_ = fDistance_;
						BubbleLastCollision	= collisionTarget_.collider.gameObject.GetComponent<Bubble>();
						
						//이동중인 버블의 위치에 가장 근접한 빈공간 Box를 검색
						float fMostBoxDistance_	= -1;
						// Searches around the contact point, not the bubble, and skips Boxes
						// already linked to a bubble.
						Collider2D[] arEmptyBox = Physics2D.OverlapCircleAll(collisionTarget_.point, GlobalData.fWorldRadius);
						foreach (Collider2D collisionBox_ in arEmptyBox)
						{
							if (collisionBox_.CompareTag("Box"))
							{
								Box myBox_ = collisionBox_.gameObject.GetComponent<Box>();
								if(myBox_.GetBubbleLink() == null)
								{
									float fCurrentDistance_ = Vector2.Distance(collisionTarget_.point, collisionBox_.transform.position);
									if ((BoxLastCollision == null) || (fMostBoxDistance_ > fCurrentDistance_))
									{
										fMostBoxDistance_		= fCurrentDistance_;
										BoxLastCollision	= myBox_;
									}
								}
							}
						}
					}

					// In reflect mode the first bubble hit counts as a reflection and ends the
					// scan of the remaining hits, while bCollision still ends the flight.
					if(bReflect == true)
					{
						if (SkillManager.Instance.GetSkillCode() != 11111)
						{
							SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_GREEN_SKILL, false);
						}
						nReflectCount++;
						nReflectEffectCount++;
						break;
					}
				}				
			}
		
			// After a bubble hit the bubble is left where it was this frame; the step position is
			// not applied.
			if(bCollision == true)
			{
				break;
			}
			// Walls are tested at the step's end point; every overlapping collider is checked in
			// order.
			Collider2D[] arColBouncer_ = Physics2D.OverlapCircleAll(vNextPosition_, GlobalData.fWorldRadius);
			foreach(Collider2D BouncerColl_ in arColBouncer_)
			{
				if(BouncerColl_.CompareTag("Bouncer"))
				{
					// In reflect mode a Bouncer only flips upward motion; with skill code 11111
					// the flight ends at once without applying the step.
					if(bReflect == true)
					{
						if(vPathDir_.y > 0)
						{
							if (SkillManager.Instance.GetSkillCode() != 11111)
							{
								SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_GREEN_SKILL, false);
							}
							nReflectCount+=1;
							vPathDir_.y = -vPathDir_.y;
							if(SkillManager.Instance.GetSkillCode() == 11111)
							{					
								bCollision = true;
								yield break;
							}							
						}						
					}
					else
					{
						// Without reflect mode a Bouncer ends the flight and picks the nearest
						// empty Box around the step's end point, with a doubled radius when the
						// first query returns no colliders.
						bCollision = true;
						float fMostBoxDistance_	= -1f;
						Collider2D[] arEmptyBox_ = Physics2D.OverlapCircleAll(vNextPosition_, GlobalData.fWorldRadius);
						if(arEmptyBox_.Length == 0)
						{
							arEmptyBox_	= Physics2D.OverlapCircleAll(vNextPosition_, GlobalData.fWorldRadius*2);
						}
						foreach(Collider2D collisionBox_ in arEmptyBox_)
						{
							if(collisionBox_.CompareTag("Box"))
							{
								Box MyBox_ = collisionBox_.gameObject.GetComponent<Box>();
								if(MyBox_.GetBubbleLink() == null)
								{
									float fCurrentDistance_ = Vector2.Distance(vNextPosition_, collisionBox_.transform.position);
									if ((BoxLastCollision == null) || (fMostBoxDistance_ > fCurrentDistance_))
									{
										fMostBoxDistance_		= fCurrentDistance_;
										BoxLastCollision	= MyBox_;
									}
								}
							}
						}
					}
					// A Bouncer ends the wall scan for this frame, so colliders after it are not
					// handled.
					break;
				}
				else if(BouncerColl_.CompareTag("SideBouncer"))
				{
					// A side wall is located by a ray along the path; the bubble is placed on the
					// SideRayBouncer hit point and its x direction mirrored.
					Ray2D sideBouncerRay_ = new Ray2D( transform.position, vPathDir_);
					RaycastHit2D[] arSideBouncerHits_ = Physics2D.RaycastAll(sideBouncerRay_.origin, sideBouncerRay_.direction);
					foreach(RaycastHit2D side in arSideBouncerHits_)
					{
						if(side.collider.CompareTag("SideRayBouncer"))
						{
							if(bReflect == true)
							{
								if(SkillManager.Instance.GetSkillCode() != 11111)
								{
									SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_GREEN_SKILL, false);
								}
								nReflectCount++;
							}
							// A nearly vertical path gets a sideways x first so the mirror has an
							// effect; at x = -1 with direction (0, 1) it becomes (-0.5, 1),
							// normalized to about (-0.447, 0.894), then mirrored to (0.447,
							// 0.894), heading back toward the middle.
							if(Mathf.Abs(vPathDir_.x) < 0.0001f)
							{
								if(transform.position.x < 0)
								{
									vPathDir_.x = -0.5f;
								}
								else
								{
									vPathDir_.x = 0.5f;
								}
								vPathDir_ = vPathDir_.normalized;
							}
							vNextPosition_	= side.point;
							vPathDir_.x		= -vPathDir_.x;
						}
					}
				}
				else if(BouncerColl_.CompareTag("BottomReflect"))
				{
					// The bottom wall only flips downward motion and only in reflect mode;
					// otherwise the bubble passes through.
					if(vPathDir_.y < 0)
					{
						if(bReflect == true)
						{
							if (SkillManager.Instance.GetSkillCode() != 11111)
							{
								SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_GREEN_SKILL, false);
							}
							nReflectCount++;
							vPathDir_.y = -vPathDir_.y;
						}
					}
				}
				else if(BouncerColl_.CompareTag("TopReflect"))
				{
					if(bReflect == true)
					{
						if(vPathDir_.y > 0)
						{
							if (SkillManager.Instance.GetSkillCode() != 11111)
							{
								SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_GREEN_SKILL, false);
							}
							nReflectCount+=1;
							vPathDir_.y = -vPathDir_.y;
							if(SkillManager.Instance.GetSkillCode() == 11111)
							{					
								bCollision = true;
								yield break;
							}							
						}
					}
				}
			}

			// Also applied after a Bouncer stop, so the bubble ends at the step's end point before
			// the loop exits.
			transform.position	= vNextPosition_;
			yield return null;
		}
	}

	/// <summary>
	/// SetBubblePosition must run first because it sets the row and column that UpdateGrid writes
	/// to; the name count includes this bubble since its tag was just changed.
	/// </summary>
	public void CollisionBubble()
	{
		transform.SetParent(GlobalData.objGameUIBubble.transform);
		SetBubblePosition();
		UpdateGrid();
		gameObject.tag		= "Bubble";
		gameObject.name		= gameObject.tag + GameObject.FindGameObjectsWithTag("Bubble").Length;
		myCollider.isTrigger = true;
	}	

	/// <summary>
	/// With no Box recorded, position, row and column stay as they were.
	/// </summary>
	void SetBubblePosition()		// 버블 충돌시 가장 가까운 Box로 이동시키기
	{
		//가장 가까운 빈공간 Box로 현재 버블 이동
		Box BestBoxCollision	= BoxLastCollision;
		if (BestBoxCollision != null)
		{
			BestBoxCollision.SetBubbleLink(this);
			transform.localPosition = BestBoxCollision.transform.localPosition;
			nRow		= BestBoxCollision.GetRow();
			nCol		= BestBoxCollision.GetCol();
		}
	}

	void UpdateGrid()
	{
		int nIndex_								= nRow * BubbleManager.nMaxCol + nCol;
		BubbleManager.listGrid[nIndex_]			= transform;
		BubbleManager.listColorGrid[nIndex_]	= eColor;
		BubbleManager.listAnchoredGrid[nIndex_]	= true;
		bOnGrid			= true;
		bAnchored		= true;
	}

	/// <summary>
	/// Each bubble starts its pop only once: it must be on the grid, flagged to pop and not yet
	/// started.
	/// </summary>
	public void PopStarter(BubblePopType _PopType)		// Pop 시작한 Bubble
	{
		if (bOnGrid && bPopFlag && (bPopStart == false))
		{
			bPopStart	= true;
			BubblePop(_PopType);
		}
	}

	/// <summary>
	/// Frame 0 is not assigned here; each time the elapsed time passes DelayTime the remainder
	/// carries over, e.g. DelayTime 0.05 and deltaTime 0.03 advance on the second frame with 0.01
	/// left, and the loop ends after the last frame.
	/// </summary>
	protected IEnumerator SpriteAnimationRoutine(SABubble _eSpriteAnimationName, Image _Image)
	{
		SpriteChunk	sprChunk_	= SADataTable.Instance.GetSpriteAnimation(_eSpriteAnimationName);
		float fTime_			= 0.0f;
		int nFrame_				= 0;
		Sprite SprImage_		= sprChunk_.GetAnimationFrame(nFrame_);
		while(SprImage_ != null)
		{
			fTime_				+= Time.deltaTime;
			if (fTime_ >= sprChunk_.DelayTime)
			{
				fTime_		-= sprChunk_.DelayTime;
				nFrame_     ++;
				if (sprChunk_.GetAnimationCount() == nFrame_)
				{
					break;
				}
				SprImage_                  = sprChunk_.GetAnimationFrame(nFrame_);
				_Image.sprite			= SprImage_;
				_Image.SetNativeSize();
			}
			yield return null;
		}
  }

	protected void DeleteChild()
	{
		//현재 버블의 자식이 있으면 : 꽃, 태엽, 별똥별
		if (transform.childCount > 0) {
			// Each child is detached before Destroy because Unity destroys at the end of the
			// frame; without SetParent(null) childCount would not drop and this loop would not
			// end.
			while(transform.childCount > 0)
			{
				Transform Child	= transform.GetChild(0);
				Child.SetParent(null);
				Destroy(Child.gameObject);
			}
		}
	}
	/// <summary>
	/// Refreshes bAnchored from the grid and drops only once BubbleManager.bCheckAnchorComplet is
	/// set.
	/// </summary>
	public void BubbleDropStart()
	{
		if (bOnGrid)
		{
			//그리드에 연결된 버블
			int nIndex_					= nRow * BubbleManager.nMaxCol + nCol;
			bAnchored					= BubbleManager.listAnchoredGrid[nIndex_];
			if (!bAnchored &&
				BubbleManager.bCheckAnchorComplet)
			{
				BubbleDrop();
			}
		}
	}

	public void BubbleDrop()
	{
		bDropFlag		= true;
		gameObject.layer= LayerMask.NameToLayer("DropBubble");
		gameObject.tag	= "DropBubble";
		myCollider.isTrigger = false;
		transform.SetParent(GlobalData.objGameUIDropBubble.transform);
		
		StartCoroutine(DropCheckRoutine());

	}

	/// <summary>
	/// Velocities grow by force * deltaTime * 0.01 per frame while the sideways force decays by 1%
	/// per frame; with gravity 10 at 60 fps the fall speed rises about 0.0017 per frame, so after
	/// 60 frames it moves about 0.1 units per frame.
	/// </summary>
	IEnumerator DropCheckRoutine()
	{
		Destroy(myCollider);
		float fAccelY_		= 0;
		float fGravity_		= Random.Range(GlobalData.fDropBubbleGravityMin, GlobalData.fDropBubbleGravityMax);
		float fAccelX_		= 0;
		float fForceX_		= Random.Range(-GlobalData.fDropBubbleForce, GlobalData.fDropBubbleForce);
		while (transform.position.y > GlobalData.fDropCheckLine)
		{
			Vector3 vPosition = transform.position;
			vPosition.x += (fAccelX_ * Time.deltaTime * 60f);
			vPosition.y -= (fAccelY_ * Time.deltaTime * 60f);
			transform.position = vPosition;
			fForceX_ *= .99f;
			fAccelX_ += (fForceX_ * Time.deltaTime * 0.01f);
			fAccelY_ += (fGravity_ * Time.deltaTime * 0.01f);
			// Past x = ±2.5 both sideways terms reverse, bouncing the bubble off the screen edges.
			if ((transform.position.x < -2.5f) || (transform.position.x > 2.5f))
			{
				fForceX_ = -fForceX_;
				fAccelX_ = -fAccelX_;
			}

			yield return null;
		}
		// Reaching fDropCheckLine pops the bubble with the Drop type, which the subclasses score
		// and count.
		BubblePop(BubblePopType.Drop);
		SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BUBBLE_EXPLODE, false);
	}

	public void PushBubbleStartRoutine(RectTransform _BoxRectTransform, Vector3 _vDir, float _fLength, float _fSpeed)
	{
		StartCoroutine(PushBubbleRoutine(_BoxRectTransform, _vDir, _fLength, _fSpeed));
	}

	/// <summary>
	/// Moves against _vDir until it is _fLength from the Box, then eases back with Lerp and snaps
	/// once within 3 units; the distance is measured before each move, so the push overshoots by
	/// one step.
	/// </summary>
	public IEnumerator PushBubbleRoutine(RectTransform _BoxRect, Vector3 _vDir, float _fLength, float _fSpeed)
	{
		float fDistance_ = 0;
		if(myRectTransform == null)
		{
			myRectTransform	= gameObject.GetComponent<RectTransform>();
		}
		while( fDistance_ < _fLength)
		{
			fDistance_ = Vector3.Distance(_BoxRect.localPosition,
			myRectTransform.localPosition);
			myRectTransform.localPosition = myRectTransform.localPosition - (_vDir * Time.deltaTime * _fSpeed);
			yield return null;
		}
		while(fDistance_ > 3)
		{
			fDistance_ = Vector3.Distance(_BoxRect.localPosition, myRectTransform.localPosition);
			myRectTransform.localPosition = Vector3.Lerp(myRectTransform.localPosition, _BoxRect.localPosition, Time.deltaTime * _fSpeed * 0.1f);
			yield return null;
		}
		myRectTransform.localPosition = _BoxRect.localPosition;
		yield break;
	}

	/// <summary>
	/// Skill bubbles draw their timer from a range 0.5 shorter; the subclass pop waits fPopTimer
	/// while ClearShootPhysics flies for the same time.
	/// </summary>
	public void BubbleClearShoot(bool _bSkillBubble)
	{
		gameObject.layer= LayerMask.NameToLayer("DropBubble");

		if(_bSkillBubble)
		{
			SetPopFlag(true, Random.Range(GlobalData.fClearPopTimerMin, GlobalData.fClearPopTimerMax-0.5f));
		}
		else
		{
			SetPopFlag(true, Random.Range(GlobalData.fClearPopTimerMin, GlobalData.fClearPopTimerMax));
		}

		BubblePop(BubblePopType.ClearShoot);
	
		StartCoroutine(ClearShootPhysics());
	}
	
	IEnumerator ClearShootPhysics()
	{
		// A negative start makes the bubble rise first, since y is reduced by this value, until
		// gravity turns it downward.
		float fAccelY_		= Random.Range(-0.140f, -0.100f);
		float fGravity_		= Random.Range(GlobalData.fDropBubbleGravityMin, GlobalData.fDropBubbleGravityMax);
		float fAccelX_		= 0;
		float fForceX_		= Random.Range(-6f, 6f);
		float fTime			= 0;

		if (myCollider == null)
		{
			myCollider	= gameObject.AddComponent<CircleCollider2D>();
		}
		Destroy(myCollider);

		while (fPopTimer > fTime)
		{
			Vector3 vPosition		= transform.position;
			vPosition.x			+= (fAccelX_ * Time.deltaTime * 60f);
			vPosition.y			-= (fAccelY_ * Time.deltaTime * 60f);
			transform.position	= vPosition;
			fForceX_		*= .99f;
			fAccelX_		+= (fForceX_ * Time.deltaTime * 0.01f);
			fAccelY_		+= (fGravity_ * Time.deltaTime * 0.01f);
			if ((transform.position.x < -2.5f) || (transform.position.x > 2.5f))
			{
				fForceX_ = -fForceX_;
				fAccelX_ = -fAccelX_;
			}
			fTime			+= Time.deltaTime;
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Uses a fixed 1.5 second timer and no sideways force, so the bubble goes straight up and back
	/// down.
	/// </summary>
	public void BubbleClearShellBox()
	{
		gameObject.layer= LayerMask.NameToLayer("DropBubble");
		SetPopFlag(true, 1.5f);
	
		BubblePop(BubblePopType.ClearShoot);
		
		StartCoroutine(ClearShootShellBoxPhysics());
	}
	
	IEnumerator ClearShootShellBoxPhysics()
	{
		// With gravity 10 at 60 fps this value grows about 0.00167 per frame, so the rise stops
		// after about 72 frames, roughly 1.2 seconds.
		float fAccelY_		= -0.120f;
		float fGravity_		= 10.0f;
		float fAccelX_		= 0;
		float fForceX_		= 0;
		float fTime			= 0;
		
		if (myCollider == null)
		{
			myCollider	= gameObject.AddComponent<CircleCollider2D>();
		}		
		Destroy(myCollider);
		
		while (fPopTimer > fTime)
		{
			Vector3 vPosition		= transform.position;
			vPosition.x			+= (fAccelX_ * Time.deltaTime * 60f);
			vPosition.y			-= (fAccelY_ * Time.deltaTime * 60f);
			transform.position	= vPosition;
			fForceX_		*= .99f;
			fAccelX_		+= (fForceX_ * Time.deltaTime * 0.01f);
			fAccelY_		+= (fGravity_ * Time.deltaTime * 0.01f);
			if ((transform.position.x < -2.5f) || (transform.position.x > 2.5f))
			{
				fForceX_ = -fForceX_;
				fAccelX_ = -fAccelX_;
			}
			fTime			+= Time.deltaTime;			
			yield return null;
		}
	}
	#endregion

	#region PROPERTY METHOD
	public void DestroyBubble()
	{
		Destroy(myCollider);
		Destroy(gameObject);
	}

	/// <summary>
	/// The defaults register a starter bubble at row 0, col 0, and the call has to come before
	/// Start to take effect.
	/// </summary>
	public void SetBubble(int _nRow = 0, int _nCol = 0, bool _bStarterBubble = true)
	{
		SetRow(_nRow);
		SetCol(_nCol);
		bStarterBubble	= _bStarterBubble;

	}

	public void SetRow(int _nRow)			{ nRow = _nRow; }
	public int GetRow()						{ return nRow; }

	public void SetCol(int _nCol)			{ nCol = _nCol; }
	public int GetCol()						{ return nCol; }

	public void SetBubbleType(int _nBubbleType)			{ SetBubbleType((BubbleType)_nBubbleType); }
	public void SetBubbleType(BubbleType _eBubbleType)	{ eBubbleType = _eBubbleType; }
	public BubbleType GetBubbleType()					{ return eBubbleType; }

	public void SetColor(BubbleColor _eColor)			{ eColor = _eColor; }
	public BubbleColor GetColor()						{ return eColor; }
	public bool GetisMoving()							{ return bMoving; }

	public void SetOnGrid(bool _bOnGrid)				{ bOnGrid = _bOnGrid; }

	public void SetReflect(bool _bReflect)				{ bReflect = _bReflect; }
	public bool GetReflect()							{ return bReflect; }

	public void SetCollision(bool _bCollision)			{ bCollision = _bCollision; }
	public bool GetCollision()							{ return bCollision; }

	public void SetPopTimer(float _fPopTimer)			{ fPopTimer = _fPopTimer; }
	public float GetPopTimer()							{ return fPopTimer; }

	/// <summary>
	/// The timer defaults to 0, so a pop flagged without a timer has no delay.
	/// </summary>
	public void SetPopFlag(bool _bPopFlag, float _fPopTimer = 0f)
	{
		bPopFlag		= _bPopFlag;
		fPopTimer		= _fPopTimer;
	}
	public bool GetPopFlag() { return bPopFlag		; }

	public void SetDropFlag(bool _bDropFlag) { bDropFlag = _bDropFlag; } 
	public bool GetDropFlag() { return bDropFlag; }

	public Vector3 GetLastShootDir() { return vLastShootDir; }
	public Box GetLastCollisionBox() { return BoxLastCollision; }
	public Bubble GetLastCollisionBubble() { return BubbleLastCollision; }

	public int GetReflectCount()								{ return nReflectCount; }
	public int	GetReflectEffectCount()							{ return nReflectEffectCount;}
	public bool GetBubbleTypeUrchin()							
	{ 
		if(eBubbleType == BubbleType.Urchin)
		{
			return true;
		}
		return false;
	}
	public void SetClearShootBubble(bool _bClear)				{ bClearShootBubble	= _bClear; }

	public void SetEnableCollider(bool _bEnable)				{ myCollider.enabled = _bEnable; }

	public virtual void BubblePop(BubblePopType _PopType) {}
	/// <summary>
	/// Returns whether this bubble took over the landing of the given shot bubble; the base bubble
	/// never does.
	/// </summary>
	public virtual bool BubbleLastCollisionProcess(Bubble _CatapultBubble) { return false; }
	public virtual bool GetFixedAnchorBubble() {return false;}

	public virtual bool GetIsStarfish()	{	return false; }
	#endregion
}
