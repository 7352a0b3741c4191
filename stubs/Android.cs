// Stand-in for Unity's Android bridge (AndroidJavaObject/Class) and the Java classes the game calls: activity, ads plug-in, Toast.
namespace UnityEngine {
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject {
        private const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        private const string AdsController = "com.example.trand.myapplication.MyAdsController";
        private const string Toast = "android.widget.Toast";
        private const string JavaString = "java.lang.String";
        private const string Activity = "android.app.Activity";
        private const string Context = "android.content.Context";

        private readonly string className;
        private readonly string text;

        public AndroidJavaObject(string className, params object[] args) {
            this.className = className;
            if ((className == JavaString || className == Toast) && args != null && args.Length > 0) {
                text = TextOf(args[0]);
            }
        }

        public void Call(string method, params object[] args) {
            // runOnUiThread runs the delegate at once on the calling thread, whereas Android runs
            // it at once only when already on the UI thread and otherwise posts it to that
            // thread's queue.
            if (className == Activity && method == "runOnUiThread") {
                AndroidJavaRunnable runnable = args[0] as AndroidJavaRunnable;
                if (runnable != null) {
                    runnable();
                }
            } else if (className == AdsController) {
                switch (method) {
                    case "initVideoReward":
                        SendToGame("OnVideoLoaded");
                        break;
                    case "initAds":
                        SendToGame("HandleInterstitialLoaded");
                        break;
                    case "showVideoReward":
                        SendToGame("OnVideoRewarded");
                        SendToGame("OnVideoClosed");
                        break;
                    case "showInterstitial":
                        Debug.Log("Interstitial ad shows");
                        SendToGame("HandleIntersClosed");
                        break;
                }
            } else if (className == Toast && method == "show") {
                Debug.Log("Toast: " + text);
            }
        }

        public T Call<T>(string method, params object[] args) {
            if (className == Activity && method == "getApplicationContext") {
                return As<T>(new AndroidJavaObject(Context));
            }
            // Any method not matched above gives default(T) without reaching Java, whereas Unity's
            // bridge calls the Java method through JNI and throws when it does not exist.
            return default(T);
        }

        public T GetStatic<T>(string field) {
            if (className == UnityPlayer && field == "currentActivity") {
                return As<T>(new AndroidJavaObject(Activity));
            }
            if (className == Toast && field == "LENGTH_SHORT") {
                return As<T>(0);
            }
            return default(T);
        }

        // makeText(context, text, duration) gives a toast holding the text.
        public T CallStatic<T>(string method, params object[] args) {
            if (className == Toast && method == "makeText") {
                return As<T>(new AndroidJavaObject(Toast, args[1]));
            }
            return default(T);
        }

        private static T As<T>(object value) {
            return value is T ? (T)value : default(T);
        }

        private static string TextOf(object value) {
            AndroidJavaObject javaObject = value as AndroidJavaObject;
            if (javaObject != null) {
                return javaObject.text;
            }
            return value == null ? null : value.ToString();
        }

        // The plug-in answers the game as UnitySendMessage does, to the "Singletons" object.
        private static void SendToGame(string method) {
            GameObject singletons = GameObject.Find("Singletons");
            if (singletons != null) {
                singletons.SendMessage(method);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
