/*
 * Inspector-set data only: four skill arrow flags and an event turn.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
    public bool bSkillArrow0;
    public bool bSkillArrow1;
    public bool bSkillArrow2;
    public bool bSkillArrow3;
    public int nEventTurn;
}
