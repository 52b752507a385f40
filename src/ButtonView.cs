namespace game_core
{
    /// <summary>
    /// View of an on-screen button, shown only while the car can be driven.
    /// </summary>
    public class ButtonView : PanelView
    {
        public ButtonView(string name) : base(name)
        {
        }
    }
}
