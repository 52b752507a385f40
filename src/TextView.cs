using UnityEngine.UI;

namespace game_core
{
    /// <summary>
    /// View of a scene object with a Text; text sets what it shows.
    /// </summary>
    public class TextView : PanelView
    {
        public TextView(string name) : base(name)
        {
        }

        public string text
        {
            set { _gameObject.GetComponent<Text>().text = value; }
        }
    }
}
