using UnityEngine;

namespace game_core
{
    /// <summary>
    /// The player's progress, kept in PlayerPrefs: the highest unlocked level (0 on a first run),
    /// coins and score.
    /// </summary>
    public static class StatsController
    {
        public static int level
        {
            get { return PlayerPrefs.GetInt("level"); }
            set { PlayerPrefs.SetInt("level", value); }
        }

        public static int coins
        {
            get { return PlayerPrefs.GetInt("coins"); }
            set { PlayerPrefs.SetInt("coins", value); }
        }

        public static int score
        {
            get { return PlayerPrefs.GetInt("score"); }
            set { PlayerPrefs.SetInt("score", value); }
        }
    }
}
