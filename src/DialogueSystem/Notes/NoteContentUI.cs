using TMPro;
using UnityEngine;

namespace DialogueSystem.Notes
{
    /// <summary>
    /// Fills the note window with a note's header and text, in the layout of its note type.
    /// </summary>
    public class NoteContentUI : MonoBehaviour
    {
        public enum NoteType
        {
            Handwritten,
            Printed
        }

        public TextMeshProUGUI headerText;
        public TextMeshProUGUI contentText;

        [Header("Layouts")]
        [SerializeField] private GameObject handwrittenLayout;
        [SerializeField] private GameObject printedLayout;

        public void ShowNote(NoteScriptableObject note)
        {
            handwrittenLayout.SetActive(note.noteType == NoteType.Handwritten);
            printedLayout.SetActive(note.noteType == NoteType.Printed);

            headerText.text = note.header;
            contentText.text = note.contentText;
        }
    }
}
