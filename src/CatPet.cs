/*
 * Forwards a mouse click on the cat to CatAI.RegisterPet, which ignores it outside the petting
 * window.
 */
using UnityEngine;

public class CatPet : MonoBehaviour
{
    private CatAI catAI;

    private void Awake()
    {
        catAI = GetComponent<CatAI>();
    }

    private void OnMouseDown()
    {
        if (catAI == null) return;
            Debug.Log("Cat pet registered.");

        catAI.RegisterPet();
    }
}
