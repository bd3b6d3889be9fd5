/*
 * Keeps one scene-wide character object that passes trigger and bool requests to its Animator, so
 * other code can drive character animation through the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterManager : MonoBehaviour
{
    private static CharacterManager s_Instance = null;
    public Animator animCharacter;

    public static CharacterManager Instance
    {
        get
        {
            return s_Instance;
        }
    }

    public static bool IsInstance()
    {
        return s_Instance ? true : false;
    }

    /// <summary>
    /// The first copy to wake claims the static slot. Any later copy destroys its own GameObject,
    /// so Instance keeps the first.
    /// </summary>
    void Awake()
    {
        if (s_Instance == null)
            s_Instance = this;
        else
            Destroy(gameObject);
    }

    public void SetAnimationTrigger(string _Trigger)
    {
        animCharacter.SetTrigger(_Trigger);
    }

    public void ResetAnimationTrigger(string _Trigger)
    {
        animCharacter.ResetTrigger(_Trigger);
    }

    public void SetAnimationBool(string _Trigger, bool _bool)
    {
        animCharacter.SetBool(_Trigger, _bool);
    }
}
