using UnityEngine;

public class SetUI : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GameObject tempCanvas = GameObject.Find("AssetCanvas");
        tempCanvas.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
