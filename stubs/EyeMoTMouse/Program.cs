// Stands in for EyeMoTMouse.exe, the eye-mouse helper program that ExeAwake starts (the real one moves
// the mouse by gaze; this machine lacks it). It prints "StartUp", then appends each line it reads on
// standard input (mouse_on, mouse_off, exit) to EyeMoTMouse.log beside its own assembly, and ends on
// "exit" or at the end of its input.
using System;
using System.IO;

string log = Path.Combine(AppContext.BaseDirectory, "EyeMoTMouse.log");
Console.Out.WriteLine("StartUp");
Console.Out.Flush();
string line;
while ((line = Console.In.ReadLine()) != null)
{
    line = line.Trim();
    File.AppendAllText(log, line + Environment.NewLine);
    if (line == "exit") break;
}
