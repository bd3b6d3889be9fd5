/*
 * Moves one baby shark around a UI layer with three states: Init swims it from where it spawned to
 * a random target, Idle waits a random time, and Move sends it along a curve through a random
 * control point to a new target before it goes back to Idle. ChangeState only records a request.
 * Proceses, called once per frame by SharkBabyMananger.Update, then runs the old state's exit
 * handler and the new state's enter handler before running the current state's update. Init must
 * run first, because it caches the RectTransform and Animator that the handlers use.
 */
using UnityEngine;

public class SharkBaby : MonoBehaviour {

    private SharkBabyMananger.SharkState CurrState = SharkBabyMananger.SharkState.Init;
    /// <summary>
    /// PrevState starts at its default None, so the first Proceses after Init sees a difference,
    /// runs no exit handler and runs Init_Enter.
    /// </summary>
    private SharkBabyMananger.SharkState PrevState;

    RectTransform myRectTransform;
    Animator myAnimator;

    /// <summary>
    /// Half-width and half-height of the area that targets are drawn from, in parent-local units;
    /// with int arguments Random.Range excludes the top, giving x in -310..309 and y in -150..149.
    /// </summary>
    int fMaxPositionX = 310;
    int fMaxPositionY = 150;
    /// <summary>
    /// Length in seconds of the current idle, drawn in Idle_Enter between fMinIdleTime and
    /// fMaxIdleTime, followed by the time spent so far.
    /// </summary>
    float fIdleTime = 0.0f;
    float fCurrIdleTime = 0.0f;
    float fMinIdleTime = 1.0f;
    float fMaxIdleTime = 10.0f;
    /// <summary>
    /// Curve progress from 0 to just past 1; a move ends once it exceeds 1.
    /// </summary>
    float fMoveTime = 0.0f;
    /// <summary>
    /// Peak speed of a move, redrawn between 50 and 80 in Move_Enter.
    /// </summary>
    float fWeight = 70.0f;
    Vector2 vStartPosition;
    Vector2 vBezierPosition;
    Vector2 vNextPosotion;
    Vector2 vPrevPosition;

    public void Init()
    {
        CurrState = SharkBabyMananger.SharkState.Init;

        myRectTransform = this.GetComponent<RectTransform>();
        myAnimator = this.GetComponent<Animator>();
        vStartPosition = myRectTransform.localPosition;

        vNextPosotion.x = Random.Range(-fMaxPositionX, fMaxPositionX);
        vNextPosotion.y = Random.Range(-fMaxPositionY, fMaxPositionY);

        SetNextPosition();
    }

    /// <summary>
    /// A request for the current state is ignored, so a state's update can keep asking for a
    /// transition every frame without entering the new state twice.
    /// </summary>
    public void ChangeState(SharkBabyMananger.SharkState _State)
    {
        if (CurrState != _State)
        {
            PrevState = CurrState;
            CurrState = _State;
        }
    }

    public void Proceses()
    {
        if (PrevState != CurrState)
        {
            StateExit(PrevState);
            StateEnter(CurrState);
            PrevState = CurrState;
        }

        StateUpdate(CurrState);
    }

    void StateEnter(SharkBabyMananger.SharkState _State)
    {
        switch (_State)
        {
            case SharkBabyMananger.SharkState.Init:
                Init_Enter();
                break;
            case SharkBabyMananger.SharkState.Idle:
                Idle_Enter();
                break;
            case SharkBabyMananger.SharkState.Move:
                Move_Enter();
                break;
        }
    }

    void StateUpdate(SharkBabyMananger.SharkState _State)
    {
        switch (_State)
        {
            case SharkBabyMananger.SharkState.Init:
                Init_Update();
                break;
            case SharkBabyMananger.SharkState.Idle:
                Idle_Update();
                break;
            case SharkBabyMananger.SharkState.Move:
                Move_Update();
                break;
        }
    }

    void StateExit(SharkBabyMananger.SharkState _State)
    {
        switch (_State)
        {
            case SharkBabyMananger.SharkState.Init:
                Init_Exit();
                break;
            case SharkBabyMananger.SharkState.Idle:
                Idle_Exit();
                break;
            case SharkBabyMananger.SharkState.Move:
                Move_Exit();
                break;
        }
    }

    void Init_Enter()
    {
        // Turns the sprite toward the target: rotation 0 when the target lies to the left of the
        // start, a 180-degree turn about Y when it lies to the right; Move_Update uses the same
        // convention.
        if (vStartPosition.x - vNextPosotion.x > 0)
        {
            this.myRectTransform.rotation = Quaternion.Euler(0, 0, 0); ;
        }
        else
        {
            this.myRectTransform.rotation = Quaternion.Euler(0, 180, 0);
        }

        // The animation plays at triple speed during the entry swim; Init_Exit restores normal
        // speed.
        myAnimator.speed = 3.0f;
    }
    void Init_Update()
    {
        // The switch takes effect on the next Proceses, so the shark still moves this frame;
        // MoveTowards at 200 units per second never overshoots, so the shark settles on the
        // target.
        if (Vector2.Distance(myRectTransform.localPosition, vNextPosotion) < 10.0f)
        {
            ChangeState(SharkBabyMananger.SharkState.Idle);
        }

        this.myRectTransform.localPosition = Vector2.MoveTowards(this.myRectTransform.localPosition, vNextPosotion, Time.deltaTime * 200);
    }
    void Init_Exit()
    {
        // Moves the shark from the front layer, where AddSharkBaby placed it, to the back layer
        // once the entry swim is over.
        this.transform.SetParent(SharkBabyMananger.Instance.GetSharkUIBack().transform);
        myAnimator.speed = 1.0f;
    }

    void Idle_Enter()
    {
        fIdleTime = Random.Range(fMinIdleTime, fMaxIdleTime);
        fCurrIdleTime = 0;
    }
    void Idle_Update()
    {
        // The check comes before the increment, so the switch happens one frame after the elapsed
        // time passes fIdleTime.
        if (fCurrIdleTime > fIdleTime)
        {
            ChangeState(SharkBabyMananger.SharkState.Move);
        }

        fCurrIdleTime += Time.deltaTime;
    }
    void Idle_Exit()
    {
    }

    void Move_Enter()
    {
        // The curve starts from wherever the shark is now; a zero vPrevPosition marks that there
        // is no earlier frame, so facing is left alone on the first update.
        vStartPosition = myRectTransform.localPosition;
        SetNextPosition();
        fMoveTime = 0.0f;
        vPrevPosition = Vector2.zero;

        fWeight = Random.Range(50f, 80f);
    }
    void Move_Update()
    {
        // A rising x means the shark is moving right, which takes the 180-degree turn.
        if (vPrevPosition != Vector2.zero)
        {
            if (myRectTransform.localPosition.x - vPrevPosition.x > 0)
            {
                this.myRectTransform.rotation = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                this.myRectTransform.rotation = Quaternion.Euler(0, 0, 0);
            }
        }

        // Speed profile over progress t: below 0.3 it ramps from 20 to fWeight (t 0.15 with
        // fWeight 70 gives about 45); from 0.3 to 0.7 it stays at 70; from 0.7 to 0.9 it eases
        // from fWeight toward 50 (t 0.9 with fWeight 80 gives about 60); above 0.9 it falls from
        // 50 to 20 at t 1.
        float fSpeed = 70;
        if (fMoveTime < 0.3f)
        {
            float fCurrSpeed = fMoveTime * 3.33f;
            fSpeed = Mathf.Lerp(20, fWeight, fCurrSpeed);
        }
        else if (fMoveTime > 0.9f)
        {
            float fCurrSpeed = (1.0f - fMoveTime) * 10.0f;
            fSpeed = Mathf.Lerp(20, 50, fCurrSpeed);
        }
        else if (fMoveTime > 0.7f)
        {
            float fCurrSpeed = (1.0f - fMoveTime) * 3.33f;
            fSpeed = Mathf.Lerp(50, fWeight, fCurrSpeed);
        }

        // Dividing by the two chord lengths through the control point turns speed in units per
        // second into progress per second: with 200 plus 200 units, speed 70 and a 0.02 s frame, t
        // grows by 0.0035.
        fMoveTime += (Time.deltaTime * fSpeed) / (Vector2.Distance(vStartPosition, vBezierPosition) + Vector2.Distance(vBezierPosition, vNextPosotion));

        vPrevPosition = myRectTransform.localPosition;
        // Places the shark at progress t along the curve defined by the start, the control point
        // and the target.
        this.myRectTransform.localPosition = MathHelper.MathVector2.BezierCurve(fMoveTime, vStartPosition, vBezierPosition, vNextPosotion);

        if (fMoveTime > 1.0f)
        {
            ChangeState(SharkBabyMananger.SharkState.Idle);
        }
    }
    void Move_Exit()
    {
    }

    void SetNextPosition()
    {
        // Draws a new control point and a new target; Init also relies on this call for its first
        // target.
        vBezierPosition.x = Random.Range(-fMaxPositionX, fMaxPositionX);
        vBezierPosition.y = Random.Range(-fMaxPositionY, fMaxPositionY);

        vNextPosotion.x = Random.Range(-fMaxPositionX, fMaxPositionX);
        vNextPosotion.y = Random.Range(-fMaxPositionY, fMaxPositionY);
    }

    public void SharkBabyDestroy()
    {
        // Each child is detached before Destroy because Destroy takes effect later; without
        // SetParent(null), childCount would never fall and the loop would not end.
        if (this.transform.childCount > 0)
        {
            while (this.transform.childCount > 0)
            {
                Transform temp = this.transform.GetChild(0);
                temp.SetParent(null);
                Destroy(temp.gameObject);
            }
        }
        Destroy(this.gameObject);
    }
}
