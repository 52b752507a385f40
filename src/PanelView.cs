using UnityEngine;

namespace game_core
{
    /// <summary>
    /// View of a scene object found by name while it is still active; active shows or hides it,
    /// and does nothing when the scene has no such object.
    /// </summary>
    public class PanelView
    {
        protected GameObject _gameObject;

        public PanelView(string name)
        {
            _gameObject = GameObject.Find(name);
        }

        public bool active
        {
            set
            {
                if (_gameObject != null)
                    _gameObject.SetActive(value);
            }
        }
    }
}
