using UnityEngine;

public class SetUI : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Find only returns active objects, so AssetCanvas must be active at start, or this throws
        // NullReferenceException.
        GameObject.Find("AssetCanvas").SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
