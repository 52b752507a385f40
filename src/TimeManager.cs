using UnityEngine;

namespace game_core
{
    /// <summary>
    /// Game clock shared by the states: time is the phase timer that each state resets, the rest
    /// wraps Unity's Time. The host's pause button sets isPaused.
    /// </summary>
    public static class TimeManager
    {
        public static float time = 0f;
        public static float previousTimeScale = 1f;
        public static bool isPaused = false;

        public static float deltaTime
        {
            get { return Time.deltaTime; }
        }

        public static float timeScale
        {
            get { return Time.timeScale; }
            set { Time.timeScale = value; }
        }
    }
}
