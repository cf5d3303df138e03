namespace Dou_Shou_Qi
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Dispose of the game after Run returns so its graphics resources are released.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
