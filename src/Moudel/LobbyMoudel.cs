namespace Assets.Game.Scripts.Moudel
{
    /// <summary>
    /// What the lobby scene does when it starts; set by the start menu before it loads the lobby.
    /// </summary>
    public static class LobbyMoudel
    {
        public static bool IsNeedLoadingPlayExit;
        public static bool IsNeedRunUILogic;
    }
}
