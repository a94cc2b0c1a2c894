/*
 * Takes a Unity Android app out of full-screen mode and colours its status bar and task-switcher
 * entry. The coroutine first turns full screen on, waits for the end of the frame, then applies a
 * black theme. The static theme setup turns full screen off in Unity, then posts the window
 * changes to the Android UI thread. From API 21 on, it sets the status bar to the dark colour and
 * builds a task description from the label, the app icon and the primary colour.
 */
using System.Collections;
using UnityEngine;

public class FullScreenTest : MonoBehaviour
{
    private void Start ()
    {
    }

    private IEnumerator MakeFullScreen ()
    {
        Screen.fullScreen = true;
        yield return new WaitForEndOfFrame ();
        SetupAndroidTheme (ToARGB (Color.black), ToARGB (Color.black));
    }

    public static void SetupAndroidTheme (int primaryARGB, int darkARGB, string label = null)
    {
        // A null label falls back to the product name, which becomes the task-switcher title.
        label = label ?? Application.productName;

        // important to exit FullScreen or else status bar will remain transparent
        Screen.fullScreen = false;

        var activity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")
            .GetStatic<AndroidJavaObject> ("currentActivity");

        // Window flags and the task description are changed on the Android UI thread, so this work
        // is posted as a runnable instead of running on Unity's thread.
        activity.Call ("runOnUiThread", new AndroidJavaRunnable (() => {
            var layoutParams = new AndroidJavaClass ("android.view.WindowManager$LayoutParams");

            var FLAG_FULLSCREEN = layoutParams.GetStatic<int> ("FLAG_FULLSCREEN");
            var FLAG_FORCE_NOT_FULLSCREEN = layoutParams.GetStatic<int> ("FLAG_FORCE_NOT_FULLSCREEN");
            var FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS = layoutParams.GetStatic<int> ("FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS");

            var window = activity.Call<AndroidJavaObject> ("getWindow");

            // Dropping the fullscreen flag and forcing non-fullscreen keeps the status bar shown,
            // and the system-bar-backgrounds flag lets setStatusBarColor take effect.
            window.Call ("clearFlags", FLAG_FULLSCREEN);
            window.Call ("addFlags", FLAG_FORCE_NOT_FULLSCREEN);
            window.Call ("addFlags", FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS);

            var buildVersion = new AndroidJavaClass ("android.os.Build$VERSION");
            var SDK_INT = buildVersion.GetStatic<int> ("SDK_INT");
            const int LOLLIPOP = 21;

            // API level 21 and later have the status bar colour and task description.
            if (SDK_INT >= LOLLIPOP) {
                // change statusbar color

                window.Call ("setStatusBarColor", darkARGB);


                // change task switcher color

                var packageName = activity.Call<string> ("getPackageName");
                var packageManager = activity.Call<AndroidJavaObject> ("getPackageManager");
                var icon = packageManager.Call<AndroidJavaObject> ("getApplicationIcon", packageName);
                // The icon may be any drawable (an adaptive icon from API 26 on), so it is drawn into
                // a bitmap of its own size.
                var config = new AndroidJavaClass ("android.graphics.Bitmap$Config").GetStatic<AndroidJavaObject> ("ARGB_8888");
                var bitmap = new AndroidJavaClass ("android.graphics.Bitmap").CallStatic<AndroidJavaObject> ("createBitmap",
                                                             icon.Call<int> ("getIntrinsicWidth"), icon.Call<int> ("getIntrinsicHeight"), config);
                var canvas = new AndroidJavaObject ("android.graphics.Canvas", bitmap);
                // Bounds equal the bitmap size, so the drawable fills the whole bitmap.
                icon.Call ("setBounds", 0, 0, canvas.Call<int> ("getWidth"), canvas.Call<int> ("getHeight"));
                icon.Call ("draw", canvas);

                var taskDescription = new AndroidJavaObject ("android.app.ActivityManager$TaskDescription",
                                                             label, bitmap,
                                                             primaryARGB);
                activity.Call ("setTaskDescription", taskDescription);
            }
        }));
    }

    public static int ToARGB (Color color)
    {
        Color32 color32 = color;
        // For black, the channels give bytes {0,0,0,255}, which a little-endian read turns into
        // 0xFF000000 (-16777216), the ARGB int Android expects.
        byte[] temp = new byte[] { color32.b, color32.g, color32.r, color32.a };
        return System.BitConverter.ToInt32 (temp, 0);
    }
}
