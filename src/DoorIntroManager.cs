/*
 * Marks the door intro as played in global data on Awake.
 */
using UnityEngine;

public class DoorIntroManager : MonoBehaviour
{
    void Awake(){
        Managers.GlobalData.doorIntroAlreadyPlayed = true;
    }

   
}
