// Stand-in for Standard Assets' CameraMotionBlur image effect: nothing is drawn, so it is empty.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class CameraMotionBlur : MonoBehaviour
    {
    }
}
