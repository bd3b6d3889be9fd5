/*
 * While the game is in the Ready state, every 3 seconds this turns its RectTransform from 0 to
 * -180 degrees over about 0.7 s, then snaps it back to 0. Any other state restarts the wait but
 * does not stop a turn already running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwapButtonRotation : MonoBehaviour
{
    private float fRotateZ;
    private float fRotateTime = 0.7f;
    private float fDelayTime;
    private float fDelayTimeMax = 3f;

    private RectTransform myRectTransform;

    // Use this for initialization
    void Start()
    {
        myRectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.GetGameState() == GameManager.GameState.Ready)
        {
            fDelayTime += Time.deltaTime;

            if (fDelayTime > fDelayTimeMax)
            {
                fDelayTime = 0;

                StartCoroutine(RotateSwap());
            }
        }
        else
        {
            fDelayTime = 0f;
        }
    }

    private IEnumerator RotateSwap()
    {
        while (fRotateZ > -180f)
        {
            // The rate is 180 / 0.7, about 257 degrees per second, so the last frame can overshoot
            // -180 before the reset.
            fRotateZ -= 180f / fRotateTime * Time.deltaTime;
            myRectTransform.localRotation = Quaternion.Euler(0, 0, fRotateZ);

            yield return null;
        }
        fRotateZ = 0;
        myRectTransform.localRotation = Quaternion.Euler(0, 0, fRotateZ);

        yield break;
    }
}
