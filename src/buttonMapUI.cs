/*
 * Handles one map button: the click calls stateSet, which switches on this button's newMode string
 * to change the local player's objectSelection, rotate or delete the held object, switch lighting
 * or toggle the grid. GridSystem is static, so every button shares the local player's GameObject
 * once any instance's Update finds it. stateSet needs it set, since most cases read components
 * from it. Most selection cases first copy selectionHold back into selection so they act on the
 * held object. Lighting cases change this client's Lighting children directly and then pass the
 * mode to PlayerManager.ChangeLighting, which sends it as a client RPC.
 */
using Mirror;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class buttonMapUI : MonoBehaviour

{
    public Button UserButton;
    objectSelection modifyMode;
    public static GameObject GridSystem;
    public GameObject Lighting;

    public GameObject grid;
    /// <summary>
    /// Chosen per button instance; it must match one of the case labels in stateSet or the click
    /// only logs.
    /// </summary>
    public string newMode; 

    bool gridtoggle;

    
    void Start()
    {
        UserButton.onClick.AddListener(stateSet);
    }
    
    private void Update() 
    {
        // Only the first local player seen is stored; later frames skip the lookup once the field
        // is set.
        if(NetworkClient.localPlayer != null && GridSystem == null)
        {
            GridSystem = NetworkClient.localPlayer.gameObject;
        }
    }
   
    public void stateSet()
    {
        switch(newMode)
        {
            case "random":
                            // Random and fill store this button's newMode string itself as
                            // objectSelection.mode.
                            GridSystem.GetComponent<objectSelection>().mode = newMode;
                            GridSystem.GetComponent<objectSelection>().selection = GridSystem.GetComponent<objectSelection>().selectionHold;
                            break;

            
            case "rerandom":
                                GridSystem.GetComponent<objectSelection>().selection = GridSystem.GetComponent<objectSelection>().selectionHold;
                                GridSystem.GetComponent<objectSelection>().randomizebool = true;
                                // randomizebool is set before randomize() is called, so the call
                                // sees it as true.
                                GridSystem.GetComponent<objectSelection>().randomize();
                            break;
            
            case "fill":
                            GridSystem.GetComponent<objectSelection>().mode = newMode;
                            GridSystem.GetComponent<objectSelection>().selection = GridSystem.GetComponent<objectSelection>().selectionHold;
                            break;

            case "ingroup":
                                Debug.Log("place holder for place function addition");
                                // Flips inGroup on each click; the log line runs every time.
                                if(GridSystem.GetComponent<objectSelection>().inGroup == true)
                                    GridSystem.GetComponent<objectSelection>().inGroup = false;
                                else
                                    GridSystem.GetComponent<objectSelection>().inGroup = true;
                                break;
            
            case "left":
                                GridSystem.GetComponent<objectSelection>().selection = GridSystem.GetComponent<objectSelection>().selectionHold;
                                // Left turns +90 degrees about Y and right turns -90; the
                                // indicator gets the same turn so it stays aligned with the
                                // object.
                                GridSystem.GetComponent<objectSelection>().selection.transform.Rotate(0,90,0);
                                GridSystem.GetComponent<objectSelection>().indicator.transform.Rotate(0,90,0);
                            break;
            
            case "right":
                                GridSystem.GetComponent<objectSelection>().selection = GridSystem.GetComponent<objectSelection>().selectionHold;
                                GridSystem.GetComponent<objectSelection>().selection.transform.Rotate(0,-90,0);
                                GridSystem.GetComponent<objectSelection>().indicator.transform.Rotate(0,-90,0);
                            break;
            
            case "delete":
                                GridSystem.GetComponent<objectSelection>().selection = GridSystem.GetComponent<objectSelection>().selectionHold;
                                // Destroy takes effect at the end of the frame; the selection
                                // reference is cleared right after so nothing keeps pointing at
                                // the removed object.
                                Destroy(GridSystem.GetComponent<objectSelection>().selection);
                                GridSystem.GetComponent<objectSelection>().selection = null;
                                // The arrow is returned to the indicator's position before it is
                                // hidden.
                                GridSystem.GetComponent<objectSelection>().arrow.transform.position = GridSystem.GetComponent<objectSelection>().indicator.transform.position;
                                GridSystem.GetComponent<objectSelection>().arrow.SetActive(false);
                            break;
            
            case "lowest":
                                GridSystem.GetComponent<objectSelection>().selection = GridSystem.GetComponent<objectSelection>().selectionHold;
                                // The four buttons lowest, low, more and most only set
                                // randEndRange to 9, 6, 3 or 0; objectSelection decides what that
                                // value does.
                                GridSystem.GetComponent<objectSelection>().randEndRange = 9;
                            break;
            
            case "low" :
                                GridSystem.GetComponent<objectSelection>().selection = GridSystem.GetComponent<objectSelection>().selectionHold;
                                GridSystem.GetComponent<objectSelection>().randEndRange = 6;
                            break;
            
            case "more":
                                GridSystem.GetComponent<objectSelection>().selection = GridSystem.GetComponent<objectSelection>().selectionHold;
                                GridSystem.GetComponent<objectSelection>().randEndRange = 3;
                            break;
            
            case "most":
                                GridSystem.GetComponent<objectSelection>().selection = GridSystem.GetComponent<objectSelection>().selectionHold;
                                GridSystem.GetComponent<objectSelection>().randEndRange = 0;
                            break;

            case "day":
                                Lighting.transform.GetChild(0).gameObject.SetActive(true);
                                Lighting.transform.GetChild(1).gameObject.SetActive(false); 
                                Lighting.transform.GetChild(2).gameObject.SetActive(false);
                                Lighting.transform.GetChild(3).gameObject.SetActive(false);
                                // Local children change immediately, then the mode string goes to
                                // PlayerManager, whose RPC uses the same child order and labels,
                                // so these labels must stay identical to those in
                                // RpcChangeLighting.
                                GridSystem.GetComponent<PlayerManager>().ChangeLighting(newMode);
                                break;

            case "night":
                                Lighting.transform.GetChild(0).gameObject.SetActive(false);
                                Lighting.transform.GetChild(1).gameObject.SetActive(true); 
                                Lighting.transform.GetChild(2).gameObject.SetActive(false);
                                Lighting.transform.GetChild(3).gameObject.SetActive(false);
                                GridSystem.GetComponent<PlayerManager>().ChangeLighting(newMode);
                                break;

            case "dawn/evening":
                                Lighting.transform.GetChild(0).gameObject.SetActive(false);
                                Lighting.transform.GetChild(1).gameObject.SetActive(false); 
                                Lighting.transform.GetChild(2).gameObject.SetActive(true);
                                Lighting.transform.GetChild(3).gameObject.SetActive(false);
                                GridSystem.GetComponent<PlayerManager>().ChangeLighting(newMode);
                                break;
                
            case "bloodmoon" :
                                Lighting.transform.GetChild(0).gameObject.SetActive(false);
                                Lighting.transform.GetChild(1).gameObject.SetActive(false); 
                                Lighting.transform.GetChild(2).gameObject.SetActive(false);
                                Lighting.transform.GetChild(3).gameObject.SetActive(true);
                                GridSystem.GetComponent<PlayerManager>().ChangeLighting(newMode);
                                break;
            case "grid" :
                                // gridtoggle starts false, so the first grid click calls
                                // SetActive(true) whatever the grid's current state.
                                gridtoggle = !gridtoggle;
                                grid.SetActive(gridtoggle);
                                break;

            default :
                        Debug.Log("unknown button");
                    break;
                }

    }

}
