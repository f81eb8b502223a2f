/*
 * On the server only, addKnight finds the PlayerManager of the local client's player and spawns
 * the prefab registered as "knight" at the origin through SpawnPrefab.
 */
using UnityEngine;
using Mirror;

public class knightButton : NetworkBehaviour
{
    public GameObject arthur_01;
    public NetworkManager networkManager;
    public PlayerManager player;
    static System.Guid KniAssetID;
    public GameObject dummy;

    public void addKnight()
    {
        if (isServer)
        {
            player = NetworkClient.connection.identity.GetComponent<PlayerManager>();
            player.SpawnPrefab(player.spawnManager.getPrefab("knight"),Vector3.zero, Quaternion.identity);
        }
    }
    
}
