using UnityEngine;

namespace TelsaFen.Trappist.Client.Util
{
    public static class RichUnity
    {
        /// <summary>
        /// True in the editor on any desktop OS, and false in built players.
        /// </summary>
        public static bool IsAnyEditor()
        {
            return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.LinuxEditor;
        }
        
        public static bool IsAndroid()
        {
            return Application.platform == RuntimePlatform.Android;
        }
        
        public static bool IsApple()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }

        /// <summary>
        /// The body is empty, so calls have no effect.
        /// </summary>
        public static void PrintCaller( string notice = null )
        {
        }
    }
}
