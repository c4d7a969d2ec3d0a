/*
 * A ScriptableObject asset stores the final GameMetaData list. Instance loads it from Resources,
 * using the name held by ReadDataFromJSON, and caches it. SetMeta replaces the stored list.
 * CreateScriptableObject is a lazily created, shared holder for an asset reference and a fixed
 * path string.
 */
using UnityEngine;
using CsvFiles;
using System.Collections.Generic;

    [CreateAssetMenu(fileName = "MetaValues", menuName = "Meta/Create Meta", order = 1)]
    public class WritingScriptableObject : ScriptableObject
    {
        private WritingScriptableObject() { }

        static WritingScriptableObject instance;

        public List<GameMetaData> MetaData;

        public static WritingScriptableObject Instance
        {
            get
            {
                if (instance == null)
                {
                    // Yields null when no asset of that name sits in a Resources folder or when it
                    // is another type, and the load is then retried on the next access.
                    instance = Resources.Load(ReadDataFromJSON.Instance.DatabaseAssetName) as WritingScriptableObject; 
                }
                return instance;
            }
        }

		public void SetMeta(List<GameMetaData> givenMeta) {
            MetaData = null;
            // Copies the list itself, so later changes to givenMeta's membership do not reach the
            // asset, though the elements are shared.
            MetaData = new List<GameMetaData>(givenMeta);
		}
    }

    public class CreateScriptableObject
    {
        private CreateScriptableObject() { }

        static CreateScriptableObject instance;

        WritingScriptableObject asset;

        public static CreateScriptableObject Instance {
			get {
				if (instance == null) {
					instance = new CreateScriptableObject ();
				}
				return instance;
			}
        }

        string AssetFullPath = "ExternalAssets/GameMetaSystem/ResourcesGameMeta.asset";
    }
