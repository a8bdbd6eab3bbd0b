// Starts the game here, where Unity can't run: reads commands from standard input, one a line, and
// prints a status line after each, until the input ends or the game quits.
using System;
using UnityEngine;

Scene scene = new Scene();
string line;
while (!Application.Quitted && (line = Console.ReadLine()) != null)
	Console.WriteLine(scene.Do(line));
