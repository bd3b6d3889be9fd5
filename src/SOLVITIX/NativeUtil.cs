/*
 * Gives game scripts one persistent MonoBehaviour that reaches Android features through the Java
 * class solvitix.unityplugin.Util and through direct JNI calls on the current activity. Awake
 * settles the singleton, caches the activity and plugin handles in static fields, and measures the
 * screen. It must run before any Android path uses those handles. Answers from the Java side come
 * back as strings into OnClick and onRequestPermissionsResult, which pass them to callbacks stored
 * earlier by ShowDialog and RequestPermissions. Off Android most methods do nothing and return
 * fallbacks such as true, zero or an empty string, and paths and IDs are cached after the first
 * read.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

namespace SOLVITIX
{
    /// <summary>
    /// 스크립트에서 플랫폼별 네이티브 기능 사용 클래스
    /// </summary>
    public class NativeUtil : MonoBehaviour
    {
        /// <summary>
        /// Callback handed to RequestPermissions, held until onRequestPermissionsResult invokes it
        /// once and sets it back to null; a second request before the answer replaces the first
        /// callback, which then never runs.
        /// </summary>
        private static Action<bool> mPermissionsResult = null;
        /// <summary>
        /// Activity and plugin handles, set once by Awake on Android and static so every later
        /// instance shares them; off Android they stay null, and each use of them below sits behind
        /// a platform check.
        /// </summary>
        private static AndroidJavaObject mActivity = null;
        private static AndroidJavaObject mPlugin = null;

        /// <summary>
        /// Callback from the most recent ShowDialog; each call overwrites it and OnClick never
        /// clears it, so a click answers whichever dialog was shown last.
        /// </summary>
        private static Action<int> mDialogCallback = null;

        private bool mIsRegisterNotification = false;

        private static NativeUtil mInst = null;
        /// <summary>
        /// Returns the cached instance, otherwise adopts an existing NativeUtil found in the loaded
        /// scenes, otherwise builds a GameObject named after the type and adds a fresh component.
        /// </summary>
        public static NativeUtil Instance
        {
            get
            {
                if (mInst == null)
                {
                    mInst = FindObjectOfType(typeof(NativeUtil)) as NativeUtil;
                    if (mInst == null)
                    {
                        GameObject go = new GameObject(typeof(NativeUtil).ToString());
                        mInst = go.AddComponent<NativeUtil>();
                    }
                }

                return mInst;
            }
        }

        public float SDKVersion { get; private set; }
        public string AdvertisingID { get; private set;}
        public string DataPath { get; private set; }
        public string PersistentDataPath { get; private set; }

        /// <summary>
        /// Start as Screen.width and Screen.height and, on Android, are replaced in Awake by the
        /// display's pixel size.
        /// </summary>
        public int DeviceWidth { get; protected set; }
        public int DeviceHeight { get; protected set; }
        /// <summary>
        /// Set only in Awake; false unless the Android screen is large and its density matches one
        /// of the listed buckets.
        /// </summary>
        public bool IsTableOrPad { get; private set;}

        // 초기화 (1회만 실행 보장)
        private void Awake()
        {
            // Reading Instance either registers this component or returns one that already exists;
            // a duplicate, such as a copy placed in a later scene, destroys its own GameObject and
            // leaves the existing instance in charge.
            NativeUtil inst = NativeUtil.Instance;

            if (inst != this)
            {
                Destroy(gameObject);

                mInst = inst;
            }
            else
            {
                name = typeof(NativeUtil).ToString();

                if (Application.isPlaying)
                {
                    DontDestroyOnLoad(gameObject);
                }

                IsTableOrPad = false;
                DeviceWidth = Screen.width;
                DeviceHeight = Screen.height;

                // mPlugin is static, so this Java setup runs once per process even if Awake later
                // runs on a replacement instance.
                if (null == mPlugin && Application.platform == RuntimePlatform.Android)
                {
                    using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        mActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                        mPlugin = new AndroidJavaClass("solvitix.unityplugin.Util");
                        // Init receives the activity and this GameObject's name, which was fixed
                        // just above to the type name.
                        mPlugin.CallStatic("Init", mActivity, name);

                        bool isLarge = false;
                        using (AndroidJavaObject configuration = mActivity.Call<AndroidJavaObject>("getResources").Call<AndroidJavaObject>("getConfiguration"))
                        {
                            // Masking screenLayout with SCREENLAYOUT_SIZE_MASK keeps only the size
                            // class; comparing it with SCREENLAYOUT_SIZE_LARGE lets large and
                            // extra-large layouts through while small and normal ones fail.
                            isLarge = (configuration.Get<int>("screenLayout") & configuration.GetStatic<int>("SCREENLAYOUT_SIZE_MASK")) >= configuration.GetStatic<int>("SCREENLAYOUT_SIZE_LARGE");
                        }

                        using (AndroidJavaClass cls = new AndroidJavaClass("android.util.DisplayMetrics"))
                        using (AndroidJavaObject displayMetrics = new AndroidJavaObject("android.util.DisplayMetrics"))
                        using (AndroidJavaObject windowManager = mActivity.Call<AndroidJavaObject>("getWindowManager"))
                        using (AndroidJavaObject display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay"))
                        {
                            // getMetrics fills the DisplayMetrics passed in rather than returning
                            // a new one, so the reads below see the default display's values.
                            display.Call("getMetrics", displayMetrics);

                            int dpi = displayMetrics.Get<int>("densityDpi");

                            DeviceWidth = displayMetrics.Get<int>("widthPixels");
                            DeviceHeight = displayMetrics.Get<int>("heightPixels");

                            if (isLarge == true)
                            {
                                // Only these five density buckets count; a large screen reporting
                                // any other densityDpi keeps IsTableOrPad false.
                                if (dpi == displayMetrics.GetStatic<int>("DENSITY_DEFAULT") ||
                                    dpi == displayMetrics.GetStatic<int>("DENSITY_HIGH") ||
                                    dpi == displayMetrics.GetStatic<int>("DENSITY_MEDIUM") ||
                                    dpi == displayMetrics.GetStatic<int>("DENSITY_TV") ||
                                    dpi == displayMetrics.GetStatic<int>("DENSITY_XHIGH"))
                                {
                                    IsTableOrPad = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void RegisterForNotifications()
        {
            mIsRegisterNotification = true;
        }

        public void ClearLocalNotifications()
        {
        }

        public void ScheduleLocalNotification(int _id, string _icon, string _title, string _msg, int _interval, bool _repeat)
        {
            // Nothing is scheduled for an interval of zero or less; the same value fills both the
            // first delay and the following argument of the Java call.
            if (Application.platform == RuntimePlatform.Android && _interval > 0 )
            {
                mPlugin.CallStatic("ScheduleLocalNotification", _id, _icon, _title, _msg, _interval, _interval, _repeat);
            }
        }

        public void ScheduleLocalNotification1Day(int _id, string _icon, string _title, string _msg, int _hour, int _min, bool _repeat, bool _ignoreToday)
        {
            System.DateTime now = System.DateTime.Now;
            // Builds today's date at the requested hour and minute with zero seconds; an hour
            // outside 0–23 or a minute outside 0–59 makes the DateTime constructor throw, on every
            // platform, since this runs before the platform check.
            System.DateTime target = new System.DateTime(now.Year, now.Month, now.Day, _hour, _min, 0, 0);

            // Moves the target to tomorrow when today is skipped or the time has already come.
            // Example: at 21:30 with _hour 9 and _min 0, 09:00 today is past, so the target
            // becomes 09:00 tomorrow; at exactly 09:00 the >= also pushes it a day.
            if (true == _ignoreToday || now.Ticks >= target.Ticks)
            {
                target = target.AddDays(1);
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                System.TimeSpan span = new System.TimeSpan(target.Ticks - now.Ticks);
                // The first delay is the whole seconds until the target, truncated by the int
                // cast; in the example above, 11.5 hours gives 41400. The next argument is the
                // fixed constant 0x15180 rather than a caller value.
                mPlugin.CallStatic("ScheduleLocalNotification", _id, _icon, _title, _msg, (int)span.TotalSeconds, 0x15180, _repeat);
            }
        }

        public void CancelScheduleLocalNotification(int _id)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                mPlugin.CallStatic("CancelScheduleLocalNotification", _id);        
            }
        }

        public float GetSDKVersion()
        {
            // Reads Build.VERSION.SDK_INT once and caches it; off Android the cached value stays
            // 9.0, so the permission checks below take their below-23 branches there.
            if( SDKVersion <= 0.0f )
            {
                SDKVersion = 9.0f;

                if (Application.platform == RuntimePlatform.Android)
                {
                    using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
                    {
                        SDKVersion = version.GetStatic<int>("SDK_INT");
                    }
                }
            }

            return SDKVersion;
        }

        public string GetAppName()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Looks up this package's ApplicationInfo with flag 0 and asks the PackageManager
                // for its label, whose CharSequence is turned into a string.
                using (AndroidJavaObject pm = mActivity.Call<AndroidJavaObject>("getPackageManager"))
                using (AndroidJavaObject info = pm.Call<AndroidJavaObject>("getApplicationInfo", Application.identifier, 0))
                using (AndroidJavaObject name = pm.Call<AndroidJavaObject>("getApplicationLabel", info))
                {
                    return name.Call<string>("toString");
                }
            }
            else
            {
                return Application.productName;
            }
        }

        // 네트워크 동작 indicator 시작
        public void StartActivityIndicator(string _msg = null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // A null message selects the argument-free StartActivityIndicator call, a non-null
                // one the overload taking text.
                if( null == _msg)
                    mPlugin.CallStatic("StartActivityIndicator");
                else
                    mPlugin.CallStatic("StartActivityIndicator", _msg);
            }
        }

        // 네트워트 동작 indicator 중지
        public void StopActivityIndicator()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                mPlugin.CallStatic("StopActivityIndicator");
            }
        }

        // Toast 출력
        public void ShowToast(string _msg)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Toast creation and show run inside runOnUiThread, so they execute on Android's
                // UI thread rather than the thread calling this method; _msg is captured by the
                // runnable.
                mActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {
                        using (var toast = new AndroidJavaClass("android.widget.Toast"))
                        using (AndroidJavaObject obj = toast.CallStatic<AndroidJavaObject>("makeText", mActivity, _msg, toast.GetStatic<int>("LENGTH_SHORT")))
                        {
                            obj.Call("show");
                        }
                    }));
            }
        }

        // Native Dialog 출력
        public void ShowDialog(string _title, string _msg, string _ok, Action<int> _callback)
        {
            ShowDialog(_title, _msg, _ok, null, null, _callback);
        }

        // Native Dialog 출력
        public void ShowDialog(string _title, string _msg, string _yes, string _no, Action<int> _callback)
        {
            ShowDialog(_title, _msg, _yes, _no, null, _callback);        
        }

        // Native Dialog 출력
        public void ShowDialog(string _title, string _msg, string _btn1, string _btn2, string _btn3, Action<int> _callback)
        {
            // Stored before the platform check, so it replaces the previous callback on every
            // platform; only the Android branch opens a dialog.
            mDialogCallback = _callback;

            if (Application.platform == RuntimePlatform.Android)
                mPlugin.CallStatic("ShowDialog", _title, _msg, string.IsNullOrEmpty(_btn1) ? string.Empty : _btn1, string.IsNullOrEmpty(_btn2) ? string.Empty : _btn2, string.IsNullOrEmpty(_btn3) ? string.Empty : _btn3);
        }

        // Native Dialog 버튼 클릭시 콜백 처리
        public void OnClick(string _str)
        {
            // Hides the Java dialog first, then parses the clicked button's value; a string that
            // is not an integer makes int.Parse throw after the dialog is already hidden, and the
            // callback does not run.
            if (Application.platform == RuntimePlatform.Android)
                mPlugin.CallStatic("HideDialog");

            if (null != mDialogCallback)
                mDialogCallback(int.Parse(_str));
        }

        // 인터넷 연결 상태 확인
        public bool IsInternetConnected()
        {
            // Starts true, so off Android the connection is always reported as available.
            bool result = true;

            if (Application.platform == RuntimePlatform.Android)
                result = mPlugin.CallStatic<bool>("IsInternetConnected");

            return result;
        }

        // SDCard 전체 용량 (Byte)
        public long GetTotalSpace(bool _external)
        {
            // Stays zero off Android; on Android the byte count comes from the plugin, with
            // _external passed through.
            long sz = 0L;

            if (Application.platform == RuntimePlatform.Android)
                sz = mPlugin.CallStatic<long>("GetTotalSpace", _external);

            return sz;
        }

        // SDCard 잔여 용량 (Byte)
        public long GetFreeSpace(bool _external)
        {
            long sz = 0L;

            if (Application.platform == RuntimePlatform.Android)
                sz = mPlugin.CallStatic<long>("GetFreeSpace", _external);

            return sz;
        }

        // SDCard 가 필요한 용량이 있는지 체크
        public bool IsEnoughFreeSpace(bool _external, long _need)
        {
            long free = GetFreeSpace(_external);

            // Strictly greater: free space equal to _need counts as not enough, and since
            // GetFreeSpace gives zero off Android the answer there is false for any _need of zero
            // or more.
            return free > _need;
        }

        public string GetStrReferrer()
        {
            if (Application.platform == RuntimePlatform.Android)
                return mPlugin.CallStatic<string>("GetStrReferrer");

            return string.Empty;
        }

        public string GetAdvertisingID()
        {

            // Looked up only while the cached value is null or empty, so a successful ID is
            // fetched once; an empty result makes the next call ask again.
            if (string.IsNullOrEmpty(AdvertisingID))
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    using (AndroidJavaClass client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient"))
                    using (AndroidJavaObject advertisingId = client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", mActivity))
                    {
                        AdvertisingID = advertisingId.Call<string>("getId");
                    }
                }
            }
            return AdvertisingID;
        }

        // MD 5 sum string.
        public static string Md5Sum(string _strToEncrypt)
        {
            UTF8Encoding ue = new UTF8Encoding();
            // Hashes the UTF-8 bytes of the input; a null string makes GetBytes throw before any
            // hashing.
            byte[] bytes = ue.GetBytes(_strToEncrypt);

            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                byte[] hashBytes = md5.ComputeHash(bytes);

                string hashString = string.Empty;
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // Each byte becomes lowercase hex padded to two characters, for example 10
                    // gives "a", padded to "0a"; 16 MD5 bytes therefore always yield 32
                    // characters, so the final PadLeft never adds anything.
                    hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
                }

                return hashString.PadLeft(32, '0');
            }
        }

        // Data Path
        public string GetInternalPath()
        {
            if (string.IsNullOrEmpty(DataPath))
            {
                // Application.persistentDataPath is the fallback; on Android it is replaced by the
                // activity's internal files directory, and the result is cached for later calls.
                DataPath = Application.persistentDataPath;

                if (Application.platform == RuntimePlatform.Android)
                {
                    // Applicaton path.
                    using (AndroidJavaObject filesDir = mActivity.Call<AndroidJavaObject>("getFilesDir"))
                    {
                        DataPath = filesDir.Call<string>("getAbsolutePath");
                    }
                }
            }

            return DataPath;
        }

        public string GetExternalPath()
        {
            if (string.IsNullOrEmpty(PersistentDataPath))
            {
                // Same caching as GetInternalPath, but the Android value comes from
                // getExternalFilesDir with a null type, the root of the app's external files
                // directory.
                PersistentDataPath = Application.persistentDataPath;

                if (Application.platform == RuntimePlatform.Android)
                {
                    // SDCard path.
                    using (AndroidJavaObject filesDir = mActivity.Call<AndroidJavaObject>("getExternalFilesDir", null))
                    {
                        PersistentDataPath = filesDir.Call<string>("getAbsolutePath");
                    }
                }
            }

            return PersistentDataPath;
        }

        public bool IsEnableSDCard()
        {
            // True only when GetSDCardPath returns a non-empty path, so always false off Android.
            if (!string.IsNullOrEmpty(GetSDCardPath()))
                return true;

            return false;
        }

        // SDCard 경로
        public string GetSDCardPath()
        {
            if (Application.platform == RuntimePlatform.Android)
                return mPlugin.CallStatic<string>("GetSDCardPath");

            return string.Empty;
        }

        // SDCard 잔여 용량 (Byte)
        public long GetSDCardFreeSpace()
        {
            long sz = 0L;

            if (Application.platform == RuntimePlatform.Android)
                sz = mPlugin.CallStatic<long>("GetSDCardFreeSpace");

            return sz;
        }

        // SDCard 가 필요한 용량이 있는지 체크
        public bool IsEnoughSDCardFreeSpace(long _need)
        {
            long free = GetSDCardFreeSpace();

            return free > _need;
        }

        // SDCard 사용 허용 확인
        public bool CheckPermission()
        {
            // Below API 23 this reports false without asking the plugin; off Android GetSDKVersion
            // yields 9, so it is false there too.
            if (GetSDKVersion() < 23)
            {
                return false;
            }

            if (Application.platform == RuntimePlatform.Android)
                return mPlugin.CallStatic<bool>("CheckPermission");

            return false;
        }

        // 권한 요청 팝업 확인했는지 확인
        public bool IsConfirmPermission()
        {
            // Mirrors CheckPermission's rule: below API 23, and therefore off Android, the
            // permission prompt counts as already confirmed.
            if (GetSDKVersion() < 23)
            {
                return true;
            }

            if (Application.platform == RuntimePlatform.Android)
                return mPlugin.CallStatic<bool>("IsConfirmPermission");

            return true;
        }

        // SDCard 사용 허용 요청
        public void RequestPermissions(Action<bool> _onResult)
        {
            // On Android the callback waits in mPermissionsResult for onRequestPermissionsResult;
            // elsewhere it runs at once with true and nothing is stored.
            if (Application.platform == RuntimePlatform.Android)
            {
                mPermissionsResult = _onResult;
                mPlugin.CallStatic("RequestPermissions");
            }
            else
            {
                if (null != _onResult)
                    _onResult(true);
            }
        }

        public void onRequestPermissionsResult(string _result)
        {
            // Only the exact lowercase string "true" means granted; "True", an empty string or
            // anything else reports false. The stored callback is cleared either way, so a
            // repeated answer does nothing.
            if(_result == "true")
            {
                if (null != mPermissionsResult)
                    mPermissionsResult(true);
            }
            else
            {
                if (null != mPermissionsResult)
                    mPermissionsResult(false);
            }

            mPermissionsResult = null;
        }

        // SNS 공유
        public void ShareView(string _marketUrl)
        {
            // The app name is read before the platform check and becomes the share subject; the
            // body is the market URL wrapped as two newlines, the URL, then one newline.
            string appName = GetAppName();

            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent"))
                using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent"))
                {
                    intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
                    intentObject.Call<AndroidJavaObject>("setType", "text/plain");
                    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), appName);
                    intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "\n\n" + _marketUrl + "\n");

                    // Wraps the send intent in a chooser titled "Share via" and starts it from the
                    // cached activity, so the user picks the target app.
                    using (AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share via"))
                    {
                        mActivity.Call("startActivity", chooser);
                    }
                }
            }
        }
    }
}
