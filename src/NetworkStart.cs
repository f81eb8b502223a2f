using System.Collections.Generic;
using Mirror;

public class NetworkStart : NetworkManager
{
    //netIds (as text) of the players the server has added
    public List<string> playerList = new List<string>();

    public override void OnServerAddPlayer(NetworkConnection conn)
    {
        base.OnServerAddPlayer(conn);
        playerList.Add(conn.identity.netId.ToString());
    }
}
