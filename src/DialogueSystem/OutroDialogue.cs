/*
 * Singleton that runs the outro Yarn dialogue and turns the player's final choice into a scene
 * load. Awake keeps only the first instance, stops the runner, hides the line presenter and
 * registers the choiceMade command. StartOutroDialogue then shows the presenter and starts the
 * Start node. A choice of let_her_go loads OutroPresentScene, keep_trying loads Level4, and any
 * other value is only logged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Yarn.Unity;

namespace DialogueSystem
{
    public class OutroDialogue : MonoBehaviour
    {
        public static OutroDialogue Instance;

        public DialogueRunner dialogueRunner;

        public GameObject linePresenter;

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            
            dialogueRunner.Stop();
            
            linePresenter.SetActive(false);
            
            // A Yarn script running the choiceMade command calls OnChoiceMade with the command's
            // argument as a string.
            dialogueRunner.AddCommandHandler<string>("choiceMade", OnChoiceMade);
            
        }

        private void OnChoiceMade(string choice)
        {
            Debug.Log("Player chose: " + choice);

            switch (choice)
            {
                case "let_her_go":
                    HandleLetHerGo();
                    break;
                case "keep_trying":
                    HandleKeepTrying();
                    break;
            }
        }

        private void HandleLetHerGo()
        {   
            Debug.Log("Handle: LetHerGo");
            SceneManager.LoadScene("OutroPresentScene");
        }

        private void HandleKeepTrying()
        {
            Debug.Log("Handle: Keep Trying");
            SceneManager.LoadScene("Level4");
        }
        
        public void StartOutroDialogue()
        {
            linePresenter.SetActive(true);
            dialogueRunner.StartDialogue("Start");
        }

        public void OnContinueButtonPressed()
        {
            dialogueRunner.RequestHurryUpLine();
        }
    }
}
