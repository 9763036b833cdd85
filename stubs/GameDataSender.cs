// Stand-in for the analytics service: logs each event.
using UnityEngine;

public class GameDataSender
{
    public static void SendEventMsg(string msg)
    {
        Debug.Log("Event: " + msg);
    }
}
