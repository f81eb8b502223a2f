/*
 * Per-player networked helper that creates objects locally and then has the server spawn them,
 * parents spawned objects on clients, transfers client authority and switches scene lighting.
 * SpawnPrefab and newArea both store the new object in spawnObject before calling CmdSpawnPrefab.
 * That command takes no argument and spawns whatever the field holds on the instance running it,
 * with the caller's connection as owner, so the field must be set first. Prefabs are resolved by
 * name through the SpawnManager found in Awake.
 */
using UnityEngine;
using Mirror;

public class PlayerManager : NetworkBehaviour
{
    public SpawnManager spawnManager;
 
    GameObject newAreaPrefab;

    GameObject spawnObject;

    private void Awake() 
    {
        spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();
        newAreaPrefab = spawnManager.getPrefab("newArea");
    }

    
    public GameObject SpawnPrefab(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        
        // Only the passed object's prefabName is used; the instance actually created is the prefab
        // registered under that name.
        GameObject _prefab = spawnManager.getPrefab(prefab.GetComponent<ObjectPrefab>().prefabName);
        Debug.Log(_prefab.transform.position.y);
        spawnObject = Instantiate(_prefab, position, rotation);
        
        // Makes the new object the local player's current selection.
        buttonMapUI.GridSystem.GetComponent<objectSelection>().selection = spawnObject;

        CmdSpawnPrefab();

        return spawnObject;
       
    }

    public GameObject newArea(string name, float width, float length, Vector3 position)
    {
        GameObject newAreaObject = Instantiate(newAreaPrefab);
        newAreaObject.transform.position = position;
        // Width scales X and length scales Z with Y fixed at 1, so width 4 and length 6 give scale
        // (4,1,6).
        newAreaObject.transform.localScale = new Vector3(width, 1, length);

        spawnObject = newAreaObject;

        CmdSpawnPrefab();

        return spawnObject;
    
    }

    public void SetParent(GameObject parent, GameObject child)
    {
        child.transform.SetParent(parent.transform);
        // Clients receive net ids rather than objects, so parent and child both need a
        // NetworkIdentity and must already be spawned for the lookup in RpcSetParent to succeed.
        RpcSetParent(child.GetComponent<NetworkIdentity>().netId,parent.GetComponent<NetworkIdentity>().netId);
    }
    
    public void ClientAuthority(NetworkIdentity moveable, NetworkIdentity owner)
    {
        CmdClientAuthority(moveable, owner);

    }

    
    public void ChangeLighting(string mode)
    {
        RpcChangeLighting(mode);
    }

    [Command]
    public void CmdClientAuthority(NetworkIdentity moveable, NetworkIdentity owner)
    {
        //only the host hands pieces from one player to another
        if (connectionToClient != NetworkServer.localConnection)
        {
            return;
        }
        // Mirror refuses to assign authority to an object that already has an owner, so the
        // current owner is removed first.
        moveable.RemoveClientAuthority();
        moveable.AssignClientAuthority(owner.connectionToClient);
    }

    [ClientRpc]
    private void RpcSetParent(uint spawnNetID, uint parentNetID)
    {
        spawnObject = NetworkIdentity.spawned[spawnNetID].gameObject;
        GameObject parent = NetworkIdentity.spawned[parentNetID].gameObject;
        

        spawnObject.transform.SetParent(parent.transform);
        ChildManager childManager = parent.GetComponent<ChildManager>();
        // Records the child's netId in the parent's ChildManager on each client that runs the RPC.
        childManager.AddToList(spawnNetID);

    }

    [Command]
    public void CmdSpawnPrefab()
    {
        NetworkServer.Spawn(spawnObject, connectionToClient);
    }

    [ClientRpc]
    public void RpcChangeLighting(string mode)
    {
        GameObject lightSystem = GameObject.Find("Lighting");
        // Each known mode activates exactly one of the first four children of the object named
        // Lighting; any other string leaves lighting unchanged.
        switch(mode)
        {
            case "day":
                    lightSystem.transform.GetChild(0).gameObject.SetActive(true);
                    lightSystem.transform.GetChild(1).gameObject.SetActive(false);
                    lightSystem.transform.GetChild(2).gameObject.SetActive(false);
                    lightSystem.transform.GetChild(3).gameObject.SetActive(false);
                    break;

            case "night":
                    lightSystem.transform.GetChild(0).gameObject.SetActive(false);
                    lightSystem.transform.GetChild(1).gameObject.SetActive(true);
                    lightSystem.transform.GetChild(2).gameObject.SetActive(false);
                    lightSystem.transform.GetChild(3).gameObject.SetActive(false);
                    break;

            case "dawn/evening":
                    lightSystem.transform.GetChild(0).gameObject.SetActive(false);
                    lightSystem.transform.GetChild(1).gameObject.SetActive(false);
                    lightSystem.transform.GetChild(2).gameObject.SetActive(true);
                    lightSystem.transform.GetChild(3).gameObject.SetActive(false);
                    break;

            case "bloodmoon":
                    lightSystem.transform.GetChild(0).gameObject.SetActive(false);
                    lightSystem.transform.GetChild(1).gameObject.SetActive(false);
                    lightSystem.transform.GetChild(2).gameObject.SetActive(false);
                    lightSystem.transform.GetChild(3).gameObject.SetActive(true);
                    break;
        }
    }

}
