// The start: reads one command a line from standard input, beginning in the MainMenu scene; end of input
// (or Application.Quit) ends the program. See README.md for the commands.
using System;
using Host;
using UnityEngine;

Commands.Start();
string line;
while (!Simulation.QuitRequested && (line = Console.ReadLine()) != null)
{
    Commands.Execute(line);
}
