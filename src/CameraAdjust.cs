using UnityEngine;

public class CameraAdjust : MonoBehaviour
{
    private const float designWidth = 1080f;
    private const float designHeight = 1920f;

    /// <summary>
    /// Widens a vertical field of view so that a screen narrower than the design shows the same width.
    /// </summary>
    public static float GetFieldScale(float fov)
    {
        float designAspect = designWidth / designHeight;
        float aspect = (float)Screen.width / Screen.height;
        if (aspect >= designAspect)
        {
            return fov;
        }
        float halfWidth = Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad) * designAspect;
        return 2f * Mathf.Atan(halfWidth / aspect) * Mathf.Rad2Deg;
    }
}
