/*
 * Boots the game with its data under the player folder, then runs standard input's commands one
 * line at a time until the input ends or "quit" is read.
 */
using System;
using System.IO;
using UnityEngine;

// The start: boots the game as a phone would and takes typed commands, one a line.
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(Path.Combine(Host.PlayerFolder, "data"));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line == "quit")
            {
                break;
            }
            // An error prints with a leading "!" and the loop goes on.
            try
            {
                string output = Host.Command(line);
                if (!string.IsNullOrEmpty(output))
                {
                    Console.Write(output);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }
        StandIn.Quit();
    }
}
