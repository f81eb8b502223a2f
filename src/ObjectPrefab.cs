using UnityEngine;

public class ObjectPrefab : MonoBehaviour
{
    //Key that SpawnManager registers this piece's prefab under
    public string prefabName;
    //netId of the player that owns this piece
    public uint PlayerAuthority;
}
