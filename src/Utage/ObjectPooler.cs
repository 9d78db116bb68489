/*
 * A pool of inactive GameObjects looked up by tag. Start creates the configured number of each
 * prefab under its parent and deactivates them. GetPooledObject returns the first inactive object
 * with the tag, or creates one more when an entry for that tag allows growth. Objects are handed
 * out inactive; the caller activates them, and deactivating one returns it to the pool. Awake
 * publishes the most recently awakened instance as SharedInstance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utage {
    [System.Serializable]
    public class ObjectPoolItem {
        public GameObject objectToPool;
        public Transform parent;
        public int amountToPool;
        public bool shouldExpand;
    }

    public class ObjectPooler : MonoBehaviour {
        public static ObjectPooler SharedInstance;
        public List<ObjectPoolItem> itemsToPool;
        public List<GameObject> pooledObjects;

        void Awake() {
            SharedInstance = this;
        }

        // Start is called before the first frame update
        void Start() {
            pooledObjects = new List<GameObject>();
            foreach (ObjectPoolItem item in itemsToPool) {
                for (int i = 0; i < item.amountToPool; i++) {
                    GameObject obj = Instantiate(item.objectToPool, item.parent);
                    obj.SetActive(false);
                    pooledObjects.Add(obj);
                }
            }
        }

        /// <summary>
        /// The search follows pool order. Growth uses the first matching entry that allows it, and
        /// null means no object is free and none may be added.
        /// </summary>
        public GameObject GetPooledObject(string tag) {
            for (int i = 0; i < pooledObjects.Count; i++) {
                if (!pooledObjects[i].activeInHierarchy
                    && pooledObjects[i].CompareTag(tag)) {
                    return pooledObjects[i];
                }
            }

            foreach (ObjectPoolItem item in itemsToPool) {
                if (item.objectToPool.CompareTag(tag) && item.shouldExpand) {
                    GameObject obj = Instantiate(item.objectToPool, item.parent);
                    obj.SetActive(false);
                    pooledObjects.Add(obj);
                    return obj;
                }
            }

            return null;
        }
    }
}
