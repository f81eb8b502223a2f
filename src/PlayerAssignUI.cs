/*
 * Shows a player dropdown beside the selected token on the server and uses it to hand that token's
 * client authority to another player. Update caches the local player's objectSelection once that
 * player exists, and rebuilds the dropdown whenever the network manager's playerList differs from
 * the local copy. Then, only on the server, it places, shows or hides the menu from the current
 * selection. The token the menu opened for is kept in saveSelection, so selecting another token
 * while the menu is open does not retarget it. Picking an entry parses its text as a netId and
 * routes the transfer through the local PlayerManager command.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class PlayerAssignUI : NetworkBehaviour
{
    [SerializeField] GameObject menu;
    GameObject player;
    objectSelection playerOS;
    RectTransform rectTransform;
    /// <summary>
    /// Token the menu was opened for; MoveMenu follows it each frame and MenuValueChange transfers
    /// authority over it.
    /// </summary>
    GameObject saveSelection;
    public float Xbuffer, Ybuffer;
    public NetworkStart netManager;
    List<string> localPlayerList;

    public Dropdown menuDropdown;

    private void Awake() 
    {
        rectTransform = menu.GetComponent<RectTransform>();
        netManager = GameObject.Find("NetworkManager").GetComponent<NetworkStart>();
    }
    
    private void Start()
    {
        menuDropdown = menu.GetComponent<Dropdown>();
        menu.SetActive(false);
        
        //Make a local copy of the player list at the start just for checking against in the update event below
        //This is so we don't have to keep destroying and rebuilding the dropdown
        localPlayerList = new List<string>(netManager.playerList);

        menuDropdown.ClearOptions();
        menuDropdown.AddOptions(netManager.playerList);
        menuDropdown.onValueChanged.AddListener(delegate { MenuValueChange(menuDropdown); });
    }
    
    private void Update()
    {
        // The local player object appears some frames after start, so the lookup repeats each
        // frame until it is found and then stops.
        if(NetworkClient.localPlayer != null && player == null)
        {
            player = NetworkClient.localPlayer.gameObject;
            playerOS = player.GetComponent<objectSelection>();
        }

        //If we have a new player (or LessThan) entry, update our dropdown and local copy
        if(!CompareLists(localPlayerList, netManager.playerList))
        {
            
            menuDropdown.ClearOptions();
            menuDropdown.AddOptions(netManager.playerList);
            localPlayerList = new List<string>(netManager.playerList);

            Debug.Log("changing list");
            
        }
        
        if (isServer && playerOS != null)
        {
                if(playerOS.selection != null)
                {
                    MoveMenu();

                    if((playerOS.selection.tag == "token") && playerOS.selection.activeInHierarchy)
                    {
                        
                        if(menu.activeSelf == false)
                        {
                            // Example: a token at (2,0,5) with Xbuffer 1 and Ybuffer 2 gives world
                            // point (3,2,5), which is projected to screen space and then moved
                            // right by the menu's sizeDelta.x.
                            Vector3  menuPos = new Vector3(playerOS.selection.transform.position.x + Xbuffer, playerOS.selection.transform.position.y + Ybuffer, playerOS.selection.transform.position.z);
                            Vector3 menuScreenPos = Camera.main.WorldToScreenPoint(menuPos);
                            Vector3  newPos = new Vector3(menuScreenPos.x + rectTransform.sizeDelta.x, menuScreenPos.y, 0);

                            menu.transform.position = newPos;
                            saveSelection = playerOS.selection;
                            menu.SetActive(true);
                        }
                        
                        // While dragging, the menu is switched on above and off here in the same
                        // frame, so it stays hidden; once dragging stops and the token is still
                        // selected, the next frame reopens it.
                        if(playerOS.dragging == true)
                            menu.SetActive(false);
                    }
                    else
                        menu.SetActive(false);
                }
                else
                {
                    menu.SetActive(false);
                }
        }
    }

    public void MenuValueChange(Dropdown sender)
    {
        if(saveSelection != null)
        {
            // Option text must be an unsigned netId, because uint.Parse throws otherwise, and the
            // spawned lookup throws if no identity has that id.
            uint other = uint.Parse(sender.options[sender.value].text);
            player.GetComponent<PlayerManager>().ClientAuthority(saveSelection.GetComponent<NetworkIdentity>(), NetworkIdentity.spawned[other]);
            saveSelection.GetComponent<ObjectPrefab>().PlayerAuthority = other;
            Debug.Log("Changed Authority");
        }
    }

    public void MoveMenu()
    {
        if(saveSelection != null)
        {
            Vector3 menuPos = new Vector3(saveSelection.transform.position.x + Xbuffer, saveSelection.transform.position.y + Ybuffer, saveSelection.transform.position.z);
            Vector3 menuScreenPos = Camera.main.WorldToScreenPoint(menuPos);
            Vector3 newPos = new Vector3(menuScreenPos.x + rectTransform.sizeDelta.x, menuScreenPos.y, 0);

            menu.transform.position = newPos;
        }
    }

    /// <summary>
    /// Order-sensitive equality: two nulls match, one null does not, counts must agree, then
    /// elements are compared pairwise with the default comparer, so ["1","2"] against ["2","1"] is
    /// unequal and triggers a rebuild.
    /// </summary>
    bool CompareLists<T>(List<T> a, List<T> b)
    {
        if (a is null && b is null) { return true; }
        if (a is null || b is null) { return false; }
        if (a.Count != b.Count) { return false; }


        for (var i = 0; i < a.Count; i++)
        {
            if (!EqualityComparer<T>.Default.Equals(a[i], b[i]))
            {
                return false;
            }
        }
        return true;
    }

}
