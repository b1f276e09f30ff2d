/*
 * Wipes saved progress. It deletes both save files, reloads GlobalData so its cached values fall
 * back to defaults, then asks the scene's archive to reset itself.
 */
using UnityEngine;
using System.IO;
using DialogueSystem;

namespace Managers {
    public class ResetGameSafe : MonoBehaviour {
        public void ResetGameSafeData() {
            string dataPath = Application.persistentDataPath;

            string archivePath = Path.Combine(dataPath, "archive.json");
            string globalDataPath = Path.Combine(dataPath, "globaldata.json");

            if (File.Exists(archivePath)) {
                File.Delete(archivePath);
            }

            if (File.Exists(globalDataPath)) {
                File.Delete(globalDataPath);
            }
            // Without this reload, the next GlobalData setter would write the old cached values
            // straight back to disk.
            GlobalData.LoadData();
            // The scene must contain an archive component, or the reset call fails.
            GenericScriptableObjectArchive archive = FindFirstObjectByType<GenericScriptableObjectArchive>();
            archive.SetReset();
        }
    }
}
