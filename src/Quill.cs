/*
 * Shrinks the object evenly to zero over about half a second and then destroys it, once
 * DestroyQuillStart is called.
 */
using UnityEngine;
using System.Collections;

public class Quill : MonoBehaviour
{
	private float fAlpha = 1.0f;

	public void DestroyQuillStart()
	{
		StartCoroutine(DestroyQuill ());
	}

	private IEnumerator DestroyQuill()
	{
		while ( fAlpha > 0 ) {
			// A rate of 2 per second takes the scale from 1 to 0 in 0.5 s.
			fAlpha -= Time.deltaTime * 2;
			if (fAlpha < 0) 
			{
				fAlpha = 0;
			}

			this.transform.localScale = new Vector3(fAlpha, fAlpha, fAlpha);

			yield return null;
		}

		Destroy(this.gameObject);
	}
}
