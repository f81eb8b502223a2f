/*
 * Test player component: pressing Space asks the server to create a cube at the origin, spawn it
 * owned by the pressing client, and then assign that client authority over it.
 */
using UnityEngine;
using Mirror;

public class PlayerManager_Test : NetworkBehaviour
{
    public GameObject cubePrefab;
    public int clientNo;

    // Update is called once per frame
    public void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            CmdSpawnCube();
        }
    }

    [Command]
    public void CmdSpawnCube()
    {
        GameObject cubeObject = Instantiate(cubePrefab,
            Vector3.zero,
            Quaternion.identity);
        // Passing connectionToClient to Spawn makes the caller the owner of the new cube.
        NetworkServer.Spawn(cubeObject, connectionToClient);

        CmdClientAuthority(cubeObject.GetComponent<NetworkIdentity>());
    }

    [Command]
    public void CmdClientAuthority(NetworkIdentity moveable)
    {
        moveable.AssignClientAuthority(connectionToClient);
        
    }

    [ClientRpc]
    public void RpcSpawnCube()
    {
        NetworkServer.Spawn(Instantiate(cubePrefab,
            Vector3.zero,
            Quaternion.identity),connectionToClient);
    }


}
