/*
 * The start: does the engine's part (loads Scene_Title) and lets a player drive the game by typed commands
 * from standard input until the input ends or the game quits.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            Engine.Reset();
            Scenes.Register();
            SceneManager.LoadScene("Scene_Title");
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Commands.Execute(line, Console.Out);
            }
        }
    }
}
