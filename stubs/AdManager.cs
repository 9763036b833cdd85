// Stand-in for the ad network: logs a full-screen ad instead of showing one; none once no-ad is set.
using UnityEngine;

public class AdManager
{
    private static AdManager instance;

    public static AdManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AdManager();
            }
            return instance;
        }
    }

    public void ShowFullAd()
    {
        if (GameManager.Instance && GameManager.Instance.NoAd)
        {
            return;
        }
        Debug.Log("Ad: full-screen ad shown");
    }
}
