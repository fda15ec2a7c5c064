using System;

namespace Player
{
    /// <summary>The start: opens the menu, then reads one tap a line and prints what the game did and shows.</summary>
    public static class Program
    {
        public static void Main()
        {
            var session = new Session();
            Console.Write(session.Start());
            string line;
            while (!session.Ended && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Console.Write(session.Run(line));
            }
        }
    }
}
