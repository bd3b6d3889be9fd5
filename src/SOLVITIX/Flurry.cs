/*
 * Forwards calls to a Java plugin class on Android. The static constructor runs once and captures
 * the current Unity activity and a handle to the plugin class. Init and SendEvent pass their
 * arguments to the matching static Java methods. On other platforms the handles stay null and both
 * methods do nothing.
 */
using UnityEngine;

namespace SOLVITIX
{
    public class Flurry : MonoBehaviour 
    { 
        static AndroidJavaObject mActivity;
        static AndroidJavaObject mPlugin;
        
		static Flurry()
        {
            if(mPlugin == null && Application.platform == RuntimePlatform.Android )
            {
                using( AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
                {
                    mActivity = jc.GetStatic<AndroidJavaObject>( "currentActivity" );
                    mPlugin = new AndroidJavaClass( "solvitix.unityplugin.Flurry" );
                }
            }
		}
        
        public static void Init(bool _isDebug, string _key)
        {
            // The activity captured by the static constructor is passed as the first Java
            // argument.
            if(Application.platform == RuntimePlatform.Android )
                mPlugin.CallStatic( "Init", mActivity, _isDebug, _key);
        } 
        
        public static void SendEvent(string _category, string _action, string _label)
        {
            if(Application.platform == RuntimePlatform.Android )
                mPlugin.CallStatic( "SendEvent", _category, _action, _label);
        }
    }
}
