using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

namespace Tutorials
{
    /// <summary>
    /// One tutorial: a header and pages of a clip plus text. tutorialClips and contentText are
    /// indexed by the same page number, so they need the same length.
    /// </summary>
    [CreateAssetMenu(fileName = "Tutorial", menuName = "ScriptableObjects/Tutorial")]
    public class TutorialScriptableObject : ScriptableObject
    {
        [TextArea(3, 10)]
        public string headerText;

        public List<VideoClip> tutorialClips;

        [TextArea(5, 15)]
        public List<string> contentText;
    }
}
