namespace DalteFen
{
    /// <summary>
    /// Main menu button ids. Each id is its button's index in GuiMainMenu's button list.
    /// </summary>
    public enum ButtonID
    {
        LEVELS = 0,
        CREDITS = 1,
        CONTROLS = 2,
        QUIT = 3,
        TIME = 4
    }
}
