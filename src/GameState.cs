namespace AroundTheWorld
{
    /// <summary>
    /// Top-level game state; RoundManager counts time only in InGame and shows round results
    /// through InGameMenu.
    /// </summary>
    public enum GameState
    {
        Setup,
        Loading,
        MainMenu,
        InGame,
        InGamePaused,
        InGameMenu,
        OptionMenu,
        ScreenSaver,
        Credits,
        Tutorial,
        Exiting,
    }

    /// <summary>
    /// Different panels for the Ingame Menu
    /// </summary>
    public enum IngameMenuType
    {
        Paused,     //if the game is paused
        RoundEnd,   //if a mid-game round has ended
        OutOfTime,  //if the player ran out of time
        GameOver,   //the game is over
        TrialOver,  //if trial is over.
    }
}
