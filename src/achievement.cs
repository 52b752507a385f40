using UnityEngine;

namespace achievement_system
{
    /// <summary>
    /// A scoring goal of the level, the parking spot: accomplished while the Player-tagged car is
    /// inside its trigger. weight is its points, set per scene.
    /// </summary>
    public class achievement : MonoBehaviour
    {
        public int weight = 1000;

        private bool _isAccomplished = false;

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.tag == "Player")
                isAccomplished = true;
        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (other.gameObject.tag == "Player")
                isAccomplished = false;
        }

        public bool isAccomplished
        {
            get { return _isAccomplished; }
            set { _isAccomplished = value; }
        }
    }
}
