/*
 * Keeps this effect on the catapult's current bubble every frame, and destroys the effect once
 * that bubble is gone or the state leaves SkillShoot.
 */
using UnityEngine;

public class GreenSkillParticle : MonoBehaviour 
{
	void Awake()
	{
		this.transform.position = Catapult.Instance.GetCatapultBubble().transform.position;
	}
	
	void Update () 
	{
		bool bCatapultBubbleNull = false;
		
		if (Catapult.Instance.GetCatapultBubble () != null) {
			this.transform.position = Catapult.Instance.GetCatapultBubble().transform.position;
		} else {
			Destroy (this.gameObject);
			bCatapultBubbleNull = true;
		}

		if (GameManager.GetGameState () != GameManager.GameState.SkillShoot) {
			// The flag stops a second Destroy call in the same frame when the bubble was already
			// missing.
			if( !bCatapultBubbleNull )
				Destroy (this.gameObject);
		}
	}
}
