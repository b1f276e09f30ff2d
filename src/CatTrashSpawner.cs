using System.Collections;
using UnityEngine;

/// <summary>
/// Scene singleton; a second instance destroys its whole GameObject.
/// </summary>
public class CatTrashSpawner : MonoBehaviour
{
    public static CatTrashSpawner Instance;

    [SerializeField] private GameObject trashPrefab;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
    }

    public void SpawnTrashBehind(Transform cat)
    {
        StartCoroutine(SpawnRoutine(cat));
    }

    /// <summary>
    /// After 5 s drops two trash items 3.5 s apart, each 0.6 units behind the cat's current right
    /// axis, so they follow where the cat moved.
    /// </summary>
    private IEnumerator SpawnRoutine(Transform cat)
    {
        yield return new WaitForSeconds(5f); // Wait for 5 seconds before spawning trash

        for (int i = 0; i < 2; i++) // Spawn a fixed number of trash items
        {
            Vector3 pos = cat.position - cat.right * 0.6f;
            Instantiate(trashPrefab, pos, Quaternion.identity);
            yield return new WaitForSeconds(3.5f); // Wait before spawning the next trash
        }
    }
}
