// Stand-in for Standard Assets' FirstPersonController: whether the view may be turned, a head bob
// of the camera while walking, footsteps at a stride that shortens with speed, and the player's
// drag (Look) that turns the view while looking is allowed.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
        public AudioClip footstepSound;
        public float stride = 3f;

        bool canLook = true;
        bool turned;
        Quaternion view;
        float bobTime;
        Vector3 cameraHome;
        bool homeKept;
        float nextStep;

        Transform View
        {
            get { return GetComponentsInChildren<Camera>()[0].transform; }
        }

        public void CanLook(bool state)
        {
            canLook = state;
            if (!state)
            {
                turned = false;
                View.localRotation = Quaternion.identity;
            }
            else if (homeKept)
                View.localPosition = cameraHome;
        }

        public void DoHeadBob()
        {
            if (!homeKept)
            {
                cameraHome = View.localPosition;
                homeKept = true;
            }
            bobTime += Time.deltaTime * 10f;
            View.localPosition = cameraHome + Vector3.up * (Mathf.Sin(bobTime) * 0.05f);
        }

        public void FootstepAudio(float speed)
        {
            if (Time.time < nextStep || speed <= 0f)
                return;
            GetComponent<AudioSource>().PlayOneShot(footstepSound);
            nextStep = Time.time + stride / speed;
        }

        // The player's drag: turns the view to the point, while looking is allowed.
        public bool Look(Vector3 point)
        {
            if (!canLook || !isActiveAndEnabled)
                return false;
            View.LookAt(point);
            view = View.rotation;
            turned = true;
            return true;
        }

        void Update()
        {
            if (canLook && turned)
                View.rotation = view;
        }
    }
}
