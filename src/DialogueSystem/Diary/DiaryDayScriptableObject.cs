/*
 * A ScriptableObject asset holding one diary day: a header and an ordered list of page texts that
 * DiaryContentUI shows in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DialogueSystem.Diary
{
    [CreateAssetMenu(fileName = "DiaryPage", menuName = "ScriptableObjects/DiaryPage")]
    public class DiaryDayScriptableObject : ScriptableObject
    {
        [TextArea(3, 10)]
        [Tooltip("Enter the header Text here:")]
        public string headerText;
    
        [Tooltip("Enter the content of one diary page here. This will be displayed on the left and right side of the book.")]
        [TextArea(5,15)]   
        public List<string> contentTexts;
    }

}
