using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DialogueSystem
{
    /// <summary>
    /// Remembers by name which scriptable objects the player has seen, grouped by category, in
    /// archive.json in Application.persistentDataPath. The file is read once, on first use.
    /// </summary>
    public class GenericScriptableObjectArchive : MonoBehaviour
    {
        private static ArchiveData archive;

        private static string ArchivePath =>
            Path.Combine(Application.persistentDataPath, "archive.json");

        private static ArchiveData Archive
        {
            get
            {
                if (archive == null)
                {
                    archive = LoadArchive();
                }
                return archive;
            }
        }

        /// <summary>
        /// Loads every archived item of the category from Resources/folder, in archiving order.
        /// Names with no matching resource are skipped.
        /// </summary>
        public static List<T> GetArchivedItems<T>(string category, string folder) where T : ScriptableObject
        {
            List<T> items = new List<T>();
            ArchiveEntry entry = FindEntry(category);
            if (entry == null)
            {
                return items;
            }

            foreach (string itemName in entry.names)
            {
                T item = Resources.Load<T>(folder + "/" + itemName);
                if (item != null)
                {
                    items.Add(item);
                }
                else
                {
                    Debug.LogWarning($"Archived item {itemName} not found in Resources/{folder}/");
                }
            }
            return items;
        }

        /// <summary>
        /// Records the item's name once under its category and writes the file at once.
        /// </summary>
        public static void ArchiveItem(string category, ScriptableObject item)
        {
            ArchiveEntry entry = FindEntry(category);
            if (entry == null)
            {
                entry = new ArchiveEntry { category = category };
                Archive.entries.Add(entry);
            }

            if (entry.names.Contains(item.name))
            {
                return;
            }

            entry.names.Add(item.name);
            File.WriteAllText(ArchivePath, JsonUtility.ToJson(Archive, true));
            Debug.Log($"Archived {item.name} under {category}");
        }

        /// <summary>
        /// Replaces the archive in memory with an empty one, so items of a deleted archive file are
        /// not written back by the next ArchiveItem.
        /// </summary>
        public void SetReset()
        {
            archive = new ArchiveData();
            Debug.Log("Archive reset");
        }

        private static ArchiveEntry FindEntry(string category)
        {
            return Archive.entries.Find(e => e.category == category);
        }

        private static ArchiveData LoadArchive()
        {
            if (!File.Exists(ArchivePath))
            {
                return new ArchiveData();
            }

            ArchiveData loaded = JsonUtility.FromJson<ArchiveData>(File.ReadAllText(ArchivePath));
            return loaded ?? new ArchiveData();
        }

        [Serializable]
        private class ArchiveData
        {
            public List<ArchiveEntry> entries = new List<ArchiveEntry>();
        }

        [Serializable]
        private class ArchiveEntry
        {
            public string category;
            public List<string> names = new List<string>();
        }
    }
}
