/*
 * Lets the local player pick, drag, rotate, delete and paint pieces on a grid, and handles Mirror
 * authority for pieces owned by others. Each frame, Update runs for the local player only and
 * reads hotkeys. Then rayDetection casts the mouse ray onto the y = 0 plane, snaps the hit into
 * worldPosition and moves the indicator there. dragDrop then uses that same ray to pick or move
 * the selection, and calls rotate, areaSelect, delete and randomize in that order. areaSelect
 * stores the last right-drag rectangle in first, xDir, zDir, width and length, which
 * indicatorView, fillArea, borderArea and randomize all read. All spawning, parenting and
 * authority changes go through PlayerManager.
 */
using UnityEngine;
using Mirror;

public class objectSelection : NetworkBehaviour
{
    #region functionality variables
    /// <summary>
    /// The piece or group that moves with the mouse and is rotated, deleted or painted from; null
    /// when nothing is picked.
    /// </summary>
    public GameObject selection;
    /// <summary>
    /// Set to the hit object unless it is on the UI layer, to the group parent when a group is
    /// picked, and to each area built by fillArea or randomize; cleared on a cancelled pick and on
    /// delete.
    /// </summary>
    public GameObject selectionHold;
    /// <summary>
    /// Marker shown above the selection; taken from the selector in OnStartClient.
    /// </summary>
    public GameObject arrow;
    /// <summary>
    /// Flat footprint, 0.05 high, that follows the snapped cursor; scaled to the selection while
    /// dragging and to the rectangle while area-selecting, then reset to 1 by 1.
    /// </summary>
    public GameObject indicator;

    #region spawn selectors
    public GameObject selector;
    #endregion

    /// <summary>
    /// Last snapped cursor point on the y = 0 plane; it keeps its old value when the ray misses the
    /// plane.
    /// </summary>
    public Vector3 worldPosition;
    /// <summary>
    /// Multiplied by gridSize, then raised by one more gridSize, to place the arrow; it is gridSize
    /// by default, or the child's BoxCollider height when a group is picked through a child.
    /// </summary>
    float arrowHeight;
    public Vector3 arrowPos;

    /// <summary>
    /// Used both to snap world positions to cells and to lift the arrow and dragged pieces, so it
    /// must be non-zero. A zero gridSize makes the snapped position divide by zero.
    /// </summary>
    public float gridSize;
    /// <summary>
    /// Either "fill" or "random", switched by the T and Y keys; decides whether fillArea spawns
    /// every cell or a random share of them.
    /// </summary>
    public string mode;

    /// <summary>
    /// True from left-button press to release; rayDetection adds the half-unit offsets only while
    /// it is set.
    /// </summary>
    public bool dragging;
    /// <summary>
    /// Toggled by G. While false, clicking a child selects its whole parent; while true, the child
    /// itself is picked.
    /// </summary>
    public bool inGroup;

    /// <summary>
    /// Right-drag corners: first is set on press, and second follows the cursor while the button is
    /// held.
    /// </summary>
    Vector3 first;
    Vector3 second;
    /// <summary>
    /// Rectangle size in world units plus one, so a drag from x 2 to x 5 gives width 4; the loops
    /// step one unit per cell.
    /// </summary>
    float width;
    float length;
    /// <summary>
    /// Direction from first toward second on each axis: +1 when second is greater, otherwise -1,
    /// including when they are equal.
    /// </summary>
    int xDir;
    int zDir;

    public GameObject baseObject;

    RaycastHit hitData;
    Ray ray;

    int LayerUI;

    /// <summary>
    /// Exclusive upper bound for Random.Range(0, randEndRange). In random mode a cell is filled
    /// when the roll is 0, so 9 gives a 1 in 9 chance. Keys 1 to 4 set it to 9, 6, 3 and 0; with 0,
    /// Random.Range returns 0 every time, so every cell is filled.
    /// </summary>
    public int randEndRange = 9;
    #endregion

    //Networking stuff
    
    public bool randomizebool;

    /// <summary>
    /// Looked up on the same GameObject in Start.
    /// </summary>
    public PlayerManager player;

    /// <summary>
    /// PlayerAuthority of a borrowed piece, read on the server at pick-up. At release it is the key
    /// into NetworkIdentity.spawned that hands authority back, so it must name a spawned identity
    /// or the dictionary lookup throws.
    /// </summary>
    public uint tempAuth;
    /// <summary>
    /// True while this server-side player holds a piece it did not own.
    /// </summary>
    public bool wasNotAuth;

    #region Rando helper functions
    void Start()
    {
        // Layer index of "UI"; clicks on that layer still select but do not replace selectionHold.
        LayerUI = LayerMask.NameToLayer("UI");
        // The arrow is only assigned in OnStartClient, so it may still be null here.
        if(arrow != null)
        {
            arrow.SetActive(false);
        }
        player = GetComponent<PlayerManager>();
        mode = "fill";
    }

    //Spawns the Selector
    public override void OnStartClient()
    {
        // The local player gets its own selector instance; child 0 is the indicator, and the first
        // child of child 1 is the arrow.
        if (isLocalPlayer)
        {
            GameObject selectorObject = Instantiate(selector, Vector3.zero, Quaternion.identity);

            arrow = selectorObject.transform.GetChild(1).GetChild(0).gameObject;
            indicator = selectorObject.transform.GetChild(0).gameObject;
        }
        else
        {
            // Other players' copies point at the children of the selector prefab itself rather
            // than at an instance.
            arrow = selector.transform.GetChild(1).GetChild(0).gameObject;
            indicator = selector.transform.GetChild(0).gameObject;
        }
    }

    void rayDetection()
    {
        if (isLocalPlayer)
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Plane groundPlane = new Plane(Vector3.up, 0);

            float rayDistance;

            // Plane.Raycast returns false when the ray is parallel to the plane or points away
            // from it; worldPosition then keeps its last value.
            if (groundPlane.Raycast(ray, out rayDistance))
            {
                worldPosition = ray.GetPoint(rayDistance);
            }

            // Snaps to the corner of the cell. For example, with gridSize 2, x = 5.3 gives 4.
            worldPosition.x = Mathf.Floor(worldPosition.x / gridSize) * gridSize;
            worldPosition.z = Mathf.Floor(worldPosition.z / gridSize) * gridSize;

            // While an even-sized piece is dragged, the point shifts half a unit so the piece
            // lines up with the cells. For example, scale x 2 on snapped x 4 gives 4.5. The offset
            // is 0.5 whatever gridSize is.
            if (selection != null && dragging)
            {
                if (selection.transform.localScale.x % 2 == 0)
                {
                    worldPosition.x += 0.5f;
                }
                if (selection.transform.localScale.z % 2 == 0)
                {
                    worldPosition.z += 0.5f;
                }
            }
            indicator.transform.position = worldPosition;
        }
    }

    void dragDrop()
    {
        // On press, raycasts colliders up to 1000 units away and picks what was hit, or clears the
        // selection on a miss.
        if(Input.GetMouseButtonDown(0))
        {
            dragging = true;

            if(Physics.Raycast(ray, out hitData, 1000))
            {
                if(hitData.transform.gameObject.layer != LayerUI)
                {
                    selectionHold = hitData.transform.gameObject;
                }

                selection = hitData.transform.gameObject;

                //checks for outside player and acts accordingly
                //!hasAuthority returns true when I don't have authority over selected entity
                //a hit without a NetworkIdentity (ground, UI) is nobody's piece
                NetworkIdentity hitIdentity = selection.GetComponent<NetworkIdentity>();
                // A pure client may only pick identities it already has authority over. Anything
                // else, including objects with no NetworkIdentity, is dropped. The return also
                // skips rotate, areaSelect, delete and randomize for this frame.
                if (!isServer && (hitIdentity == null || !hitIdentity.hasAuthority))
                {
                    Debug.Log("Not On Server");
                    //cancels outside editing in Mirror
                    selection = null;
                    selectionHold = null;
                    return;
                }
                else if (isServer && hitIdentity != null && !hitIdentity.hasAuthority)
                {
                    //temporarily reasigns server authority while the player is in possesion of the item
                    tempAuth = selection.GetComponent<ObjectPrefab>().PlayerAuthority;
                    // Missing ObjectPrefab on the hit object throws here.
                    player.ClientAuthority(hitIdentity, GetComponent<NetworkIdentity>());
                    // Marks the borrow, so that the release branch returns authority to the
                    // identity stored in tempAuth.
                    wasNotAuth = true;
                }                 

                // Default arrow height; replaced only when the hit object is a child and groups
                // are not being picked individually.
                arrowHeight = gridSize;
                //Is object in group?
                if (selection.transform.parent != null && !inGroup)
                {
                    // The child's collider height replaces the default; for example, size.y 3 with
                    // gridSize 1 puts the arrow at 3 * 1 + 1 = 4.
                    arrowHeight = selection.GetComponent<BoxCollider>().size.y;
                    
                    selection = selection.transform.parent.gameObject;

                    //defines selection for group
                    selectionHold = selection;
                }

                

                // The footprint matches the selection's x and z scale, so a 2 by 3 piece shows a 2
                // by 3 indicator.
                indicator.transform.localScale = new Vector3(selection.transform.localScale.x, .05f, selection.transform.localScale.z);
                indicator.transform.localRotation = selection.transform.rotation;

                arrow.SetActive(true);

                arrowPos = selection.transform.position;
                // With the default arrowHeight this is gridSize squared plus gridSize, for example
                // 6 for gridSize 2.
                arrowPos.y = arrowHeight * gridSize + gridSize;
                arrow.transform.position = arrowPos;
            }
            else
            {
                // A miss clears the selection and hides the arrow; selectionHold is left as it
                // was.
                selection = null;
                arrow.transform.position = indicator.transform.position;
                indicator.transform.eulerAngles = Vector3.zero;
                arrow.SetActive(false);
            }
        }

        // While the button is held, the piece follows the indicator lifted by one gridSize, and
        // the arrow stays hidden until release.
        if(Input.GetMouseButton(0) && selection != null)
        {
            selection.transform.position = indicator.transform.position;
            Vector3 arrowReset = selection.transform.position;
            arrowReset.y = selection.transform.position.y + gridSize;
            selection.transform.position = arrowReset;
            arrow.SetActive(false);
        }

        if(Input.GetMouseButtonUp(0))
        {
            dragging = false;

            if(selection != null)
            {
                // On release the piece drops to the indicator's position on the ground plane.
                selection.transform.position = indicator.transform.position;
                indicator.transform.localScale = new Vector3(1, .05f, 1);

                arrow.SetActive(true);
                arrowPos = selection.transform.position;
                arrowPos.y = arrowHeight * gridSize + gridSize;
                arrow.transform.position = arrowPos;

                // hitData is only written on press, so here it still names the borrowed piece,
                // even when a whole group was moved.
                if (wasNotAuth)
                {
                    //Swaps authorication back onto server
                    //on the piece that was hit and borrowed, not the group it moved with
                    NetworkIdentity moveable = hitData.transform.GetComponent<NetworkIdentity>();
                    player.ClientAuthority(moveable, NetworkIdentity.spawned[tempAuth]);
                    Debug.Log("reassinged auth");
                    wasNotAuth = false;
                }
            }

        }

        // These run every frame after the drag handling, so they see the selection as it was
        // updated this frame.
        rotate(); 
        areaSelect();
        delete();
        randomize();
    }

    public void randomize()
    {
        // R sets randomizebool, which stays set across frames until mode is "random". The area is
        // then rebuilt from the last right-drag rectangle, not from the selection's own size.
        if (isLocalPlayer)
        {
            if (selection != null)
            {
                if (Input.GetKeyDown("r"))
                {
                    randomizebool = true;
                }

                if (randomizebool && mode == "random")
                {
                    // Destroy is deferred to the end of the frame, so selection.name and
                    // selection.tag below still read the old object.
                    Destroy(selection);
                    GameObject newArea = player.newArea(selection.name, width, length, new Vector3(
                        first.x + (xDir * ((width - 1) / 2)),
                        0f,
                        first.z + (zDir * ((length - 1) / 2))
                    ));

                    newArea.transform.position = new Vector3(
                        first.x + (xDir * ((width - 1) / 2)),
                        0f,
                        first.z + (zDir * ((length - 1) / 2))
                    );

                    newArea.transform.localScale = new Vector3(width, 1f, length);

                    newArea.layer = 3;
                    newArea.tag = selection.tag;

                    // Refills at the current randEndRange chance; fillArea also points
                    // selectionHold at this area.
                    fillArea(newArea);

                    selection = newArea;
                    randomizebool = false;

                    selectionHold = selection;
                }
            }
        }
    }

    /// <summary>
    /// Q and E turn the selection and the indicator together by 90 degrees about y, so the
    /// footprint stays aligned with the piece.
    /// </summary>
    void rotate()
    {
        if(selection != null)
        {
            if (Input.GetKeyDown("q"))
            {
                selection.transform.Rotate(0, -90, 0);
                indicator.transform.Rotate(0, -90, 0);
            }
            else if (Input.GetKeyDown("e"))
            {
                selection.transform.Rotate(0, 90, 0);
                indicator.transform.Rotate(0, 90, 0);

            }
        }
    }

    #endregion

    #region Paint functions

    /// <summary>
    /// Returns the first child when it is active, otherwise the selection itself; the result is
    /// also kept in baseObject. Throws if selection is null.
    /// </summary>
    GameObject findBaseObject()
    {
        baseObject = selection;
        if (selection.transform.childCount > 0)
        {
            if(selection.transform.GetChild(0).gameObject.activeSelf)
            {
                baseObject = selection.transform.GetChild(0).gameObject;
            }
        }
        return baseObject;
    }

    void indicatorView(float width, float length)
    {
        if(selection != null)
        {
            // Only a yaw of 0 or 180 keeps width on x; any other yaw, such as 90, swaps the
            // indicator's x and z. Vector3 == compares approximately.
            if(selection.transform.eulerAngles == Vector3.zero || selection.transform.eulerAngles == new Vector3(0, 180, 0) )
            {
                indicator.transform.localScale = new Vector3(width, 0.05f, length);
            }
            else
            {
                indicator.transform.localScale = new Vector3(length, 0.05f, width);
            }        
        }
        else
        {
            indicator.transform.localScale = new Vector3(width, 0.05f, length);
        }
        // Centres the indicator on the rectangle: first plus half the span toward second. For
        // example, first x 2, xDir 1 and width 4 give 2 + 1.5 = 3.5.
        indicator.transform.position = new Vector3(
            first.x + (xDir * ((width - 1) / 2)),
            0f,
            first.z + (zDir * ((length - 1) / 2))
        );
    }

    void areaSelect()
    {
        // Area painting runs only on the server, so only the host can paint.
        if(!isServer)
        {
            return;
        }


        if (Input.GetMouseButtonDown(1))
        {
            first = worldPosition;
        }

        if(Input.GetMouseButton(1))
        {
            second = worldPosition;

            if((first.x - second.x) >= 0)
            {
                xDir = -1;
            }
            else
            {
                xDir = 1;
            }
            if((first.z - second.z) >= 0)
            {
                zDir = -1;
            }
            else
            {
                zDir = 1;
            }

            // The +1 makes a click without movement one cell wide and includes both end cells.
            width = Mathf.Abs(first.x - second.x) + 1;
            length = Mathf.Abs(first.z - second.z) + 1;
            indicatorView(width, length);
        }
        

        // Release builds an area through player.newArea, centred on the rectangle, and paints it
        // by the selection's tag. token and lore place a single piece at the first corner and
        // discard the area; any other tag discards it.
        if (Input.GetMouseButtonUp(1))
        {
            if(selection != null)
            {
                if(isLocalPlayer)
                {
                    GameObject newArea = player.newArea(selection.name, width, length, new Vector3(
                    first.x + (xDir * ((width - 1) / 2)),
                    0f,
                    first.z + (zDir * ((length - 1) / 2))
                    ));

                    if (selection.tag == "floor")
                    {
                        fillArea(newArea);
                        newArea.transform.tag = "floor";
                        
                    }
                    else if (selection.tag == "wall")
                    {
                        borderArea(newArea);
                        newArea.transform.tag = "wall";

                    }
                    else if (selection.tag == "token")
                    {
                        player.SpawnPrefab(findBaseObject(), new Vector3(first.x, 0.1f, first.z), selection.transform.rotation);
                        Destroy(newArea);
                    }
                    else if (selection.tag == "onGround")
                    {
                        fillArea(newArea);
                        newArea.transform.tag = "onGround";
                    }
                    else if (selection.tag == "lore")
                    {
                        player.SpawnPrefab(findBaseObject(), new Vector3(first.x, 0.1f, first.z), selection.transform.rotation);
                        Destroy(newArea);
                    }
                    else
                    {
                        Destroy(newArea);
                    }
                }
            }
            // Runs on every right-button release, even with no selection.
            indicator.transform.localScale = new Vector3(1f,0.05f,1f);
        }
        
    }

    /// <summary>
    /// Spawns a piece per cell at first plus the cell index times the direction; for example, first
    /// x 2, xDir -1 and i 3 give x -1. Each piece is parented to newArea. Pieces use the prefab
    /// named by the base object's ObjectPrefab, so that component must be present.
    /// </summary>
    void fillArea(GameObject newArea)
    {
        if (isLocalPlayer)
        {

            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < length; j++)
                {
                    float height = 0;
                    // onGround pieces sit 0.1 above the floor level.
                    if (selection.tag == "onGround")
                    {
                        height = .1f;   
                    }

                    if (mode == "fill")
                    {
                        GameObject newTile = player.SpawnPrefab(player.spawnManager.getPrefab(findBaseObject().GetComponent<ObjectPrefab>().prefabName), new Vector3(
                        first.x + (xDir * i),
                        height,
                        first.z + (zDir * j)
                        ), selection.transform.rotation);


                        player.SetParent(newArea, newTile);
                        selectionHold = newArea;
                    }
                    else if (mode == "random" && Random.Range(0, randEndRange) == 0)
                    {
                        // Random mode keeps a cell only when the roll is 0, about 1 in
                        // randEndRange.
                        GameObject newTile = player.SpawnPrefab(player.spawnManager.getPrefab(findBaseObject().GetComponent<ObjectPrefab>().prefabName), new Vector3(
                        first.x + (xDir * i),
                        height,
                        first.z + (zDir * j)
                        ), selection.transform.rotation);


                        player.SetParent(newArea, newTile);
                        selectionHold = newArea;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks a yaw from which side of newArea's position the tile lies on. Along x, it returns -90
    /// at or past that position and 90 before it. Along z, it returns 180 at or past and 0 before.
    /// Any other side character gives 0.
    /// </summary>
    Vector3 orientation(float tile, char side, GameObject newArea)
    {
        if (side == 'x')
        {
            if (tile >= newArea.transform.position.x)
            {
                return new Vector3(0, -90, 0);
            }
            else
            {
                return new Vector3(0, 90, 0);
            }
        }
        else if (side == 'z')
        {
            if (tile >= newArea.transform.position.z)
            {
                return new Vector3(0, 180, 0);
            }
            else
            {
                return Vector3.zero;
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Places pieces only on the rectangle's edges, leaving the interior empty. A 4 by 3 rectangle
    /// gets two pieces on each of its 4 corners plus 6 edge pieces, 14 in all.
    /// </summary>
    void borderArea(GameObject newArea)
    {
        newArea.transform.tag = "wall";

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < length; j++)
            {
                // A single row or column is filled completely; a column along z, with length over
                // 1, is turned 90 degrees.
                if (width == 1 || length == 1)
                {
                    GameObject newTile = player.SpawnPrefab(player.spawnManager.getPrefab(findBaseObject().GetComponent<ObjectPrefab>().prefabName), new Vector3(
                        first.x + (xDir * i),
                        0,
                        first.z + (zDir * j)
                        ), selection.transform.rotation);

                    

                    if (length > 1)
                    {
                        newTile.transform.localEulerAngles = new Vector3(0, 90, 0);
                    }

                    player.SetParent(newArea, newTile);
                }
                else
                {
                    // Each corner gets two pieces, one facing along x and one along z, so the two
                    // walls meet there.
                    if ((i == 0 && j == 0) || (i == 0 && j == length - 1) || (i == width - 1 && j == 0) || (i == width - 1 && j == length - 1))
                    {
                        GameObject newTile = player.SpawnPrefab(player.spawnManager.getPrefab(findBaseObject().GetComponent<ObjectPrefab>().prefabName), new Vector3(
                            first.x + (xDir * i),
                            0,
                            first.z + (zDir * j)
                            ), selection.transform.rotation);

                        newTile.transform.localEulerAngles = orientation(newTile.transform.position.x, 'x', newArea);

                        player.SetParent(newArea, newTile);

                        GameObject newTile1 = player.SpawnPrefab(player.spawnManager.getPrefab(findBaseObject().GetComponent<ObjectPrefab>().prefabName), new Vector3(
                            first.x + (xDir * i),
                            0,
                            first.z + (zDir * j)
                            ), selection.transform.rotation);

                        newTile1.transform.localEulerAngles = orientation(newTile.transform.position.z, 'z', newArea);

                        player.SetParent(newArea, newTile1);
                    }
                    else if (i == 0 || i == width - 1)
                    {
                        GameObject newTile = player.SpawnPrefab(player.spawnManager.getPrefab(findBaseObject().GetComponent<ObjectPrefab>().prefabName), new Vector3(
                            first.x + (xDir * i),
                            0,
                            first.z + (zDir * j)
                            ), selection.transform.rotation);

                        newTile.transform.localEulerAngles = orientation(newTile.transform.position.x, 'x', newArea);

                        player.SetParent(newArea, newTile);
                    }
                    else if (j == 0 || j == length - 1)
                    {
                        GameObject newTile = player.SpawnPrefab(player.spawnManager.getPrefab(findBaseObject().GetComponent<ObjectPrefab>().prefabName), new Vector3(
                            first.x + (xDir * i),
                            0,
                            first.z + (zDir * j)
                            ), selection.transform.rotation);

                        newTile.transform.localEulerAngles = orientation(newTile.transform.position.z, 'z', newArea);

                        player.SetParent(newArea, newTile);
                    }
                }
            }
        }
    }

    /// <summary>
    /// F destroys the selection and clears both selection fields, so release and the other
    /// per-frame helpers then see nothing picked.
    /// </summary>
    public void delete()
    {
        if (selection != null)
        {
            if (Input.GetKeyDown("f"))
            {
                Destroy(selection);
                selection = null;
                selectionHold = null;
                //a borrowed piece that is gone has no owner to go back to
                wasNotAuth = false;
                arrow.transform.position = indicator.transform.position;
                arrow.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Left-drag variant of the rectangle logic that keeps a cell when Random.Range returns 1, so
    /// randEndRange must be at least 2 for any cell to fill.
    /// </summary>
    void areaRandom()
    {
        if(isLocalPlayer)
        {
            if (Input.GetMouseButtonDown(0))
            {
                first = worldPosition;
            }

            if (Input.GetMouseButton(0))
            {
                second = worldPosition;

                if ((first.x - second.x) >= 0)
                {
                    xDir = -1;
                }
                else
                {
                    xDir = 1;
                }
                if ((first.z - second.z) >= 0)
                {
                    zDir = -1;
                }
                else
                {
                    zDir = 1;
                }

                width = Mathf.Abs(first.x - second.x) + 1;
                length = Mathf.Abs(first.z - second.z) + 1;
            }

            if (Input.GetMouseButtonUp(0) && selection != null)
            {
                GameObject newArea = player.newArea(selection.name, width, length, new Vector3(
                    first.x + (xDir * ((width - 1) / 2)),
                    0f,
                    first.z + (zDir * ((length - 1) / 2))
                    ));

                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < length; j++)
                    {
                        if (Random.Range(0, randEndRange) == 1)
                        {
                            GameObject newTile = player.SpawnPrefab(player.spawnManager.getPrefab(findBaseObject().GetComponent<ObjectPrefab>().prefabName), new Vector3(
                            first.x + (xDir * i),
                            0f,
                            first.z + (zDir * j)
                            ), selection.transform.rotation);

                            // Resets the spawned piece's scale to one before it is parented.
                            newTile.transform.localScale = Vector3.one;

                            player.SetParent(newArea, newTile);
                        }
                    }
                }
            }
        }
    }
    #endregion


    #region update functions
    /// <summary>
    /// Range keys are read first, then the ray and drag handling, then G, T and Y. A group or mode
    /// change therefore reaches dragDrop only on the next frame.
    /// </summary>
    void Update()
    {
        //Is player the owner of this instance of the script?
        if (isLocalPlayer)
        {
            if (Input.GetKeyDown("1"))
            {
                randEndRange = 9;
            }
            else if (Input.GetKeyDown("2"))
            {
                randEndRange = 6;
            }
            else if (Input.GetKeyDown("3"))
            {
                randEndRange = 3;
            }
            else if (Input.GetKeyDown("4"))
            {
                randEndRange = 0;
            }

            rayDetection();
            dragDrop();

            if (Input.GetKeyDown("g"))
            {
                inGroup = !inGroup;
            }

            if (Input.GetKeyDown("t"))
            {
                mode = "fill";
            }
            else if (Input.GetKeyDown("y"))
            {
                mode = "random";
            }

        }
        
    }
    #endregion
}
