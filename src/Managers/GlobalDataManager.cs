/*
 * Stores persistent game-wide progress flags. `GlobalData` is a static front over one SaveData
 * object, which is read from a JSON file in persistentDataPath on first use. Assigning either
 * property changes the object and rewrites the whole file at once.
 */
using System;
using System.IO;
using UnityEngine;

namespace Managers
{
    // Your save structure
    [Serializable]
    public class SaveData
    {
        public bool doorIntroAlreadyPlayed = false;
        public int lastCompletedLevel = 0;
    }

    // Static global interface with automatic saving
    public static class GlobalData
    {
        /// <summary>
        /// Defaults are used until LoadData succeeds. If no file exists, LoadData puts the
        /// defaults back.
        /// </summary>
        private static SaveData _data = new SaveData();

        /// <summary>
        /// The static constructor runs on the first access to any member, so values are loaded
        /// before they are read.
        /// </summary>
        static GlobalData() => LoadData();

        private static string SavePath =>
            Path.Combine(Application.persistentDataPath, "globaldata.json");

        public static bool doorIntroAlreadyPlayed
        {
            get => _data.doorIntroAlreadyPlayed;
            set
            {
                _data.doorIntroAlreadyPlayed = value;
                // Every assignment writes to disk, even when the value is unchanged.
                SaveData();
            }
        }

        public static int lastCompletedLevel
        {
            get => _data.lastCompletedLevel;
            set
            {
                _data.lastCompletedLevel = value;
                SaveData();
            }
        }

        public static void SaveData()
        {
            string json = JsonUtility.ToJson(_data, true);
            // The file is overwritten completely with indented JSON of all fields.
            File.WriteAllText(SavePath, json);
        }

        public static void LoadData()
        {
            if (File.Exists(SavePath))
            {
                string json = File.ReadAllText(SavePath);
                // The loaded object fully replaces the current one, so unsaved in-memory changes
                // are lost.
                _data = JsonUtility.FromJson<SaveData>(json);
            }
            else
                _data = new SaveData();
        }
    }
}
