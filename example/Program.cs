// The start: does Unity's part. Loads the placeholder scenes, opens the title, then reads typed
// lines until the input ends:
//   <object> <method> [arg]   a tap: the named object's method is called, then one second runs
//   wait <seconds>            runs that many seconds of frames
using System;

public static class Program
{
    public static void Main()
    {
        Scenes.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Commands.Run(line);
            }
            catch (Exception e)
            {
                UnityEngine.Loop.Print("error: " + e.GetBaseException().Message);
            }
        }
    }
}
