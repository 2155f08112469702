// Stand-in for Cinemachine's CinemachineVirtualCamera: the Follow and LookAt targets the project sets, as
// plain state.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }
    }
}
