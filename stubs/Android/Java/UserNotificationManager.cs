// Stand-in for the Java class com.word.game.fun.puzzle.prison.escape.captain.notification.UserNotificationManager (local notifications).
using AndroidStandIn;

namespace com.word.game.fun.puzzle.prison.escape.captain.notification
{
    /// <summary>
    /// The notification switch (kept on the device, on by default), whether the app was opened from a
    /// word-page notification (GAME_LAUNCH_NOTIFY=word_page), and the player status the notifications
    /// are written from.
    /// </summary>
    public class UserNotificationManager
    {
        public static bool isNotificationOn()
        {
            return DeviceState.NotificationOn;
        }

        public static void setIsNotificationOn(int isOn)
        {
            DeviceState.NotificationOn = isOn != 0;
            Recorder.Record("notification", "setIsNotificationOn", isOn);
        }

        public static bool shouldOpenWordPage()
        {
            return Launch.IsFromNotify("word_page");
        }

        public static void recordFirstOperationFromNtf()
        {
            Recorder.Record("notification", "recordFirstOperationFromNtf");
        }

        public static void recordCurrentStatus(int wrong, int illegal, int hint, int balance, int level, string answer,
            string letters, int nextUnLockToolLevel, string nextUnLockToolName, int bombs)
        {
            Recorder.Record("notification", "recordCurrentStatus", wrong, illegal, hint, balance, level, answer,
                letters, nextUnLockToolLevel, nextUnLockToolName, bombs);
        }
    }
}
