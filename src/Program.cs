namespace AroundTheWorld
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game on exit releases its graphics and audio resources.
            using (ATWGame game = new ATWGame())
            {
                game.Run();
            }
        }
    }
}
