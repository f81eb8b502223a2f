/*
 * Keeps a static name-to-prefab table, filled in Awake from the prefabs list by each
 * ObjectPrefab.prefabName; the first prefab under a name wins and getPrefab reads it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    public static Hashtable prefabTable = new Hashtable();
    public List<GameObject> prefabs;
    private void Awake()
    {
        foreach (GameObject prefab in prefabs)
        {
            string prefabName = prefab.GetComponent<ObjectPrefab>().prefabName;
            if(!prefabTable.Contains(prefabName))
            {
                prefabTable.Add(prefabName,prefab);
                
            }
        }
    }
   public GameObject getPrefab(string name)
    {
        // An unknown name yields null, as Hashtable does for missing keys.
        return (GameObject) prefabTable[name];
    }


    
}
