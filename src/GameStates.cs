public enum GameStates
{
    MAINMENU,
    MENU,
    INGAME
}
