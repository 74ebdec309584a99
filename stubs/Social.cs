/* Stand-in for the social (achievements/leaderboards sign-in) service: no one is signed in, so each report
   is printed and answered false. */
using System;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Always the GameCenter class here, even when Application.platform says Android, whereas
        /// Unity chooses the active platform by device.
        /// </summary>
        public static SocialPlatforms.ISocialPlatform Active { get; } = new SocialPlatforms.GameCenter.GameCenterPlatform();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform : ISocialPlatform
    {
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social: progress " + achievementID + " " + progress + " (not signed in)");
            callback?.Invoke(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social: score " + score + " on " + board + " (not signed in)");
            callback?.Invoke(false);
        }
    }
}
