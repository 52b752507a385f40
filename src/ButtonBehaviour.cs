using UnityEngine;

namespace game_core
{
    /// <summary>
    /// Base of the on-screen buttons: the Unity Button's OnClick runs action().
    /// </summary>
    public abstract class ButtonBehaviour : MonoBehaviour
    {
        public void OnClick()
        {
            action();
        }

        protected abstract void action();
    }
}
