// Stand-in for the video-share service: logs the share.
using UnityEngine;

public class TKShareManager
{
    public static void VideoShare()
    {
        Debug.Log("Share: video shared");
    }
}
