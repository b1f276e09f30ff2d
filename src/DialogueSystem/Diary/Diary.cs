/*
 * Makes a scene object pulse in scale forever and, when it is clicked, opens the diary window
 * through the DialogueManager singleton. Hover enter and exit are subscribed but their handlers do
 * nothing.
 */
using System;
using UniRx;
using UniRx.Triggers;

using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DialogueSystem.Diary
{
    public class Diary : MonoBehaviour
    {
        private void Awake()
        {
            // SetUpdate(true) runs the endless yoyo on unscaled time, so the pulse keeps going
            // while Time.timeScale is zero.
            transform.DOScale(4.2f, 2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetUpdate(true);
        }

        private void Start()
        {
            this.OnMouseDownAsObservable()
                .Subscribe(_ => OnDiaryClicked())
                .AddTo(this);
            this.OnMouseEnterAsObservable()
                .Subscribe(_ => OnDiaryEnter())
                .AddTo(this);
            this.OnMouseExitAsObservable()
                .Subscribe(_ => OnDiaryExit())
                .AddTo(this);
        }

        private void OnDiaryClicked()
        {
            DialogueManager.Instance.OpenDiaryWindow();
        }
        
        private void OnDiaryEnter()
        {
        }

        private void OnDiaryExit()
        {
        }
        
    }
}
