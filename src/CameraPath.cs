/*
 * Unity component holding a public array of Vector3 positions.
 */
using UnityEngine;

namespace GarvaNo
{
    public class CameraPath : MonoBehaviour
    {
        public Vector3[] Path;
    }
}
