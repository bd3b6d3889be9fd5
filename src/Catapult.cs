/*
 * Manages the shooter's queue of up to three bubbles: the one ready to fire, the next one, and an
 * optional third slot unlocked by an item. It also draws the dotted aiming guide that follows the
 * pointer. Init must run first, because it caches the slot positions and builds the pool of guide
 * dots that every later method uses. Each frame while drawing is on, MakeLine casts a path of
 * bounce points into listLinePos and DrawLine spreads the dots along it. Outside callers drive
 * refilling through SetSpawn, CreateCatapultBubble and ReloadBubble. Swaps and moves are animated
 * by coroutines that hold bSwap or bBubbleReady while they run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Catapult : MonoBehaviour {

		/// <summary>
		/// Single scene-wide instance, set by InitInstance and read through Instance.
		/// </summary>
		static Catapult s_Instance = null;

		static public Catapult Instance
		{
				get
				{
						return s_Instance;
				}
		}

		static public bool IsInstance()
		{
				// Uses Unity's object-to-bool conversion, so an instance whose object was
				// destroyed also reads as false.
				if (s_Instance)
				{
						return true;
				}
				return false;
		}

		public void InitInstance()
		{
				// The first component to call this becomes the instance, and any later caller
				// destroys its own GameObject.
				if (s_Instance == null)
				{
						s_Instance = this;
				}
				else
				{
						Destroy(gameObject);
				}
		}

		/// <summary>
		/// Set by SetSpawn; the create methods only act while it is true and clear it afterwards,
		/// so each SetSpawn(true) allows one refill pass.
		/// </summary>
		bool bSpawnNext = false;
		/// <summary>
		/// False while MoveCatapult animates the next bubble into the shooter slot; read through
		/// GetCatapultReady.
		/// </summary>
		bool bBubbleReady = true;
		/// <summary>
		/// True while a swap animation runs; SwapStart refuses to start another swap until it
		/// clears.
		/// </summary>
		bool bSwap = false;
		/// <summary>
		/// Becomes true once the opening pair has been created, so CreateCatapultStartBubble runs
		/// only once.
		/// </summary>
		bool bCreateStartBubble = false;

		GameObject objCatapultPosition;
		GameObject objExtraPosition;
		GameObject objExtraPosition2;
		Vector3 vCatapultBubblePosition;
		Vector3 vExtraBubblePosition;
		Vector3 vExtraBubblePosition2;

		Vector3 vSwapPosition0;
		Vector3 vSwapPosition1;

		public Bubble objCatapultBubble = null;
		public Bubble objCatapultExtraBubble = null;
		public Bubble objCatapultExtraBubble2 = null;

		LinePointer objPoint = null;
		LinePointer[] objPointers;
		bool bDrawLine = false;
		GameObject objLine;
		/// <summary>
		/// Phase offset of the guide dots along the first segment; it keeps growing and wraps
		/// within one point gap, so the dots appear to crawl forward.
		/// </summary>
		float fGuildMoveOffset = 0.0f;

		/// <summary>
		/// Corner points of the aiming path: the shooter position, then each wall bounce point,
		/// then the end point.
		/// </summary>
		List<Vector3> listLinePos = new List<Vector3>();

		Vector2 vGuideDir = new Vector2(0, 1);

		/// <summary>
		/// Vector2.zero here means no cached position, which forces MakeLine to rebuild the path on
		/// its next call.
		/// </summary>
		Vector2 vPrevMousePosition = Vector2.zero;

		/// <summary>
		/// Set whenever the aiming cast reaches a bubble; it keeps its old value when a path ends
		/// on a wall instead.
		/// </summary>
		public Bubble LastTargetBubble = null;

		bool bSkillReady = false;
		bool bSKillPopReady = false;

		Vector2 vSkillGreenDir;

		//발사위치 초기화
		public void Init()
		{
				bSpawnNext = false;
				bBubbleReady = true;
				bSwap = false;
				bCreateStartBubble = false;

				//CatapultBubble Position
				objCatapultPosition = transform.Find("CatapultBubblePosition").gameObject;
				// Z is flattened to 0 only for the shooter position, because this value seeds the
				// 2D path and the Vector2 casts.
				vCatapultBubblePosition = objCatapultPosition.transform.position;
				vCatapultBubblePosition.z = 0;

				vSwapPosition0 = transform.Find("SwapPosition1").gameObject.transform.position;
				vSwapPosition1 = transform.Find("SwapPosition2").gameObject.transform.position;

				//ExtraBubble Position
				objExtraPosition = transform.Find("ExtraBubblePosition").gameObject;
				vExtraBubblePosition = objExtraPosition.transform.position;

				objExtraPosition2 = transform.Find("ExtraBubblePosition2").gameObject;
				vExtraBubblePosition2 = objExtraPosition2.transform.position;

				objPoint = Resources.Load("Prefabs/LinePointer", typeof(LinePointer)) as LinePointer;
				objLine = transform.Find("LinePointers").gameObject;
				// The dot pool is built once at full size and hidden; DrawLine only repositions
				// dots and toggles their visibility, and never creates new ones.
				objPointers = new LinePointer[GlobalData.nPointerCount];
				for (int i = 0; i < GlobalData.nPointerCount; ++i)
				{
						objPointers[i] = Instantiate(objPoint, vCatapultBubblePosition, transform.rotation);
						objPointers[i].transform.SetParent(objLine.transform);
						objPointers[i].transform.localScale = Vector3.one;
						objPointers[i].Init();
						objPointers[i].SetDraw(false);
				}
		}

		void Update()
		{
				// MakeLine must run before DrawLine in the same frame, so the dots are placed on
				// the current listLinePos.
				if (bDrawLine)
				{
						MakeLine();
						DrawLine();
				}
		}

		public Sprite[] sprLinePointer;
		public Sprite[] sprLineSuperPointer;

		//갈퀴좌표 찍기
		void DrawLine()
		{
				//히트가이드좌표 찍기

				//히트가이드 색상 정하기
				Sprite sprPointer = sprLinePointer[5];
				// Defaults to sprite index 5 with a White line; both are kept for colors outside
				// the bubble color range and for skill bubbles.
				LinePointer.LineColor lineColor = LinePointer.LineColor.White;
				int nColor = (int)objCatapultBubble.GetColor();
				if ((nColor > -1) && (nColor < (int)BubbleColor.ColorMax))
				{
						if(PlayerManager.Instance.GetItemSuperGuide())
						{
								sprPointer = sprLineSuperPointer[nColor];
						}
						else
						{
								sprPointer = sprLinePointer[nColor];
						}
						lineColor = (LinePointer.LineColor)nColor;
				}
				else
				{
						if(PlayerManager.Instance.GetItemSuperGuide())
						{
								sprPointer = sprLineSuperPointer[5];
						}
						else
						{
								sprPointer = sprLinePointer[5];
						}
						lineColor = LinePointer.LineColor.White;
				}
				
				//스킬버블 색상 화이트
				if(SkillManager.Instance.GetIsSkill())
				{
						if(PlayerManager.Instance.GetItemSuperGuide())
						{
								sprPointer = sprLineSuperPointer[5];
						}
						else
						{
								sprPointer = sprLinePointer[5];
						}
						
						lineColor = LinePointer.LineColor.White;
				}


				//유도점(좌표) 갭 위치 정하고 움직이기
				fGuildMoveOffset += GlobalData.fGuildMoveOffsetSpeed;
				// Wraps the offset into the range 0 to fPointGap. With a gap of 1, an offset of
				// 1.2 becomes 0.2.
				if (fGuildMoveOffset > GlobalData.fPointGap)
				{
						fGuildMoveOffset -= GlobalData.fPointGap;
				}
				if(PlayerManager.Instance.GetItemSuperGuide())
				{
						int nPos = 0;
						int nGap = 0;
						float fLastGap = 0.0f;

						// Walks the path segment by segment and places dots fPointGap apart,
						// carrying the leftover distance across each corner. With a gap of 1 and a
						// first segment 2.5 long (offset 0), dots go at 0, 1 and 2. At 2 only 0.5
						// remains, so nPos advances and fLastGap becomes 0.5. The next dot then
						// sits 0.5 into the second segment, which keeps the spacing even at 1.
						// Once the path runs out, the remaining dots are hidden.
						for (int i = 0; i < GlobalData.nPointerCount; i++)
						{
								objPointers[i].SetSprite(sprPointer, lineColor, PlayerManager.Instance.GetItemSuperGuide());
								if (nPos < listLinePos.Count - 1)
								{
										// MoveTowards stops at the segment end, so a distance
										// longer than the segment cannot overshoot the corner.
										Vector3 vPoint = Vector3.MoveTowards(listLinePos[nPos], listLinePos[nPos + 1], (GlobalData.fPointGap * nGap) + fLastGap);
										// Only the super guide rotates each dot to face along its
										// segment.
										objPointers[i].SetRotate(MathHelper.MathDegree.Vector2ToDegree(listLinePos[nPos + 1] - listLinePos[nPos]));
										if (nPos == 0)
										{
												// The crawl offset is applied only on the first
												// segment; later segments inherit the motion through
												// fLastGap.
												vPoint = Vector3.MoveTowards(vPoint, listLinePos[nPos + 1], fGuildMoveOffset);
										}
										float fDist = Vector3.Distance(vPoint, listLinePos[nPos + 1]);
										if (fDist < GlobalData.fPointGap)
										{
												nPos++;
												nGap = 0;
												fLastGap = GlobalData.fPointGap - fDist;
										}
										else
										{
												nGap++;
										}
										objPointers[i].SetPosition(vPoint);
										objPointers[i].SetDraw(true);
								}
								else
								{
										objPointers[i].SetDraw(false);
								}
						}
				} else {
						// Same walk as the super guide, except that the dots are shortened past
						// the first bounce.
						int nPos = 0;
						int nGap = 0;
						float fLastGap = 0.0f;
						int nNextCount = 0;

						for (int i = 0; i < GlobalData.nPointerCount; i++)
						{
								objPointers[i].SetSprite(sprPointer, lineColor, PlayerManager.Instance.GetItemSuperGuide());
								// Every dot placed once nPos has reached 1 is counted, and drawing
								// stops when the count exceeds nGuildNormalSize2. The normal guide
								// therefore shows the whole first segment plus a short stub after
								// the first bounce.
								if (nPos < listLinePos.Count - 1 && nNextCount <= GlobalData.nGuildNormalSize2)
								{
										Vector3 vPoint = Vector3.MoveTowards(listLinePos[nPos], listLinePos[nPos + 1], (GlobalData.fPointGap * nGap) + fLastGap);
										if (nPos == 0)
										{
												vPoint = Vector3.MoveTowards(vPoint, listLinePos[nPos + 1], fGuildMoveOffset);
										}
										float fDist = Vector3.Distance(vPoint, listLinePos[nPos + 1]);
										if (fDist < GlobalData.fPointGap)
										{
												nPos++;
												nGap = 0;
												fLastGap = GlobalData.fPointGap - fDist;
										}
										else
										{
												nGap++;
										}
										if(nPos >= 1)
										{
												nNextCount++;
										}
										
										objPointers[i].SetPosition(vPoint);
										objPointers[i].SetDraw(true);
								}
								else
								{
										objPointers[i].SetDraw(false);
								}
						}
				}
		}

		//갈퀴좌표 생성
		void MakeLine()
		{
				// Converts the pointer from screen to world space through the camera object named
				// "MainCamera".
				Vector2 vMousePosition = (Vector2)GameObject.Find("MainCamera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
				// The path is rebuilt only when no cached position exists or the pointer has moved
				// more than fTouchReception. Small jitters keep the old path.
				if ((vPrevMousePosition == Vector2.zero) || (Vector2.Distance(vPrevMousePosition, vMousePosition) > GlobalData.fTouchReception))
				{
						vPrevMousePosition = vMousePosition;
						listLinePos.Clear();

						//방향
						Vector2 vDir = (vPrevMousePosition - (Vector2)vCatapultBubblePosition).normalized;
						vGuideDir = vDir;

						// Clamps the aim using the angles returned by Vector2ToDegree. A result
						// between -90 and 16 is raised to 16, and one above 164 or below -90
						// becomes 164. For example, -30 becomes 16 and -120 becomes 164.
						if ((MathHelper.MathDegree.Vector2ToDegree(vGuideDir) < 16) && (MathHelper.MathDegree.Vector2ToDegree(vGuideDir) > -90))
						{
								vGuideDir = MathHelper.MathDegree.DegreeToVector2(16).normalized;
						}
						else if ((MathHelper.MathDegree.Vector2ToDegree(vGuideDir) > 164) || (MathHelper.MathDegree.Vector2ToDegree(vGuideDir) < -90))
						{
								vGuideDir = MathHelper.MathDegree.DegreeToVector2(164).normalized;
						}

						//생성버블 위치 1번째
						listLinePos.Add(vCatapultBubblePosition);
						MakeLineCheckPoint((Vector2)vCatapultBubblePosition, vGuideDir, 0);
				}
		}

		/// <summary>
		/// Extends listLinePos from _vOrigin along _vDir and returns the final point. It recurses
		/// once for each side-wall bounce. _obj is the wall the ray starts on, so that the
		/// reflected ray does not hit it again straight away.
		/// </summary>
		Vector2 MakeLineCheckPoint(Vector2 _vOrigin, Vector2 _vDir, int _nPoint, Transform _obj = null)
		{
				Vector2 vTargetPoint = Vector2.zero;
				Ray2D ray2D = new Ray2D(_vOrigin, _vDir);


				//버블검사
				RaycastHit2D[] hitCirlce = Physics2D.CircleCastAll(ray2D.origin, GlobalData.fCollWorldSizeRadius, ray2D.direction);
				foreach (RaycastHit2D hitC in hitCirlce)
				{
						if (hitC.transform.CompareTag("Bubble"))
						{
								// The point is the cast origin moved along the direction by the
								// hit distance, which is the circle's centre at contact.
								vTargetPoint = _vOrigin + _vDir * hitC.distance;
								listLinePos.Add(vTargetPoint);
								// Records the bubble that would be hit, which can be read through
								// GetLastTargetBubble.
								LastTargetBubble = hitC.collider.gameObject.GetComponent<Bubble>();
								return vTargetPoint;
						}
				}

				//영역검사
				RaycastHit2D[] hits = Physics2D.RaycastAll(ray2D.origin, ray2D.direction);
				// If no bubble is in the way, walls are checked with a thin ray. When no hit has
				// either bouncer tag, nothing is added and Vector2.zero is returned.
				foreach (RaycastHit2D hit in hits)
				{
						//벽도착하면 끝냄
						if (hit.transform.CompareTag("RayBouncer"))
						{
								listLinePos.Add(hit.point);
								vTargetPoint = hit.point;
								break;
						}
						if (hit.transform.CompareTag("SideRayBouncer"))
						{
								// Compares by name, so any wall object named like the one the ray
								// started on is also skipped.
								if ((null != _obj) && (_obj.name == hit.transform.name))
								{
										//같은 충돌체에 맞았으면 무시
										continue;
								}
								listLinePos.Add(hit.point);
								// Mirrors only x, which gives a reflection off a vertical side
								// wall. For example, (0.6, 0.8) becomes (-0.6, 0.8).
								Vector2 vReflectDir = new Vector2(-ray2D.direction.x, ray2D.direction.y);
								vTargetPoint = MakeLineCheckPoint(hit.point, vReflectDir, _nPoint + 1, hit.transform);
								break;
						}
				}

				return vTargetPoint;
		}


		//첫 생성
		public void CreateCatapultStartBubble(bool _bContinue)
		{
				if (bSpawnNext)
				{
						if (!bCreateStartBubble)
						{
								if (-1 == LevelData.GetBubbleFirst() || _bContinue)
								{
										PlayerManager.Instance.DecreaseShootCount(1);
										objCatapultBubble = CreateBubble(BubbleConst.s_CatapultBubbleName, vCatapultBubblePosition, 0, BubbleColor.ColorRandom);
								}
								else
								{
										PlayerManager.Instance.DecreaseShootCount(1);
										objCatapultBubble = CreateBubble(BubbleConst.s_CatapultBubbleName, vCatapultBubblePosition, 0, (BubbleColor)LevelData.GetBubbleFirst());
								}

								if (-1 == LevelData.GetBubbleSecond() || _bContinue)
								{
										PlayerManager.Instance.DecreaseShootCount(1);
										objCatapultExtraBubble = CreateBubble(BubbleConst.s_ExtraBubbleName, vExtraBubblePosition, 1, BubbleColor.ColorRandom);
								}
								else
								{
										PlayerManager.Instance.DecreaseShootCount(1);
										objCatapultExtraBubble = CreateBubble(BubbleConst.s_ExtraBubbleName, vExtraBubblePosition, 1, (BubbleColor)LevelData.GetBubbleSecond());
								}

								bCreateStartBubble = true;
								bSpawnNext = false;
						}
				}
		}

		//다음 생성
		public void CreateCatapultBubble()
		{
				if (bSpawnNext)
				{
						//본버블이 없고, BubbleWork에 도착해서 새로로드할때
						if ((null == objCatapultBubble) && PlayerManager.Instance.GetShootCount() > 0)
						{
								PlayerManager.Instance.DecreaseShootCount(1);
								objCatapultBubble = CreateBubble(BubbleConst.s_CatapultBubbleName, vCatapultBubblePosition, 0, BubbleColor.ColorRandom);
						}

						//보조버블이 없고, BubbleWork에 도착해서 새로로드할때
						if ((null == objCatapultExtraBubble) && PlayerManager.Instance.GetShootCount() > 0)
						{
								PlayerManager.Instance.DecreaseShootCount(1);
								objCatapultExtraBubble = CreateBubble(BubbleConst.s_ExtraBubbleName, vExtraBubblePosition, 1, BubbleColor.ColorRandom);
						}
						// The third slot is filled only while the extra-bubble item is active.
						if (PlayerManager.Instance.GetItemExtraBubble())
						{
								if ((null == objCatapultExtraBubble2) && PlayerManager.Instance.GetShootCount() > 0)
								{
										PlayerManager.Instance.DecreaseShootCount(1);
										objCatapultExtraBubble2 = CreateBubble("ExtraBubble2", vExtraBubblePosition2, 2, BubbleColor.ColorRandom);
								}
						}
						bSpawnNext = false;
				}
		}

		/// <summary>
		/// Builds a bubble and places it in a slot. _nExtraNum selects the parent: 0 is the shooter
		/// at full scale, 1 the next slot and 2 the third slot, both at fExtraBubbleSize. Any other
		/// value leaves the bubble unparented.
		/// </summary>
		Bubble CreateBubble(string _Name, Vector3 _vPosition, int _nExtraNum, BubbleColor _Color = BubbleColor.ColorRandom)
		{
				BubbleColor color = BubbleColor.ColorRed;
				if (_Color == BubbleColor.ColorRandom)
				{
						// ColorRandom asks BubbleManager for a colour it can serve. ColorAllRandom
						// draws from every colour from 0 up to, but not including, ColorMax.
						color = BubbleManager.Instance.ServiceableColor();
				}
				else if (_Color == BubbleColor.ColorAllRandom)
				{
						color = (BubbleColor)UnityEngine.Random.Range(0, (int)BubbleColor.ColorMax);
				}
				else
				{
						color = _Color;
				}

				// The bubble is spawned at the catapult's own position and is moved to _vPosition
				// only after it has been parented and scaled.
				GameObject ob = Instantiate(BubbleManager.dictBubble[(BubbleType)color], Instance.transform.position, Quaternion.Euler(Vector3.zero));
				Bubble bub = ob.GetComponent<Bubble>();

				if (_nExtraNum == 2)
				{
						bub.transform.SetParent(objExtraPosition2.transform);
						bub.transform.localScale = new Vector3(GlobalData.fExtraBubbleSize, GlobalData.fExtraBubbleSize, GlobalData.fExtraBubbleSize);
				}
				else if (_nExtraNum == 1)
				{
						bub.transform.SetParent(objExtraPosition.transform);
						bub.transform.localScale = new Vector3(GlobalData.fExtraBubbleSize, GlobalData.fExtraBubbleSize, GlobalData.fExtraBubbleSize);
				}
				else if (_nExtraNum == 0)
				{
						bub.transform.SetParent(objCatapultPosition.transform);
						bub.transform.localScale = Vector3.one;
				}

				bub.transform.position = _vPosition;
				// Every slot's bubble gets the shooter tag, whichever slot it sits in; only its
				// name tells the slots apart.
				bub.tag = BubbleConst.s_CatapultBubbleName;
				bub.name = _Name;


				return bub;
		}

		//포수 변경
		public void NotColorCheck()
		{
				if (null != objCatapultBubble)
				{
						if (!objCatapultBubble.ChangeBubble())
						{
								Destroy(objCatapultBubble.gameObject);
								objCatapultBubble = CreateBubble(BubbleConst.s_CatapultBubbleName, vCatapultBubblePosition, 0, BubbleColor.ColorRandom);
						}
				}

				if (null != objCatapultExtraBubble)
				{
						if (!objCatapultExtraBubble.ChangeBubble())
						{
								Destroy(objCatapultExtraBubble.gameObject);
								objCatapultExtraBubble = CreateBubble(BubbleConst.s_ExtraBubbleName, vExtraBubblePosition, 1, BubbleColor.ColorRandom);
						}
				}

				if (null != objCatapultExtraBubble2)
				{
						if (!objCatapultExtraBubble2.ChangeBubble())
						{
								Destroy(objCatapultExtraBubble2.gameObject);
								objCatapultExtraBubble2 = CreateBubble("ExtraBubble2", vExtraBubblePosition2, 2, BubbleColor.ColorRandom);
						}
				}
		}

		public void RemoveSkillBubble()
		{

				if (objCatapultBubble.transform.childCount > 0)
				{
						// Detaches each child before destroying it. Destroy only takes effect
						// later, so without the detach childCount would not drop and the loop
						// would never end.
						while (objCatapultBubble.transform.childCount > 0)
						{
								Transform _child = objCatapultBubble.transform.GetChild(0);

								_child.SetParent(null);
								Destroy(_child.gameObject);
						}
				}


		}
		/// <summary>
		/// Drops any old skill overlay, then loads the prefab named with the current skill code and
		/// attaches it at the shooter bubble's centre.
		/// </summary>
		public void ReloadSkillBubble()
		{
				RemoveSkillBubble();
				if (SkillManager.Instance.GetIsSkill())
				{
						GameObject objSkillBubble = Instantiate(Resources.Load("Prefabs/SkillBubble/SkillBubble" + SkillManager.Instance.GetSkillCode().ToString(), typeof(GameObject)), objCatapultBubble.transform) as GameObject;
						objSkillBubble.transform.localScale = Vector3.one;
						objSkillBubble.transform.localPosition = Vector3.zero;
				}
		}

		//스왑
		public void ReloadBubble()
		{
				if (null == objCatapultBubble && null != objCatapultExtraBubble)
				{
						objCatapultBubble = objCatapultExtraBubble;
						objCatapultBubble.name = "CatapultBubble";
						objCatapultBubble.transform.SetParent(objCatapultPosition.transform);
						StartCoroutine(MoveCatapult());
						objCatapultExtraBubble = null;
				}

				if (PlayerManager.Instance.GetItemExtraBubble())
				{
						if (null == objCatapultExtraBubble && null != objCatapultExtraBubble2)
						{
								objCatapultExtraBubble = objCatapultExtraBubble2;
								objCatapultExtraBubble.name = "ExtraBubble";
								objCatapultExtraBubble.transform.SetParent(objExtraPosition.transform);

								// The move between the two small slots is a straight lerp at
								// constant size, taking a third of the swap time.
								StartCoroutine(MoveBubbleLerp(objCatapultExtraBubble, vExtraBubblePosition2, vExtraBubblePosition, GlobalData.fExtraBubbleSize, GlobalData.fExtraBubbleSize, GlobalData.fSwapTime / 3.0f));
								objCatapultExtraBubble2 = null;
						}
				}
		}

		//스왑
		//보조버블 -> 포수버블
		IEnumerator MoveCatapult()
		{
				// Blocks GetCatapultReady until the curved move into the shooter slot has
				// finished.
				bBubbleReady = false;
				yield return StartCoroutine(MoveBubbleBezier(objCatapultBubble, vExtraBubblePosition, vSwapPosition0, vCatapultBubblePosition, GlobalData.fExtraBubbleSize, 1.0f, GlobalData.fSwapTime));

				bBubbleReady = true;
		}

		/// <summary>
		/// Moves a bubble along a quadratic Bezier from P0 through control point P1 to P2 over
		/// _fTime seconds, resizing it from _fSizeFrom to _fSizeTo. Time advances after each frame,
		/// so the rate stays below 1 inside the loop. The end pose is set exactly afterwards, and
		/// with _fTime at 0 or less the bubble jumps straight there.
		/// </summary>
		IEnumerator MoveBubbleBezier(Bubble _objBubble, Vector3 _vMoveP0, Vector3 _vMoveP1, Vector3 _vMoveP2, float _fSizeFrom, float _fSizeTo, float _fTime)
		{
				float fTime_ = 0.0f;
				while (fTime_ < _fTime)
				{
						float fRate_ = fTime_ / _fTime;
						_objBubble.transform.position = MathHelper.MathVector2.BezierCurve(fRate_, (Vector2)_vMoveP0, (Vector2)_vMoveP1, (Vector2)_vMoveP2);
						float fSize_ = Mathf.Lerp(_fSizeFrom, _fSizeTo, fRate_);
						_objBubble.transform.localScale = new Vector3(fSize_, fSize_, fSize_);
						fTime_ += Time.deltaTime;
						yield return null;
				}

				_objBubble.transform.localScale = new Vector3(_fSizeTo, _fSizeTo, _fSizeTo);
				_objBubble.transform.position = _vMoveP2;
		}

		/// <summary>
		/// Straight-line version of MoveBubbleBezier, with the same timing and the same final snap
		/// to the end pose.
		/// </summary>
		IEnumerator MoveBubbleLerp(Bubble _objBubble, Vector3 _vMoveP0, Vector3 _vMoveP1, float _fSizeFrom, float _fSizeTo, float _fTime)
		{
				float fTime_ = 0.0f;
				while (fTime_ < _fTime)
				{
						float fRate_ = fTime_ / _fTime;
						_objBubble.transform.position = Vector3.Lerp(_vMoveP0, _vMoveP1, fRate_);
						float fSize_ = Mathf.Lerp(_fSizeFrom, _fSizeTo, fRate_);
						_objBubble.transform.localScale = new Vector3(fSize_, fSize_, fSize_);
						fTime_ += Time.deltaTime;
						yield return null;
				}

				_objBubble.transform.localScale = new Vector3(_fSizeTo, _fSizeTo, _fSizeTo);
				_objBubble.transform.position = _vMoveP1;
		}


		//스왑 시작
		public void SwapStart()
		{

				if (PlayerManager.Instance.GetItemExtraBubble())
				{
						// With the item active, the three-way rotation needs all three slots
						// filled. If only the third is empty, it falls back to a two-bubble swap.
						// If the shooter or next slot is empty, nothing happens.
						if (null == objCatapultBubble || null == objCatapultExtraBubble || null == objCatapultExtraBubble2)
						{
								if (null == objCatapultBubble || null == objCatapultExtraBubble)
								{
										return;
								}

								// A swap starts only when no swap is running and the game is in
								// the Ready state.
								if (!bSwap && GameManager.GetGameState() == GameManager.GameState.Ready)
								{
										SwapProcess();
								}
								return;
						}

						if (!bSwap && GameManager.GetGameState() == GameManager.GameState.Ready)
						{
								SwapProcessItem();
						}
				}
				else
				{
						if (null == objCatapultBubble || null == objCatapultExtraBubble)
								return;

						if (!bSwap && GameManager.GetGameState() == GameManager.GameState.Ready)
						{
								SwapProcess();
						}
				}
		}

		/// <summary>
		/// Exchanges the shooter and next bubbles. Names and parents change at once, and the two
		/// coroutines then animate the positions. The skill overlay is removed first, so it does
		/// not travel with the bubble leaving the shooter slot.
		/// </summary>
		void SwapProcess()
		{
				SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BUBBLE_CHANGE, false);

				RemoveSkillBubble();
				//이름 교체
				objCatapultBubble.name = "ExtraBubble";
				objCatapultExtraBubble.name = "CatapultBubble";

				//버블 교체
				Bubble objTempBubble = objCatapultBubble;
				objCatapultBubble = objCatapultExtraBubble;
				objCatapultExtraBubble = objTempBubble;

				objCatapultBubble.transform.SetParent(objCatapultPosition.transform);
				objCatapultExtraBubble.transform.SetParent(objExtraPosition.transform);

				//쏠버블 위치로 이동
				StartCoroutine(SwapBubble1());

				//보조버블 위치로 이동
				StartCoroutine(SwapBubble2());
		}

		/// <summary>
		/// Rotates all three bubbles: next to shooter, third to next, and shooter to third. The old
		/// shooter travels the curved path through vSwapPosition1 to the third slot.
		/// </summary>
		void SwapProcessItem()
		{
				SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BUBBLE_CHANGE, false);

				RemoveSkillBubble();
				//이름 교체
				objCatapultBubble.name = "ExtraBubble2";
				objCatapultExtraBubble.name = "CatapultBubble";
				objCatapultExtraBubble2.name = "ExtraBubble";

				//버블 교체
				Bubble objTempBubble = objCatapultBubble;
				objCatapultBubble = objCatapultExtraBubble;
				objCatapultExtraBubble = objCatapultExtraBubble2;
				objCatapultExtraBubble2 = objTempBubble;


				objCatapultBubble.transform.SetParent(objCatapultPosition.transform);
				objCatapultExtraBubble.transform.SetParent(objExtraPosition.transform);
				objCatapultExtraBubble2.transform.SetParent(objExtraPosition2.transform);

				//쏠버블 위치로 이동
				StartCoroutine(SwapBubbleItem1());

				//보조버블1 위치로 이동
				StartCoroutine(SwapBubbleItem2());

				//보조버블2 위치
				StartCoroutine(SwapBubbleItem3());
		}

		IEnumerator SwapBubble1()
		{
				bSwap = true;
				// Curves the bubble up from the next slot to the shooter slot and grows it to full
				// size.
				yield return StartCoroutine(MoveBubbleBezier(objCatapultBubble, vExtraBubblePosition, vSwapPosition0, vCatapultBubblePosition, GlobalData.fExtraBubbleSize, 1.0f, GlobalData.fSwapTime));
				bSwap = false;
		}

		IEnumerator SwapBubble2()
		{
				bSwap = true;
				// Runs alongside SwapBubble1 on the opposite control point, so the two bubbles
				// cross without overlapping, and shrinks the outgoing bubble.
				yield return StartCoroutine(MoveBubbleBezier(objCatapultExtraBubble, vCatapultBubblePosition, vSwapPosition1, vExtraBubblePosition, 1.0f, GlobalData.fExtraBubbleSize, GlobalData.fSwapTime));
				bSwap = false;
		}

		IEnumerator SwapBubbleItem1()
		{
				bSwap = true;
				yield return StartCoroutine(MoveBubbleBezier(objCatapultBubble, vExtraBubblePosition, vSwapPosition0, vCatapultBubblePosition, GlobalData.fExtraBubbleSize, 1.0f, GlobalData.fSwapTime));
				bSwap = false;
		}
		IEnumerator SwapBubbleItem2()
		{
				// Leaves bSwap alone, and its lerp takes a third of the swap time, so bSwap is
				// held by the two longer Bezier moves.
				yield return StartCoroutine(MoveBubbleLerp(objCatapultExtraBubble, vExtraBubblePosition2, vExtraBubblePosition, GlobalData.fExtraBubbleSize, GlobalData.fExtraBubbleSize, GlobalData.fSwapTime / 3.0f));
		}
		IEnumerator SwapBubbleItem3()
		{
				bSwap = true;
				yield return StartCoroutine(MoveBubbleBezier(objCatapultExtraBubble2, vCatapultBubblePosition, vSwapPosition1, vExtraBubblePosition2, 1.0f, GlobalData.fExtraBubbleSize, GlobalData.fSwapTime));
				bSwap = false;
		}

		//갈퀴 그리기 설정
		public void SetDraw(bool _Draw)
		{
				// The guide cannot be turned on without a shooter bubble.
				if (null == objCatapultBubble)
				{
						_Draw = false;
				}

				if (_Draw)
				{
						// When the guide turns on, the cached pointer is cleared so the path is
						// rebuilt on the next frame instead of showing a stale one.
						if (bDrawLine != _Draw)
						{
								ResetPrevMousePosition();
						}
				}
				else
				{
						if (bDrawLine != _Draw)
						{
								// When the guide turns off, the dots are hidden once, because
								// Update stops calling DrawLine.
								for (int i = 0; i < GlobalData.nPointerCount; ++i)
								{
										objPointers[i].SetDraw(_Draw);
								}
						}
				}

				bDrawLine = _Draw;
		}

		/// <summary>
		/// Fills an empty shooter slot with a clear-shot bubble of any colour. Unlike the normal
		/// refill, it does not cost a shot.
		/// </summary>
		public void CreateClearShootBubble()
		{
				if (null == objCatapultBubble)
				{
						objCatapultBubble = CreateBubble(BubbleConst.s_CatapultBubbleName, vCatapultBubblePosition, 0, BubbleColor.ColorAllRandom);
						objCatapultBubble.SetClearShootBubble(true);
				}
		}

		public void CreateClearShootBubbleSkill(BubbleColor _Color)
		{
				if (null == objCatapultBubble)
				{
						// The prefab name ends with the colour number as three digits; colour 3,
						// for example, loads "BubbleClearShootBubble003".
						GameObject ob = Instantiate(Resources.Load("Prefabs/Bubble/BubbleClearShootBubble" + ((int)_Color).ToString("000"), typeof(GameObject)), Instance.transform.position, Quaternion.Euler(Vector3.zero)) as GameObject;
						Bubble bub = ob.GetComponent<Bubble>();
						bub.transform.SetParent(objCatapultPosition.transform);
						bub.transform.localScale = Vector3.one;


						bub.transform.position = vCatapultBubblePosition;
						bub.tag = BubbleConst.s_CatapultBubbleName;
						bub.name = BubbleConst.s_CatapultBubbleName;


						objCatapultBubble = bub;
						objCatapultBubble.SetClearShootBubble(true);
				}
		}

		public void CreateClearShellBox()
		{
				if (null == objCatapultBubble)
				{
						GameObject ob = Instantiate(Resources.Load("Prefabs/Bubble/ShellBoxClearShoot", typeof(GameObject)), Instance.transform.position, Quaternion.Euler(Vector3.zero)) as GameObject;
						Bubble bub = ob.GetComponent<Bubble>();
						bub.transform.SetParent(objCatapultPosition.transform);
						bub.transform.localScale = Vector3.one;


						bub.transform.position = vCatapultBubblePosition;
						bub.tag = BubbleConst.s_CatapultBubbleName;
						bub.name = BubbleConst.s_CatapultBubbleName;

						objCatapultBubble = bub;
						objCatapultBubble.SetClearShootBubble(true);
				}
		}

		/// <summary>
		/// Only drops the reference and leaves the object alone, so the next refill or ReloadBubble
		/// treats the shooter slot as empty.
		/// </summary>
		public void ClearCatapultBubble()
		{
				//포수버블 초기화
				objCatapultBubble = null;
		}

		public void SetSpawn(bool _bSpawn)
		{
				bSpawnNext = _bSpawn;
		}
		public bool GetCreateStartBubble()
		{
				return bCreateStartBubble;
		}
		public bool GetCatapultReady()
		{
				return bBubbleReady;
		}
		public Bubble GetCatapultBubble()
		{
				return objCatapultBubble;
		}
		public Bubble GetCatapultExtraBubble()
		{
				return objCatapultExtraBubble;
		}

		public Bubble GetCatapultExtraBubble2()
		{
				return objCatapultExtraBubble2;
		}
		public bool GetCatapultSwap()
		{
				return bSwap;
		}
		public Vector3 GetCatapultPosition()
		{
				return vCatapultBubblePosition;
		}
		public List<Vector3> GetListLinePosition()
		{
				// Returns the live list, so callers see it change whenever MakeLine rebuilds the
				// path.
				return listLinePos;
		}
		public Vector2 GetGuideNorDirection()
		{
				// vGuideDir is already normalized whenever MakeLine sets it; normalizing again
				// here also covers the default upward value.
				return vGuideDir.normalized;
		}

		public void SetSkillReady(bool _bSkillReady)
		{
				bSkillReady = _bSkillReady;
		}

		public bool GetSkillReady()
		{
				return bSkillReady;
		}

		public void SetSkillPopReady(bool _bSKillPopReady)
		{
				bSKillPopReady = _bSKillPopReady;
		}

		public bool GetSkillPopReady()
		{
				return bSKillPopReady;
		}
		public void SetSkillGreenDir(Vector2 _vSkillGreenDir)
		{
				vSkillGreenDir = _vSkillGreenDir;
		}

		public Vector2 GetSkillGreenDir()
		{
				return vSkillGreenDir;
		}

		public bool GetDrawLine()
		{
				return bDrawLine;
		}

		public Bubble GetLastTargetBubble()
		{
				return LastTargetBubble;
		}

		/// <summary>
		/// Zero is the sentinel that makes the next MakeLine call rebuild the path whatever the
		/// pointer movement.
		/// </summary>
		public void ResetPrevMousePosition()
		{
				vPrevMousePosition = Vector2.zero;
		}
}
