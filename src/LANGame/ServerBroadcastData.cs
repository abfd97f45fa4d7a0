namespace Assets.Game.Scripts.LANGame
{
    /// <summary>
    /// One game heard on the LAN: who offers it, what it broadcast, and until when it stays listed.
    /// </summary>
    public class ServerBroadcastData
    {
        public string address;
        public string data;
        public float expirationTime;
    }
}
