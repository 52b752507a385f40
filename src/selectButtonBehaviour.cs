/*
 * Sets up one level-select button. Init shows either an open body with the saved stars and best
 * time, or a locked body. The overridden action loads the level scene only when the button is not
 * locked. Saved values come from PlayerPrefs keys of the form level_N_stars and level_N_time.
 */
using game_core;
using UnityEngine;
using UnityEngine.UI;

public class selectButtonBehaviour : ButtonBehaviour
{
    public int level = 0;
    public Sprite buttonBlocked;

    private string _sceneName;

    private Image _star0;
    private Image _star1;
    private Image _star2;
    private Image _star3;
    private Text _time;
    private Transform openLevelPart;
    private Transform closeLevelPart;

    private bool _blocked = false;


    public void Init(int _level)
    {
        level = _level;
        openLevelPart = transform.Find("bodyOpen");
        closeLevelPart = transform.Find("bodyLocked");

        _star1 = openLevelPart.Find("Star1").GetComponent<Image>();
        _star2 = openLevelPart.Find("Star2").GetComponent<Image>();
        _star3 = openLevelPart.Find("Star3").GetComponent<Image>();
        _time  = openLevelPart.Find("Time").GetComponent<Text>();

        // A fresh save with level 0 is raised to 1, so the first level is always open; levels up
        // to that number open, and later ones lock.
        if (StatsController.level == 0)
            StatsController.level = 1;

        _sceneName = "level_" + level;

        if (level <= StatsController.level)
        {
            openLevelPart.Find("NumberLevel").GetComponent<Text>().text = level.ToString();
            float time = PlayerPrefs.GetFloat("level_" + level + "_time");
            // A stored time of 0.01 or less, including the 0 saved for untimed levels, prints
            // --/--; 12.34 prints 12.3s.
            _time.text = time.ToString((time > 0.01f ? "0.0s" : "--/--"));
            int stars = PlayerPrefs.GetInt("level_" + level + "_stars");
            // Counts other than 1 to 3, including 0 and anything higher, show no stars.
            switch (stars)
            {
                case 1:
                {
                    SetStarVisible(_star1, true);
                    SetStarVisible(_star2, false);
                    SetStarVisible(_star3, false);
                    break;
                }
                case 2:
                {
                    SetStarVisible(_star1, true);
                    SetStarVisible(_star2, true);
                    SetStarVisible(_star3, false);
                    break;
                }
                case 3:
                {
                    SetStarVisible(_star1, true);
                    SetStarVisible(_star2, true);
                    SetStarVisible(_star3, true);
                    break;
                }
                default:
                {
                    SetStarVisible(_star1, false);
                    SetStarVisible(_star2, false);
                    SetStarVisible(_star3, false);
                    break;
                }
            }
            openLevelPart.gameObject.SetActive(true);
            closeLevelPart.gameObject.SetActive(false);
        }
        else
        {
            _blocked = true;
            closeLevelPart.Find("NumberLevel").GetComponent<Text>().text = level.ToString();
            openLevelPart.gameObject.SetActive(false);
            closeLevelPart.gameObject.SetActive(true);
        }
    }

    protected override void action()
    {
        if (_blocked == false)
            LevelManager.Load(_sceneName);
    }


    private void SetStarVisible(Image starImage, bool visible)
    {
        // Unearned stars stay visible but are greyed and half transparent.
        starImage.color = (visible == true ? Color.white : new Color(0.3764706f, 0.3764706f, 0.3764706f, 0.5882353f));
    }
}
