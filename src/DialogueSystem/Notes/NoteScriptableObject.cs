/*
 * Data asset created from the editor menu that holds a note's header, its body text and a
 * NoteContentUI.NoteType value.
 */
using UnityEngine;

namespace DialogueSystem.Notes
{
    [CreateAssetMenu(fileName = "Note", menuName = "ScriptableObjects/NoteScriptableObject")]
    public class NoteScriptableObject : ScriptableObject
    {
        [TextArea(3, 10)] 
        public string header;

        [TextArea(5, 15)] 
        public string contentText;

        
        public NoteContentUI.NoteType noteType;
        
    }
}
