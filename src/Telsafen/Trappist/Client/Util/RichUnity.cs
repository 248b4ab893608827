/*
 * Platform checks on Application.platform for any desktop editor and for Android and iPhone
 * players, plus a logger that names its caller.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace TelsaFen.Trappist.Client.Util
{
    public static class RichUnity
    {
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
        /// Logs the method that called this one, followed by the notice if there is one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PrintCaller( string notice = null )
        {
            // Frame 1 of a new stack trace is the direct caller. NoInlining keeps this method as
            // frame 0, so the index points to the right method.
            var caller = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod();
            Debug.Log(caller.DeclaringType.Name + "." + caller.Name + (notice == null ? "" : ": " + notice));
        }
    }
}
