namespace AppConfig
{
    public static class ServerConfig
    {
        /// <summary>
        /// Address of the game server; it points at this machine.
        /// </summary>
        public static string GAMESERVER_HOST = "localhost:5055";
        public static string APPLICATION_NAME = "GameServer";
    }
}
