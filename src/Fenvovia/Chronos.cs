/*
 * Wraps Unity's time values so that code run outside play mode gets 1.0 instead. It also records
 * the time scale in effect before the most recent change and derives a fixed step from the target
 * frame rate.
 */
using UnityEngine;

namespace Fenvovia
{
    public class Chronos
    {
        public static float deltaTime
        {
            get
            {
                return Application.isPlaying ? Time.deltaTime : 1.0f;
            }
        }

        public static float smoothDeltaTime
        {
            get
            {
                return Application.isPlaying ? Time.smoothDeltaTime : 1.0f;
            }
        }

        public static float timeScale
        {
            get 
            {
                return Application.isPlaying ? Time.timeScale : 1.0f;
            }
            set
            {
                // Only a real change is recorded, so setting the same scale twice keeps the older
                // previousTimeScale.
                if (Time.timeScale != value)
                {
                    _previous_time_scale = Time.timeScale;
                    Time.timeScale = value;
                }
            }
        }

        public static float previousTimeScale
        {
            get { return _previous_time_scale; }
        }

        public static int targetFps
        {
            get
            {
                // Any target of zero or below falls back to 60.
                return Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            }
        }

        public static float fixedDeltaTime
        {
            get 
            {
                // Derived from the target rate, not from Time.fixedDeltaTime: 60 fps gives about
                // 0.0167 s.
                return 1.0f / targetFps; 
            }
        }

        private static float _previous_time_scale;
    }
}
