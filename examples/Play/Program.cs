/*
 * Reads commands from standard input and plays each one into a single Scene. Space is one frame
 * with the key pressed, right and left hold a key, and body reports tracked hand heights. A
 * recognized command is echoed and followed by what the scene shows; any other line prints the
 * help and leaves the scene untouched.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Dalvanix.Play
{
    public static class Program
    {
        private const string Help = "commands: space | right | left | body R L (hand heights; above 0.125 raised, below -0.125 lowered)";

        public static void Main()
        {
            Scene scene = new Scene();
            Console.WriteLine(Help);
            Console.Write(scene.Show());

            string line;
            // The loop ends when ReadLine returns null at the end of input.
            while ((line = Console.ReadLine()) != null)
            {
                // Dropping empty entries keeps doubled or leading spaces from changing the word
                // counts that the branches below test.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 1 && words[0] == "space")
                {
                    scene.Frame(down: KeyCode.Space);
                }
                else if (words.Length == 1 && words[0] == "right")
                {
                    scene.Hold(KeyCode.RightArrow);
                }
                else if (words.Length == 1 && words[0] == "left")
                {
                    scene.Hold(KeyCode.LeftArrow);
                }
                else if (words.Length == 3 && words[0] == "body"
                    && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float right)
                    && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float left))
                {
                    // Both heights parse with the invariant culture, so a decimal point works in
                    // any locale; a failed parse falls through to the help.
                    scene.Body(right, left);
                }
                else
                {
                    Console.WriteLine(Help);
                    continue;
                }
                Console.WriteLine("> " + line);
                Console.Write(scene.Show());
            }
        }
    }
}
