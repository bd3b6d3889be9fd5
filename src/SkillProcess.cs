/*
 * Turns a skill code and a grid cell into timed bubble pops, effect prefabs, particles and sounds
 * on the hex bubble grid that BubbleManager holds. StartSkillProcess bumps a shared static counter
 * and routes the code to a pattern starter. The patterns are an upward climb, a horizontal line
 * both ways, a hexagonal ring burst, and chains where one pattern launches another along its path
 * or at its end; the whale code instead pops every tagged bubble past a row threshold. Each
 * pattern flags bubbles through SetPopFlag with a delay of start + step × gap, so cells further
 * along pop later. Effects run as coroutines on the singleton, so InitInstance and Init must run
 * before any skill fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillProcess : MonoBehaviour {
    /// <summary>
    /// Set by InitInstance. The static skill methods reach coroutines and prefabs only through
    /// Instance, so it must be non-null before StartSkillProcess runs.
    /// </summary>
    static SkillProcess s_Instance = null;
    /// <summary>
    /// 스킬 이펙트
    /// </summary>
    GameObject objSkillRed;
    /// <summary>
    /// Init loads these colour prefabs, and SkillEffect(row, col, color, delay) picks one by
    /// colour. Green is attached to the catapult bubble rather than placed at a grid cell.
    /// </summary>
    GameObject objSkillYellow;
    GameObject objSkillGreen;
    GameObject objSkillBlue;
    /// <summary>
    /// 래드 스킬 고래 스킬
    /// </summary>
    GameObject objSkillWhaleMove1;
    GameObject objSkillWhaleMove2;
    GameObject objSkillWhaleMove3;
    /// <summary>
    /// Instantiated only by SkillWhaleScore, which fills in the Text_Score children of the panel.
    /// </summary>
    GameObject objSkillWhaleScore;
    /// <summary>
    /// Spawned by SkillEffectWhale through SkillEffectCoroutine2, so it never changes the skill
    /// counter.
    /// </summary>
    GameObject objSkillWhalePop;
    /// <summary>
    /// The two item-use prefabs also go through SkillEffectCoroutine2 and leave nSkillCount
    /// untouched.
    /// </summary>
    GameObject objItemUse00;
    GameObject objItemUse01;
    /// <summary>
    /// 스킬 카운트
    /// </summary>
    static int nSkillCount = 0;   //스킬 발동횟수
    public static SkillProcess Instance {
        get {
            return s_Instance;
        }
    }
    /// <summary>
    /// Uses the bool conversion of UnityEngine.Object, so it is false both when nothing has
    /// registered and when the registered object has been destroyed.
    /// </summary>
    public static bool IsInstance() {
        return (s_Instance) ? true : false;
    }
    /// <summary>
    /// Call this on a live object before any skill fires. The first caller becomes the singleton,
    /// and any later caller destroys its whole GameObject, not just this component.
    /// </summary>
    public void InitInstance() {
        if (s_Instance == null) {
            s_Instance = this;
            return;
        }

        Destroy(gameObject);
    }
    /// <summary>
    /// Fills every prefab field from a Resources path. It must run before any effect spawns,
    /// because the coroutines instantiate these fields directly. Resources.Load gives null for a
    /// path with no matching asset.
    /// </summary>
    public void Init() {
        objSkillRed = (GameObject)Resources.Load("Prefabs/character/skill_puffer", typeof(GameObject));
        objSkillYellow = (GameObject)Resources.Load("Prefabs/character/skill_eel_move", typeof(GameObject)); ;
        objSkillGreen = (GameObject)Resources.Load("Prefabs/character/skill_turtle", typeof(GameObject));
        objSkillBlue = (GameObject)Resources.Load("Prefabs/character/skill_spear_move", typeof(GameObject));
        objSkillWhaleMove1 = (GameObject)Resources.Load("Prefabs/character/skill_whale_mouse_move", typeof(GameObject));
        objSkillWhaleMove2 = (GameObject)Resources.Load("Prefabs/character/skill_whale_move", typeof(GameObject));
        objSkillWhaleMove3 = (GameObject)Resources.Load("Prefabs/Ingame/ef_whale_wave", typeof(GameObject));
        objSkillWhaleScore = (GameObject)Resources.Load("Prefabs/Ingame/ef_whale_score", typeof(GameObject));
        objSkillWhalePop = (GameObject)Resources.Load("Prefabs/Ingame/ef_whale_ready", typeof(GameObject));
        objItemUse00 = (GameObject)Resources.Load("Prefabs/Ingame/ef_whale_read_guide", typeof(GameObject));
        objItemUse01 = (GameObject)Resources.Load("Prefabs/Ingame/ef_whale_ready_extrabubble", typeof(GameObject));
    }
    /// <summary>
    /// Static entry point. It increments the shared counter, then routes by code. Every handler
    /// below reaches coroutines through Instance.
    /// </summary>
    public static void StartSkillProcess(int _nSkillCode, int _nRow, int _nCol) {
        //물방울 스킬 후 3초후에 스킬을 강제 완료하기 때문에 하나가 날라가는 문제가 존재한다. 그래서 이펙트 수만큼만 줄도록 수정
        if (_nSkillCode != 10010) {
            // The counter rises by one per dispatch and falls by one per effect started through
            // SkillEffectCoroutine or SkillEffectCoroutineGreen. Over one skill, its net change is
            // one minus the number of such effects. For 10001, one blue effect gives a net change
            // of zero. An unlisted code still increments the counter and runs nothing.
            nSkillCount++;
        }
        // Codes that differ only in the tens digit share a handler: 11000/11010, 10100/10110,
        // 10001/10011, 11100/11110, 11001/11011 and 10101/10111. The exceptions are 10010, which
        // does nothing, and 11111, which runs the whale clear while 11101 runs the eel, spear and
        // bomb chain.
        switch (_nSkillCode) {
            case 11000:     //한칸 한줄 세칸
                StartSkill11000(_nRow, _nCol);
                break;
            case 10100:  //전기 뱀장어(M) 스킬
                StartSkill10100(_nRow, _nCol);
                break;
            // Does nothing here, and the check above also leaves the counter alone for this code.
            case 10010:
                break;
            case 10001:    //낚시 바늘
                StartSkill10001(_nRow, _nCol);
                break;
            case 11010:  //한칸 한줄 세칸 확률 조정
                StartSkill11000(_nRow, _nCol);
                break;
            case 10110:
                StartSkill10100(_nRow, _nCol);
                break;
            case 10011:
                StartSkill10001(_nRow, _nCol);
                break;
            case 11100:
                StartSkill11100(_nRow, _nCol);
                break;
            case 11001:
                StartSkill11001(_nRow, _nCol);
                break;
            case 10101:
                StartSkill10101(_nRow, _nCol);
                break;
            case 11101:
                StartSkill11101(_nRow, _nCol);
                break;
            case 11110:
                StartSkill11100(_nRow, _nCol);
                break;
            case 11011:
                StartSkill11001(_nRow, _nCol);
                break;
            case 10111:
                StartSkill10101(_nRow, _nCol);
                break;
            case 11111:
                StartSkill11111(_nRow, _nCol);
                break;
        }
    }
    /// <summary>
    /// nSkillCount is static, so these instance accessors read and write one value shared by every
    /// SkillProcess object.
    /// </summary>
    public void ResetSkillCount() {
        nSkillCount = 0;
    }
    public int GetSkillCount() {
        return nSkillCount;
    }
    public void SetSkillCount(int _nSkillCount) {
        nSkillCount = _nSkillCount;
    }
    /// <summary>
    /// Waits the given time, trimmed by 0.5 s when it exceeds 0.5, then decrements the counter. A
    /// 2.0 s animation gives a 1.5 s wait, which matches the Destroy delay in SkillEffectCoroutine.
    /// Delays of 0.5 s or less are waited in full.
    /// </summary>
    IEnumerator SetSkillProcessCount(float _fDelay) {
        //time margin
        if (_fDelay > 0.5f) {
            _fDelay -= 0.5f;
        }
        yield return new WaitForSeconds(_fDelay);
        Instance.SetSkillCount(Instance.GetSkillCount() - 1);
    }
    /// <summary>
    /// Public overload that places any prefab at a world position. It uses SkillEffectCoroutine, so
    /// it also decrements the counter when the animation ends.
    /// </summary>
    public void SkillEffect(Vector3 _vPosition, GameObject _objSkillEffect, Transform _TransformParent, float _fDelay) {
        StartCoroutine(SkillEffectCoroutine(_vPosition, _objSkillEffect, _TransformParent, _fDelay));
    }
    /// <summary>
    /// Whale ready marker. SkillEffectCoroutine2 schedules no counter change.
    /// </summary>
    public void SkillEffectWhale(Vector3 _vPosition, Transform _TransformParent, float _fDelay) {
        StartCoroutine(SkillEffectCoroutine2(_vPosition, objSkillWhalePop, _TransformParent, _fDelay));
    }
    /// <summary>
    /// Plays the whale sequence. Three effects start together after the delay: one under the object
    /// named -Map_Background and two under the skill-effect UI root. The score panel and the
    /// particle volley both start 2.7 s later. Each of the three effects goes through
    /// SkillEffectCoroutine, so each decrements the counter once.
    /// </summary>
    public void SkillEffectWhaleMove(int _nScore, float _fDelay) {
        // GameObject.Find runs when this method is called and finds only active objects, so
        // -Map_Background must be active then. Vector3.one is used as a world position, not a
        // scale.
        StartCoroutine(SkillEffectCoroutine(Vector3.one, objSkillWhaleMove1, GameObject.Find("-Map_Background").transform, _fDelay));
        StartCoroutine(SkillEffectCoroutine(Vector3.one, objSkillWhaleMove2, GlobalData.objGameUISkillEffect.transform, _fDelay));
        StartCoroutine(SkillEffectCoroutine(Vector3.one, objSkillWhaleMove3, GlobalData.objGameUISkillEffect.transform, _fDelay));
        StartCoroutine(SkillWhaleScore(_nScore, _fDelay + 2.7f));
        StartCoroutine(SkillWhaleParticle(_fDelay + 2.7f));
    }
    public void ItemUseEffect00(Vector3 _vPosition, Transform _TransformParent, float _fDelay) {
        StartCoroutine(SkillEffectCoroutine2(_vPosition, objItemUse00, _TransformParent, _fDelay));
    }
    public void ItemUseEffect01(Vector3 _vPosition, Transform _TransformParent, float _fDelay) {
        StartCoroutine(SkillEffectCoroutine2(_vPosition, objItemUse01, _TransformParent, _fDelay));
    }
    /// <summary>
    /// Spawns the effect for one colour at a grid cell. Red, yellow and blue use the world position
    /// of the grid box for that cell and schedule a matching sound after the same delay. Green
    /// ignores the cell, attaches to the current catapult bubble and fires its light particle at
    /// once rather than after the delay. Any other colour does nothing.
    /// </summary>
    public void SkillEffect(int _nRow, int _nCol, SkillManager.SkillColor _Color, float _fDelay) {
        Vector3 vPosition = Vector3.zero;
        // Flat index into the row-major grid: with nMaxCol = 11, row 3 col 4 gives 3 × 11 + 4 =
        // 37.
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;     //row & col
        if (_Color == SkillManager.SkillColor.Red) {
            vPosition = BubbleManager.listBoxGrid[nIndex].transform.position;
            StartCoroutine(SkillEffectCoroutine(vPosition, objSkillRed, GlobalData.objGameUISkillEffect.transform, _fDelay));
            StartCoroutine(SkillSoundCoroutine(SOLVITIX.Sound.eType.FX_RED_SKILL, _fDelay));
        } else if (_Color == SkillManager.SkillColor.Yellow) {
            vPosition = BubbleManager.listBoxGrid[nIndex].transform.position;
            StartCoroutine(SkillEffectCoroutine(vPosition, objSkillYellow, GlobalData.objGameUISkillEffect.transform, _fDelay));
            StartCoroutine(SkillSoundCoroutine(SOLVITIX.Sound.eType.FX_YELLOW_SKILL, _fDelay));
        } else if (_Color == SkillManager.SkillColor.Blue) {
            vPosition = BubbleManager.listBoxGrid[nIndex].transform.position;
            StartCoroutine(SkillEffectCoroutine(vPosition, objSkillBlue, GlobalData.objGameUISkillEffect.transform, _fDelay));
            StartCoroutine(SkillSoundCoroutine(SOLVITIX.Sound.eType.FX_BLUE_SKILL, _fDelay));
        } else if (_Color == SkillManager.SkillColor.Green) {
            // Zero local position on the catapult bubble, so the effect sits on that bubble and
            // moves with it as its child.
            StartCoroutine(SkillEffectCoroutineGreen(Vector3.zero, objSkillGreen, Catapult.Instance.GetCatapultBubble().transform, _fDelay));
            ParticleManager.Instance.ParticleSkillGreenLight();
        }
    }
    /// <summary>
    /// Shared spawn path. It waits, instantiates under the parent, then sets the world position.
    /// The length of the animator's current state sets both timings: the object is destroyed 0.5 s
    /// before that length, and SetSkillProcessCount trims the same 0.5 s. For lengths over 0.5 s,
    /// the destroy and the decrement therefore land together.
    /// </summary>
    IEnumerator SkillEffectCoroutine(Vector3 _vPosition, GameObject _objSkillEffect, Transform _TransformParent, float _fDelay) {
        yield return new WaitForSeconds(_fDelay);

        GameObject objSkill_ = Instantiate(_objSkillEffect, _TransformParent);
        objSkill_.transform.localScale = Vector3.one;
        objSkill_.transform.SetParent(_TransformParent);
        objSkill_.transform.position = _vPosition;
        Animator objAnimator_ = objSkill_.GetComponent<Animator>();
        objAnimator_.enabled = true;
        Destroy(objSkill_.gameObject, objAnimator_.GetCurrentAnimatorStateInfo(0).length - 0.5f);
        StartCoroutine(SetSkillProcessCount(objAnimator_.GetCurrentAnimatorStateInfo(0).length));
    }
    /// <summary>
    /// Delays the one-shot sound so it starts with the effect that was given the same delay.
    /// </summary>
    IEnumerator SkillSoundCoroutine(SOLVITIX.Sound.eType _Type, float _fDelay) {
        yield return new WaitForSeconds(_fDelay);
        SOLVITIX.Sound.PlayEff(_Type, false);
    }
    /// <summary>
    /// Green variant. It places the effect by local position relative to the parent and ends it 0.2
    /// s early instead of 0.5 s. The decrement wait of length − 0.2 is trimmed by a further 0.5 in
    /// SetSkillProcessCount when it exceeds 0.5. For a 2.0 s animation, the object goes at 1.8 s
    /// and the counter drops at 1.3 s.
    /// </summary>
    IEnumerator SkillEffectCoroutineGreen(Vector3 _vLocalPosition, GameObject _objSkillEffect, Transform _TransformParent, float _fDelay) {
        yield return new WaitForSeconds(_fDelay);

        GameObject objSkill_ = Instantiate(_objSkillEffect, _TransformParent);
        objSkill_.transform.localScale = Vector3.one;
        objSkill_.transform.SetParent(_TransformParent);
        objSkill_.transform.localPosition = _vLocalPosition;
        Animator objAnimator_ = objSkill_.GetComponent<Animator>();
        objAnimator_.enabled = true;
        Destroy(objSkill_.gameObject, objAnimator_.GetCurrentAnimatorStateInfo(0).length - 0.2f);
        StartCoroutine(SetSkillProcessCount(objAnimator_.GetCurrentAnimatorStateInfo(0).length - 0.2f));
    }
    /// <summary>
    /// Same spawn as SkillEffectCoroutine, but the object lives for the full animation length and
    /// no decrement is scheduled, so these effects never affect the skill counter.
    /// </summary>
    IEnumerator SkillEffectCoroutine2(Vector3 _vPosition, GameObject _objSkillEffect, Transform _TransformParent, float _fDelay) {
        yield return new WaitForSeconds(_fDelay);

        GameObject objSkill_ = Instantiate(_objSkillEffect, _TransformParent);
        objSkill_.transform.localScale = Vector3.one;
        objSkill_.transform.SetParent(_TransformParent);
        objSkill_.transform.position = _vPosition;
        Animator objAnimator_ = objSkill_.GetComponent<Animator>();
        objAnimator_.enabled = true;
        Destroy(objSkill_.gameObject, objAnimator_.GetCurrentAnimatorStateInfo(0).length);
    }
    /// <summary>
    /// Shows the whale score panel under the score-effect UI root. The prefab needs a
    /// Text_WhaleScore child that holds Text_Score1 and Text_Score3 UI Text components. _nScore is
    /// only displayed; the score added here is nWhaleBonusScore. A bonus of 500 shows "+500 " and
    /// adds 500.
    /// </summary>
    IEnumerator SkillWhaleScore(int _nScore, float _fDelay) {
        yield return new WaitForSeconds(_fDelay);
        GameObject objSkill_ = Instantiate(objSkillWhaleScore, GlobalData.objGameUIScoreEffect.transform);
        objSkill_.transform.localScale = Vector3.one;
        Animator objAnimator_ = objSkill_.GetComponent<Animator>();
        objAnimator_.enabled = true;

        GameObject objTextParent_ = objSkill_.transform.Find("Text_WhaleScore").gameObject;
        objTextParent_.transform.Find("Text_Score1").GetComponent<UnityEngine.UI.Text>().text = _nScore.ToString();
        objTextParent_.transform.Find("Text_Score3").GetComponent<UnityEngine.UI.Text>().text = "+" + GlobalData.nWhaleBonusScore + " ";
        // The bonus is credited when the panel appears, after the delay, not when the skill is
        // dispatched.
        ScoreManager.Instance.IncreaseScore(GlobalData.nWhaleBonusScore);
        Destroy(objSkill_.gameObject, objAnimator_.GetCurrentAnimatorStateInfo(0).length);
    }
    /// <summary>
    /// Fires eight ready particles 0.2 s apart, each with a salute sound. The first fires right
    /// after the delay and the last 1.4 s later. The integer Random.Range(0, 4) excludes 4, so the
    /// colour index is 0 to 3. Positions fall in x −2 to 2 and y −0.5 to 3.5 after the 1.5 offset,
    /// with z fixed at −5.
    /// </summary>
    IEnumerator SkillWhaleParticle(float _fDelay) {
        yield return new WaitForSeconds(_fDelay);
        float fRangeX = 2.0f;
        float fRangeY = 2.0f;
        float fOffestY = 1.5f;
        float fTime = 0.2f;
        for (int i = 0; i < 8; i++) {
            SOLVITIX.Sound.PlayEff(SOLVITIX.Sound.eType.FX_BUBBLE_SALUTE, false);
            ParticleManager.Instance.ParticleSkillReady((SkillManager.SkillColor)Random.Range(0, 4), new Vector3(Random.Range(-fRangeX, fRangeX), Random.Range(-fRangeY,fRangeY) + fOffestY, -5));
            yield return new WaitForSeconds(fTime);
        }
    }
    /// <summary>
    /// marlin_skill 낚시바늘(Marlin)
    /// </summary>
    /// <param name="_nRow"></param>
    /// <param name="_nCol"></param>
    static void StartSkill10001(int _nRow, int _nCol) {
        // Climbs from the hit cell toward row 0 for up to nSkillRangeMarlin steps, popping
        // eligible bubbles 0.1 s apart starting at time 0. The blue effect and slash particle
        // start at once.
        SkillSpear_10001(_nRow, _nCol, GlobalData.nSkillRangeMarlin, 0, 0, 0.1f);
        Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Blue, 0);
        ParticleManager.Instance.ParticleSkillBlueSlashStart(_nRow, _nCol, 0);
    }
    /// <summary>
    /// Visits one cell. A row at or beyond nMaxRow ends the branch. The pop time overwrites any
    /// time already set, whereas the eel and bomb walks keep the earlier one. The explosion
    /// particle trails the pop by 0.25 s, so step 2 pops at 0.2 and flashes at 0.45.
    /// </summary>
    static void SkillSpear_10001(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;     //row & col
        if (BubbleManager.listBoxGrid[nIndex].GetBubbleLink() != null) {
            Bubble bubbleTemp = BubbleManager.listBoxGrid[nIndex].GetBubbleLink();
            // Only bubbles whose colour value is 0 to 4 or 19 to 24 are flagged. The walk
            // continues through other bubbles and through empty boxes.
            if (((int)bubbleTemp.GetColor() >= 0 && (int)bubbleTemp.GetColor() < 5) || ((int)bubbleTemp.GetColor() >= 19 && (int)bubbleTemp.GetColor() < 25)) {
                float fPopTimer = _fTimeStart + _nCount * _fTimeGap;
                bubbleTemp.SetPopFlag(true, fPopTimer);
                ParticleManager.Instance.ParticleSkillBlueExplosionStart(_nRow, _nCol, fPopTimer + 0.25f);
            }
        }
        SkillSpearRecursion_10001(_nRow, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    /// <summary>
    /// Chooses the next cell upward on the offset hex grid, where odd rows end one column earlier,
    /// at nMaxCol − 2. The walk stops once the step passes the depth, or at row 0. Step parity
    /// alternates the column choice to keep the path near-vertical. From odd row 5 col 3 it visits
    /// (4,4), (3,3), (2,4), (1,3). From even row 4 col 3 it stays in column 3.
    /// </summary>
    static void SkillSpearRecursion_10001(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nDepth < _nCount)
            return;
        if (_nRow == 0)
            return;
        if (_nRow % 2 == 0) {
            if (_nCount % 2 == 0) {
                SkillSpear_10001(_nRow - 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            } else {
                // Column nMaxCol − 1 does not exist on odd rows, so the walk jumps two rows up in
                // the same column. It adds one extra step so the timing still counts the skipped
                // row.
                if (_nCol == BubbleManager.nMaxCol - 1) {
                    SkillSpear_10001(_nRow - 2, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
                } else {
                    SkillSpear_10001(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                }
            }
        } else {
            if (_nCount % 2 == 0) {
                SkillSpear_10001(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            } else {
                SkillSpear_10001(_nRow - 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
        }
    }
    /// <summary>
    /// Skill_Eel_Move(elec)
    /// </summary>
    /// <param name="_nRow"></param>
    /// <param name="_nCol"></param>
    static void StartSkill10100(int _nRow, int _nCol) {
        // Runs the line twice from the same cell, leftward then rightward, with steps 0.08 s
        // apart. Both passes start at step 0 on the origin. The second pass finds the origin
        // already flagged at time 0, and since 0 < 0 is false, it neither reflags the origin nor
        // spawns a second particle.
        SkillEel_10100(_nRow, _nCol, true, GlobalData.nSkillRangeEel, 0, 0, 0.08f);
        SkillEel_10100(_nRow, _nCol, false, GlobalData.nSkillRangeEel, 0, 0, 0.08f);
        Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Yellow, 0);
        ParticleManager.Instance.ParticleSkillYellowLightningStart(_nRow, _nCol, 0);
    }
    /// <summary>
    /// Pops the current cell if it is eligible, keeping the earlier of the existing and the new pop
    /// time. The yellow explosion comes 0.2 s after the pop: step 3 pops at 0.24 and flashes at
    /// 0.44.
    /// </summary>
    static void SkillEel_10100(int _nRow, int _nCol, bool _bLeft, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;
        if (BubbleManager.listBoxGrid[nIndex].GetBubbleLink() != null) {
            Bubble bubbleTemp = BubbleManager.listBoxGrid[nIndex].GetBubbleLink();
            if (((int)bubbleTemp.GetColor() >= 0 && (int)bubbleTemp.GetColor() < 5) || ((int)bubbleTemp.GetColor() >= 19 && (int)bubbleTemp.GetColor() < 25)) {
                float fPopTimer = _fTimeStart + _nCount * _fTimeGap;
                if (!bubbleTemp.GetPopFlag() || fPopTimer < bubbleTemp.GetPopTimer()) {
                    bubbleTemp.SetPopFlag(true, fPopTimer);
                    ParticleManager.Instance.ParticleSkillYellowExplosionStart(_nRow, _nCol, fPopTimer + 0.2f);
                }
            }
        }
        SkillEelRecursion_10100(_nRow, _nCol, _bLeft, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    /// <summary>
    /// Moves one column along the same row in the chosen direction. It stops at column 0 or at the
    /// last column of the row, which is nMaxCol − 1 on even rows and nMaxCol − 2 on odd rows. The
    /// row never changes, so each direction visits at most depth + 1 cells.
    /// </summary>
    static void SkillEelRecursion_10100(int _nRow, int _nCol, bool _bLeft, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nDepth < _nCount)
            return;
        if (_nRow % 2 == 0) {
            if (_nCol != 0 && _bLeft)
                SkillEel_10100(_nRow, _nCol - 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 1 && !_bLeft)
                SkillEel_10100(_nRow, _nCol + 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        } else {
            if (_nCol != 0 && _bLeft)
                SkillEel_10100(_nRow, _nCol - 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 2 && !_bLeft)
                SkillEel_10100(_nRow, _nCol + 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        }
    }
    /// <summary>
    /// Skill_Eel_Move(Marlin)
    /// </summary>
    /// <param name="_nRow"></param>
    /// <param name="_nCol"></param>
    static void StartSkill10101(int _nRow, int _nCol) {
        // Eel line that also launches a spear upward from every even-numbered step, each with a
        // blue effect and a slash. The origin is step 0 of both the left and right passes, so its
        // spear, effect and slash are launched once per pass.
        SkillEel_10101(_nRow, _nCol, true, GlobalData.nSkillRangeEel, 0, 0, 0.08f);
        SkillEel_10101(_nRow, _nCol, false, GlobalData.nSkillRangeEel, 0, 0, 0.08f);
        Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Yellow, 0);
        ParticleManager.Instance.ParticleSkillYellowLightningStart(_nRow, _nCol, 0);
    }
    static void SkillEel_10101(int _nRow, int _nCol, bool _bLeft, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;
        if (BubbleManager.listBoxGrid[nIndex].GetBubbleLink() != null) {
            Bubble bubbleTemp = BubbleManager.listBoxGrid[nIndex].GetBubbleLink();
            if (((int)bubbleTemp.GetColor() >= 0 && (int)bubbleTemp.GetColor() < 5) || ((int)bubbleTemp.GetColor() >= 19 && (int)bubbleTemp.GetColor() < 25)) {
                float fPopTimer = _fTimeStart + _nCount * _fTimeGap;
                if (!bubbleTemp.GetPopFlag() || fPopTimer < bubbleTemp.GetPopTimer()) {
                    bubbleTemp.SetPopFlag(true, fPopTimer);
                    ParticleManager.Instance.ParticleSkillYellowExplosionStart(_nRow, _nCol, fPopTimer + 0.2f);
                }
            }
        }
        // A spear starts at step × 0.08 and then pops one cell every 0.1 s, up to
        // nSkillRangeMarlin2 steps. A spear launched from step 2 starts at 0.16, and its step-2
        // cell pops at 0.36.
        if (_nCount % 2 == 0) {
            SkillSpear_10101(_nRow, _nCol, GlobalData.nSkillRangeMarlin2, 0, _fTimeStart + _nCount * _fTimeGap, 0.1f);
            Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Blue, _fTimeStart + _nCount * _fTimeGap);
            ParticleManager.Instance.ParticleSkillBlueSlashStart(_nRow, _nCol, _fTimeStart + _nCount * _fTimeGap);
        }
        SkillEelRecursion_10101(_nRow, _nCol, _bLeft, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    static void SkillEelRecursion_10101(int _nRow, int _nCol, bool _bLeft, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nDepth < _nCount)
            return;
        if (_nRow % 2 == 0) {
            if (_nCol != 0 && _bLeft)
                SkillEel_10101(_nRow, _nCol - 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 1 && !_bLeft)
                SkillEel_10101(_nRow, _nCol + 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        } else {
            if (_nCol != 0 && _bLeft)
                SkillEel_10101(_nRow, _nCol - 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 2 && !_bLeft)
                SkillEel_10101(_nRow, _nCol + 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        }
    }
    /// <summary>
    /// Same climb as SkillSpear_10001. The pop time is overwritten, so a cell touched by both the
    /// eel line and a spear keeps the time from whichever walk reached it last.
    /// </summary>
    static void SkillSpear_10101(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        // At its first cell this spear spawns its own blue effect, besides the one that
        // SkillEel_10101 spawns for the same launch. Each launch therefore starts two
        // counter-decrementing effects.
        if (_nCount == 0) {
            Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Blue, _fTimeStart);
        }
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;
        if (BubbleManager.listBoxGrid[nIndex].GetBubbleLink() != null) {
            Bubble bubbleTemp = BubbleManager.listBoxGrid[nIndex].GetBubbleLink();
            if (((int)bubbleTemp.GetColor() >= 0 && (int)bubbleTemp.GetColor() < 5) || ((int)bubbleTemp.GetColor() >= 19 && (int)bubbleTemp.GetColor() < 25)) {
                float fPopTimer = _fTimeStart + _nCount * _fTimeGap;
                bubbleTemp.SetPopFlag(true, fPopTimer);
                ParticleManager.Instance.ParticleSkillBlueExplosionStart(_nRow, _nCol, fPopTimer + 0.25f);
            }
        }
        SkillSpearRecursion_10101(_nRow, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    /// <summary>
    /// Same stepping rules as SkillSpearRecursion_10001, including the two-row jump at column
    /// nMaxCol − 1.
    /// </summary>
    static void SkillSpearRecursion_10101(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nDepth < _nCount)
            return;
        if (_nRow == 0)
            return;
        if (_nRow % 2 == 0) {
            if (_nCount % 2 == 0) {
                SkillSpear_10101(_nRow - 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            } else {
                if (_nCol == BubbleManager.nMaxCol - 1) {
                    SkillSpear_10101(_nRow - 2, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
                } else {
                    SkillSpear_10101(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                }
            }
        } else {
            if (_nCount % 2 == 0) {
                SkillSpear_10101(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            } else {
                SkillSpear_10101(_nRow - 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
        }
    }
    /// <summary>
    /// Skill_Red_Move
    /// </summary>
    /// <param name="_nRow"></param>
    /// <param name="_nCol"></param>
    static void StartSkill11000(int _nRow, int _nCol) {
        // Ring burst around the cell, up to nSkillRangeBomb rings. The centre pops at 1.3 s and
        // each ring outward pops 0.1 s later. The red effect starts at once and the explosion
        // particle at 1.5 s.
        SkillBomb_11000(_nRow, _nCol, GlobalData.nSkillRangeBomb, 0, 1.3f, 0.1f);
        Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Red, 0);
        ParticleManager.Instance.ParticleSkillRedExplosionStart(_nRow, _nCol, 1.5f);
    }
    /// <summary>
    /// Pops the cell if it is eligible and no earlier time is set. The recursion reaches cells
    /// through many paths, and keeping the earliest time gives each cell the time of its shortest
    /// hex distance. A direct neighbour gets 1.4 s even when a longer path reaches it at 1.5 s. No
    /// particle is spawned per bubble.
    /// </summary>
    static void SkillBomb_11000(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;     //row & col
        if (BubbleManager.listBoxGrid[nIndex].GetBubbleLink() != null) {
            Bubble bubbleTemp = BubbleManager.listBoxGrid[nIndex].GetBubbleLink();
            if (((int)bubbleTemp.GetColor() >= 0 && (int)bubbleTemp.GetColor() < 5) || ((int)bubbleTemp.GetColor() >= 19 && (int)bubbleTemp.GetColor() < 25)) {
                float fPopTimer = _fTimeStart + _nCount * _fTimeGap;
                if (!bubbleTemp.GetPopFlag() || fPopTimer < bubbleTemp.GetPopTimer()) {
                    bubbleTemp.SetPopFlag(true, _fTimeStart + _nCount * _fTimeGap);
                }
            }
        }
        SkillBombRecursion_11000(_nRow, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    /// <summary>
    /// Expands to all six hex neighbours with the next step number. On even rows, the diagonal
    /// neighbours are (row±1, col − 1), which need col &gt; 0, and (row±1, col), which is absent at
    /// col nMaxCol − 1 because odd rows lack that column. On odd rows they are (row±1, col) and
    /// (row±1, col + 1), always in range since col ≤ nMaxCol − 2. Rows below the grid are cut by
    /// the nMaxRow check.
    /// </summary>
    static void SkillBombRecursion_11000(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nDepth < _nCount)
            return;
        if (_nRow % 2 == 0) {
            // Row 0 has no row above it. Odd rows are at least 1, so their upward moves need no
            // check.
            if (_nRow != 0) {
                if (_nCol != 0)
                    SkillBomb_11000(_nRow - 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                if (_nCol != BubbleManager.nMaxCol - 1)
                    SkillBomb_11000(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
            if (_nCol != 0) {
                SkillBomb_11000(_nRow, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                SkillBomb_11000(_nRow + 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
            if (_nCol != BubbleManager.nMaxCol - 1) {
                SkillBomb_11000(_nRow, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                SkillBomb_11000(_nRow + 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
        } else {
            if (_nCol != 0)
                SkillBomb_11000(_nRow, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 2)
                SkillBomb_11000(_nRow, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11000(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11000(_nRow + 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11000(_nRow - 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11000(_nRow + 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        }
    }
    /// <summary>
    /// Skill_Red_Move2
    /// </summary>
    /// <param name="_nRow"></param>
    /// <param name="_nCol"></param>
    static void StartSkill11001(int _nRow, int _nCol) {
        // Spear that ends in a bomb. The climb uses nSkillRangeMarlin2 and 0.1 s steps from time
        // 0, and when it stops, a ring burst fires at the last cell it visited.
        SkillSpear_11001(_nRow, _nCol, GlobalData.nSkillRangeMarlin2, 0, 0, 0.1f);
        Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Blue, 0);
        ParticleManager.Instance.ParticleSkillBlueSlashStart(_nRow, _nCol, 0);
    }
    static void SkillSpear_11001(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;     //row & col
        if (BubbleManager.listBoxGrid[nIndex].GetBubbleLink() != null) {
            Bubble bubbleTemp = BubbleManager.listBoxGrid[nIndex].GetBubbleLink();
            if (((int)bubbleTemp.GetColor() >= 0 && (int)bubbleTemp.GetColor() < 5) || ((int)bubbleTemp.GetColor() >= 19 && (int)bubbleTemp.GetColor() < 25)) {
                float fPopTimer = _fTimeStart + _nCount * _fTimeGap;
                bubbleTemp.SetPopFlag(true, fPopTimer);
                ParticleManager.Instance.ParticleSkillBlueExplosionStart(_nRow, _nCol, fPopTimer + 0.25f);
            }
        }
        SkillSpearRecursion_11001(_nRow, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    static void SkillSpearRecursion_11001(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        // The walk ends when the next step would pass the depth or the cell is on row 0, and a
        // bomb is centred on this last visited cell. The timing uses the step number passed in,
        // one past that cell's own. With depth 3, this call has step 4: the red effect starts at
        // 0.4, the rings pop at 1.7, 1.8 and so on, and the particle shows at 1.9.
        if (_nDepth < _nCount || _nRow == 0) {
            SkillBomb_11001(_nRow, _nCol, GlobalData.nSkillRangeBomb, 0, _fTimeStart + _fTimeGap * _nCount + 1.3f, 0.1f);
            Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Red, _fTimeStart + _nCount * _fTimeGap);
            ParticleManager.Instance.ParticleSkillRedExplosionStart(_nRow, _nCol, _fTimeStart + _fTimeGap * _nCount + 1.5f);
            return;
        }
        if (_nRow % 2 == 0) {
            if (_nCount % 2 == 0) {
                SkillSpear_11001(_nRow - 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            } else {
                if (_nCol == BubbleManager.nMaxCol - 1) {
                    SkillSpear_11001(_nRow - 2, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
                } else {
                    SkillSpear_11001(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                }
            }
        } else {
            if (_nCount % 2 == 0) {
                SkillSpear_11001(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            } else {
                SkillSpear_11001(_nRow - 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
        }
    }
    /// <summary>
    /// Same ring burst as SkillBomb_11000, starting from the end time of the spear.
    /// </summary>
    static void SkillBomb_11001(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;     //row & col
        if (BubbleManager.listBoxGrid[nIndex].GetBubbleLink() != null) {
            Bubble bubbleTemp = BubbleManager.listBoxGrid[nIndex].GetBubbleLink();
            if (((int)bubbleTemp.GetColor() >= 0 && (int)bubbleTemp.GetColor() < 5) || ((int)bubbleTemp.GetColor() >= 19 && (int)bubbleTemp.GetColor() < 25)) {
                float fPopTimer = _fTimeStart + _nCount * _fTimeGap;
                if (!bubbleTemp.GetPopFlag() || fPopTimer < bubbleTemp.GetPopTimer()) {
                    bubbleTemp.SetPopFlag(true, _fTimeStart + _nCount * _fTimeGap);
                }
            }
        }
        SkillBombRecursion_11001(_nRow, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    /// <summary>
    /// Same neighbour and bounds rules as SkillBombRecursion_11000.
    /// </summary>
    static void SkillBombRecursion_11001(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nDepth < _nCount)
            return;
        if (_nRow % 2 == 0) {
            if (_nRow != 0) {
                if (_nCol != 0)
                    SkillBomb_11001(_nRow - 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                if (_nCol != BubbleManager.nMaxCol - 1)
                    SkillBomb_11001(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
            if (_nCol != 0) {
                SkillBomb_11001(_nRow, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                SkillBomb_11001(_nRow + 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
            if (_nCol != BubbleManager.nMaxCol - 1) {
                SkillBomb_11001(_nRow, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                SkillBomb_11001(_nRow + 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
        } else {
            if (_nCol != 0)
                SkillBomb_11001(_nRow, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 2)
                SkillBomb_11001(_nRow, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11001(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11001(_nRow + 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11001(_nRow - 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11001(_nRow + 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        }
    }
    /// <summary>
    /// Skill_Red_Eel_Move(elec)
    /// </summary>
    /// <param name="_nRow"></param>
    /// <param name="_nCol"></param>
    static void StartSkill11100(int _nRow, int _nCol) {
        // Eel line that flags nothing itself. Every even step drops a bomb on its own cell, so the
        // cells on the line pop only through those bombs.
        SkillEel_11100(_nRow, _nCol, true, GlobalData.nSkillRangeEel, 0, 0, 0.08f);
        SkillEel_11100(_nRow, _nCol, false, GlobalData.nSkillRangeEel, 0, 0, 0.08f);
        Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Yellow, 0);
        ParticleManager.Instance.ParticleSkillYellowLightningStart(_nRow, _nCol, 0);
    }
    static void SkillEel_11100(int _nRow, int _nCol, bool _bLeft, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        // Bombs land at steps 0, 2, 4 and so on. For step 2, the red effect starts at 0.16, the
        // bomb centre pops at 1.46 and the particle shows at 1.66. The origin is step 0 of both
        // passes, so it gets two launches; the second leaves the pop times unchanged but adds a
        // second red effect and particle.
        if (_nCount % 2 == 0) {
            SkillBomb_11100(_nRow, _nCol, GlobalData.nSkillRangeBomb, 0, _fTimeStart + _fTimeGap * _nCount + 1.3f, 0.1f);
            Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Red, _fTimeStart + _nCount * _fTimeGap);
            ParticleManager.Instance.ParticleSkillRedExplosionStart(_nRow, _nCol, _fTimeStart + _fTimeGap * _nCount + 1.5f);
        }
        SkillEelRecursion_11100(_nRow, _nCol, _bLeft, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    /// <summary>
    /// Same horizontal stepping as SkillEelRecursion_10100.
    /// </summary>
    static void SkillEelRecursion_11100(int _nRow, int _nCol, bool _bLeft, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nDepth < _nCount)
            return;
        if (_nRow % 2 == 0) {
            if (_nCol != 0 && _bLeft)
                SkillEel_11100(_nRow, _nCol - 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 1 && !_bLeft)
                SkillEel_11100(_nRow, _nCol + 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        } else {
            if (_nCol != 0 && _bLeft)
                SkillEel_11100(_nRow, _nCol - 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 2 && !_bLeft)
                SkillEel_11100(_nRow, _nCol + 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        }
    }
    /// <summary>
    /// Ring burst keyed to the eel step. Overlapping bombs from nearby launches keep whichever pop
    /// time is earliest.
    /// </summary>
    static void SkillBomb_11100(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;     //row & col
        if (BubbleManager.listBoxGrid[nIndex].GetBubbleLink() != null) {
            Bubble bubbleTemp = BubbleManager.listBoxGrid[nIndex].GetBubbleLink();
            if (((int)bubbleTemp.GetColor() >= 0 && (int)bubbleTemp.GetColor() < 5) || ((int)bubbleTemp.GetColor() >= 19 && (int)bubbleTemp.GetColor() < 25)) {
                float fPopTimer = _fTimeStart + _nCount * _fTimeGap;
                if (!bubbleTemp.GetPopFlag() || fPopTimer < bubbleTemp.GetPopTimer()) {
                    bubbleTemp.SetPopFlag(true, _fTimeStart + _nCount * _fTimeGap);
                }
            }
        }
        SkillBombRecursion_11100(_nRow, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    static void SkillBombRecursion_11100(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nDepth < _nCount)
            return;
        if (_nRow % 2 == 0) {
            if (_nRow != 0) {
                if (_nCol != 0)
                    SkillBomb_11100(_nRow - 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                if (_nCol != BubbleManager.nMaxCol - 1)
                    SkillBomb_11100(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
            if (_nCol != 0) {
                SkillBomb_11100(_nRow, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                SkillBomb_11100(_nRow + 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
            if (_nCol != BubbleManager.nMaxCol - 1) {
                SkillBomb_11100(_nRow, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                SkillBomb_11100(_nRow + 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
        } else {
            if (_nCol != 0)
                SkillBomb_11100(_nRow, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 2)
                SkillBomb_11100(_nRow, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11100(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11100(_nRow + 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11100(_nRow - 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11100(_nRow + 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        }
    }
    /// <summary>
    /// Skill_Red_Eel_Move(Marlin)
    /// </summary>
    /// <param name="_nRow"></param>
    /// <param name="_nCol"></param>
    static void StartSkill11101(int _nRow, int _nCol) {
        // Full chain: the eel line pops its cells, a spear climbs from each even step, and a bomb
        // fires at the end of each spear.
        SkillEel_11101(_nRow, _nCol, true, GlobalData.nSkillRangeEel, 0, 0, 0.08f);
        SkillEel_11101(_nRow, _nCol, false, GlobalData.nSkillRangeEel, 0, 0, 0.08f);
        Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Yellow, 0);
        ParticleManager.Instance.ParticleSkillYellowLightningStart(_nRow, _nCol, 0);
    }
    static void SkillEel_11101(int _nRow, int _nCol, bool _bLeft, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;
        if (BubbleManager.listBoxGrid[nIndex].GetBubbleLink() != null) {
            Bubble bubbleTemp = BubbleManager.listBoxGrid[nIndex].GetBubbleLink();
            if (((int)bubbleTemp.GetColor() >= 0 && (int)bubbleTemp.GetColor() < 5) || ((int)bubbleTemp.GetColor() >= 19 && (int)bubbleTemp.GetColor() < 25)) {
                float fPopTimer = _fTimeStart + _nCount * _fTimeGap;
                if (!bubbleTemp.GetPopFlag() || fPopTimer < bubbleTemp.GetPopTimer()) {
                    bubbleTemp.SetPopFlag(true, fPopTimer);
                    ParticleManager.Instance.ParticleSkillYellowExplosionStart(_nRow, _nCol, fPopTimer + 0.2f);
                }
            }
        }
        // Launch timing matches SkillEel_10101: the spear starts at step × 0.08 and then advances
        // 0.1 s per spear step. The blue effect here is the only one per launch, since
        // SkillSpear_11101 spawns none of its own.
        if (_nCount % 2 == 0) {
            SkillSpear_11101(_nRow, _nCol, GlobalData.nSkillRangeMarlin2, 0, _fTimeStart + _nCount * _fTimeGap, 0.1f);
            Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Blue, _fTimeStart + _nCount * _fTimeGap);
            ParticleManager.Instance.ParticleSkillBlueSlashStart(_nRow, _nCol, _fTimeStart + _nCount * _fTimeGap);
        }
        SkillEelRecursion_11101(_nRow, _nCol, _bLeft, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    static void SkillEelRecursion_11101(int _nRow, int _nCol, bool _bLeft, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nDepth < _nCount)
            return;
        if (_nRow % 2 == 0) {
            if (_nCol != 0 && _bLeft)
                SkillEel_11101(_nRow, _nCol - 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 1 && !_bLeft)
                SkillEel_11101(_nRow, _nCol + 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        } else {
            if (_nCol != 0 && _bLeft)
                SkillEel_11101(_nRow, _nCol - 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 2 && !_bLeft)
                SkillEel_11101(_nRow, _nCol + 1, _bLeft, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        }
    }
    /// <summary>
    /// Spear visit for the full chain. Like the other spears, it overwrites the pop time.
    /// </summary>
    static void SkillSpear_11101(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;     //row & col
        if (BubbleManager.listBoxGrid[nIndex].GetBubbleLink() != null) {
            Bubble bubbleTemp = BubbleManager.listBoxGrid[nIndex].GetBubbleLink();
            if (((int)bubbleTemp.GetColor() >= 0 && (int)bubbleTemp.GetColor() < 5) || ((int)bubbleTemp.GetColor() >= 19 && (int)bubbleTemp.GetColor() < 25)) {
                float fPopTimer = _fTimeStart + _nCount * _fTimeGap;
                bubbleTemp.SetPopFlag(true, fPopTimer);
                ParticleManager.Instance.ParticleSkillBlueExplosionStart(_nRow, _nCol, fPopTimer + 0.25f);
            }
        }
        SkillSpearRecursion_11101(_nRow, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    static void SkillSpearRecursion_11101(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        // Ends the spear with a bomb, as in SkillSpearRecursion_11001, with times offset by the
        // spear's own start. A spear launched at 0.16 that stops with step 3 gives a red effect at
        // 0.46, a bomb centre at 1.76 and a particle at 1.96.
        if (_nDepth < _nCount || _nRow == 0) {
            SkillBomb_11101(_nRow, _nCol, GlobalData.nSkillRangeBomb, 0, _fTimeStart + _fTimeGap * _nCount + 1.3f, 0.1f);
            Instance.SkillEffect(_nRow, _nCol, SkillManager.SkillColor.Red, _fTimeStart + _nCount * _fTimeGap);
            ParticleManager.Instance.ParticleSkillRedExplosionStart(_nRow, _nCol, _fTimeStart + _fTimeGap * _nCount + 1.5f);
            return;
        }
        if (_nRow % 2 == 0) {
            if (_nCount % 2 == 0) {
                SkillSpear_11101(_nRow - 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            } else {
                if (_nCol == BubbleManager.nMaxCol - 1) {
                    SkillSpear_11101(_nRow - 2, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
                } else {
                    SkillSpear_11101(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                }
            }
        } else {
            if (_nCount % 2 == 0) {
                SkillSpear_11101(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            } else {
                SkillSpear_11101(_nRow - 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
        }
    }
    /// <summary>
    /// Same ring burst as the other bomb walks, keeping the earliest pop time.
    /// </summary>
    static void SkillBomb_11101(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nRow >= BubbleManager.nMaxRow)
            return;
        int nIndex = _nRow * BubbleManager.nMaxCol + _nCol;     //row & col
        if (BubbleManager.listBoxGrid[nIndex].GetBubbleLink() != null) {
            Bubble bubbleTemp = BubbleManager.listBoxGrid[nIndex].GetBubbleLink();
            if (((int)bubbleTemp.GetColor() >= 0 && (int)bubbleTemp.GetColor() < 5) || ((int)bubbleTemp.GetColor() >= 19 && (int)bubbleTemp.GetColor() < 25)) {
                float fPopTimer = _fTimeStart + _nCount * _fTimeGap;
                if (!bubbleTemp.GetPopFlag() || fPopTimer < bubbleTemp.GetPopTimer()) {
                    bubbleTemp.SetPopFlag(true, _fTimeStart + _nCount * _fTimeGap);
                }
            }
        }
        SkillBombRecursion_11101(_nRow, _nCol, _nDepth, _nCount + 1, _fTimeStart, _fTimeGap);
    }
    /// <summary>
    /// Same neighbour and bounds rules as SkillBombRecursion_11000.
    /// </summary>
    static void SkillBombRecursion_11101(int _nRow, int _nCol, int _nDepth, int _nCount, float _fTimeStart, float _fTimeGap) {
        if (_nDepth < _nCount)
            return;
        if (_nRow % 2 == 0) {
            if (_nRow != 0) {
                if (_nCol != 0)
                    SkillBomb_11101(_nRow - 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                if (_nCol != BubbleManager.nMaxCol - 1)
                    SkillBomb_11101(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
            if (_nCol != 0) {
                SkillBomb_11101(_nRow, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                SkillBomb_11101(_nRow + 1, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
            if (_nCol != BubbleManager.nMaxCol - 1) {
                SkillBomb_11101(_nRow, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
                SkillBomb_11101(_nRow + 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            }
        } else {
            if (_nCol != 0)
                SkillBomb_11101(_nRow, _nCol - 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            if (_nCol != BubbleManager.nMaxCol - 2)
                SkillBomb_11101(_nRow, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11101(_nRow - 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11101(_nRow + 1, _nCol, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11101(_nRow - 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
            SkillBomb_11101(_nRow + 1, _nCol + 1, _nDepth, _nCount, _fTimeStart, _fTimeGap);
        }
    }
    /// <summary>
    /// Skill Whale Whale Whale
    /// </summary>
    /// <param name="_nRow"></param>
    /// <param name="_nCol"></param>
    static void StartSkill11111(int _nRow, int _nCol) {
        // The cell arguments are ignored, because the whale clear works on the whole board.
        Skill_11111();
    }
    /// <summary>
    /// Pops every active object tagged Bubble whose row is at or past lastRow − nLimitRow − 1, all
    /// at time 0 and with no colour filter. A last row of 12 and an nLimitRow of 8 give a threshold
    /// of 3. Twenty such bubbles at a per-bubble score of 10 give 200, which the whale sequence
    /// only displays.
    /// </summary>
    static void Skill_11111() {
        GameObject[] objBubbleGroup = GameObject.FindGameObjectsWithTag("Bubble");
        int nLastRowCurrent = BubbleManager.Instance.CheckCurrentLastRow();
        int nCount = 0;
        for (int i = 0; i < objBubbleGroup.Length; i++) {
            // Each tagged object must carry a Bubble component.
            Bubble bubbleTemp = objBubbleGroup[i].GetComponent<Bubble>();
            if (bubbleTemp.GetRow() >= nLastRowCurrent - BubbleManager.nLimitRow - 1) {
                bubbleTemp.SetPopFlag(true, 0);
                nCount++;
            }
        }
        int nScoreTemp = nCount * GlobalData.nBubblePopScore;
        // With delay 0, the three whale effects start at once, and the score panel and particles
        // start 2.7 s later.
        Instance.SkillEffectWhaleMove(nScoreTemp, 0);
    }
}
