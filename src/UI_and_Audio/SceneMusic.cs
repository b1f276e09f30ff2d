/*
 * Holds an AudioClip for this scene; it has no behaviour of its own.
 */
using UnityEngine;

namespace UI_and_Audio
{
    public class SceneMusic : MonoBehaviour
    {
        public AudioClip musicClip;
    }
}
