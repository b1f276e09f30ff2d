/*
 * Clickable note in the scene. On Start it takes the note asset from allNotes at the index given
 * by the last completed level, and clicking opens that note through the DialogueManager. Hovering
 * swaps the static object for the animated one, and leaving swaps them back.
 */
using System.Collections.Generic;
using Managers;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.Serialization;

namespace DialogueSystem.Notes
{
    public class Note : MonoBehaviour
    {
        public NoteScriptableObject noteSO;
        public List<NoteScriptableObject> allNotes;
        
        public GameObject noteWithoutAnimation;
        public GameObject noteWithAnimation;



        private void Start()
        {
            var lastCompletedLevel = GlobalData.lastCompletedLevel;
            // The level number is used directly as a list index, so level 0 maps to the first
            // asset, and allNotes needs an entry for every level value that can arrive here.
            noteSO = allNotes[lastCompletedLevel];

            this.OnMouseDownAsObservable()
                .Subscribe(_ => OnNoteClicked())
                .AddTo(this);
            this.OnMouseEnterAsObservable()
                .Subscribe(_ => OnNoteEnter())
                .AddTo(this);
            this.OnMouseExitAsObservable()
                .Subscribe(_ => OnNoteExit())
                .AddTo(this);
        }

        private void OnNoteClicked()
        {
            Debug.Log("On Mouse Clicked");
            DialogueManager.Instance.OpenNoteWindow(noteSO);
        }

        private void OnNoteEnter()
        {
            noteWithoutAnimation.SetActive(false);
            noteWithAnimation.SetActive(true);

        }
        
        private void OnNoteExit()
        {
            noteWithoutAnimation.SetActive(true);
            noteWithAnimation.SetActive(false);

        }
    }
}
