using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    public static Hashtable prefabTable = new Hashtable();
    public List<GameObject> prefabs;
    private void Awake()
    {
        foreach (GameObject k in prefabs)
        {
            string tag = k.GetComponent<ObjectPrefab>().prefabName;
            if(!prefabTable.Contains(tag))
            {
                prefabTable.Add(tag,k);
                
            }
        }
    }
   public GameObject getPrefab(string name)
    {
        return (GameObject) prefabTable[name];
    }


    
}
