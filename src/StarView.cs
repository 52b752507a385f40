namespace game_core
{
    /// <summary>
    /// View of one star of the completion menu; activeStar shows or hides it.
    /// </summary>
    public class StarView : PanelView
    {
        public StarView(string name) : base(name)
        {
        }

        public bool activeStar
        {
            set { active = value; }
        }
    }
}
