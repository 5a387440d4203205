namespace DalteFen
{
    /// <summary>
    /// Program entry point: builds the game and runs it until exit.
    /// </summary>
    class GameStarter
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        public static void Main(string[] args)
        {
            try
            {
                Game game = new Game();
                game.Run();
            }
            catch (System.Exception exception)
            {
                new CrashDebugGame(exception).Run();
            }
        }


    }
}
