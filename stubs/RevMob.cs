// Stand-in for the RevMob ad service: a session whose fullscreen ad is one printed line.
using System;
using System.Collections.Generic;

public class RevMob
{
    public static RevMob Start(Dictionary<string, string> appIds, string mediation)
    {
        return new RevMob();
    }

    public void ShowFullscreen()
    {
        Console.WriteLine("ad: fullscreen");
    }
}
