/*
 * Scene-wide access point that creates the spill prefab at a given position; each Awake overwrites
 * Instance.
 */
using UnityEngine;

public class PuddleSpawner : MonoBehaviour
{
    public static PuddleSpawner Instance;

    [SerializeField] GameObject waterSpillPrefab;

    private void Awake()
    {
        Instance = this;
    }

    public void Spawn(Vector3 pos)
    {
        Instantiate(waterSpillPrefab, pos, Quaternion.identity);
    }
}
