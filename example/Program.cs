// Starts the game: the host's part, as the engine's player would, from the start-up scene.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Scenes.Register ();
SceneManager.LoadScene (0);
Player.Frame ();
Player.Run (Console.In);
