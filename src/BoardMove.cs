/*
 * Moves three groups of UI wave strips sideways every frame, each group at its own speed. Any
 * strip whose x passes its own width is moved back by twice that width, so the strips loop
 * endlessly.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardMove : MonoBehaviour
{
	public List<RectTransform> objWave00;
	public float	   fMoveSpeedWave00  = 0.0f;

	public List<RectTransform> objWave01;
	public float	   fMoveSpeedWave01  = 0.0f;

	public List<RectTransform> objWave02;
	public float	   fMoveSpeedWave02  = 0.0f;

	void Update () 
	{
		// 파도 움직이기 (Rotate)
		for (int i=0; i<objWave00.Count; i++)
		{
			objWave00 [i].localPosition += new Vector3 (fMoveSpeedWave00 * Time.deltaTime, 0, 0);

			// Only movement to the right wraps; a negative speed moves strips left with no wrap.
			// Example: width 400 at x 405 becomes 405 - 800 = -395.
			if (objWave00 [i].localPosition.x > objWave00 [i].rect.width) {
				objWave00 [i].localPosition -= new Vector3 (objWave00 [i].rect.width * 2.0f, 0, 0);
			}
		}

		for (int i=0; i<objWave01.Count; i++)
		{
			objWave01 [i].localPosition += new Vector3 (fMoveSpeedWave01 * Time.deltaTime, 0, 0);

			if (objWave01 [i].localPosition.x > objWave01 [i].rect.width) {
				objWave01 [i].localPosition -= new Vector3 (objWave01 [i].rect.width * 2.0f, 0, 0);
			}
		}

		for (int i=0; i<objWave02.Count; i++)
		{
			objWave02 [i].localPosition += new Vector3 (fMoveSpeedWave02 * Time.deltaTime, 0, 0);

			if (objWave02 [i].localPosition.x > objWave02 [i].rect.width) {
				objWave02 [i].localPosition -= new Vector3 (objWave02 [i].rect.width * 2.0f, 0, 0);
			}
		}
	}
}
