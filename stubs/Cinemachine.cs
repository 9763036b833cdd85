// Stand-in for Cinemachine (Cinemachine): a virtual camera that only keeps its lens settings.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;

        public override string ToString() => "FieldOfView=" + FieldOfView.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 60f };
    }
}
