/*
 * Offline version of the grid editor, with no networking: it picks, drags, rotates, deletes and
 * paints pieces using plain Instantiate and parenting. Update runs every frame and reads hotkeys.
 * Then rayDetection snaps the mouse point on the y = 0 plane into worldPosition and moves the
 * indicator, and dragDrop uses the same ray and calls rotate, areaSelect, delete and randomize.
 * areaSelect records the right-drag rectangle in first, xDir, zDir, width and length, which
 * indicatorView, fillArea, borderArea and randomize all read. Painted pieces are copies of the
 * selection's base object, parented under a new empty GameObject at the rectangle's centre.
 */
using UnityEngine;

public class objectSelection2 : MonoBehaviour
{
    #region functionality variables
    /// <summary>
    /// Object that is moved, rotated, deleted and copied from; null when nothing is picked.
    /// </summary>
    public GameObject selection;
    public GameObject selectionHold;
    public GameObject arrow;
    /// <summary>
    /// Ground footprint that follows the snapped cursor; resized while dragging or area-selecting.
    /// </summary>
    public GameObject indicator;

    public Vector3 worldPosition;
    float arrowHeight;
    public Vector3 arrowPos;

    /// <summary>
    /// Cell size for snapping and for the arrow height; it must be non-zero or the snap divides by
    /// zero.
    /// </summary>
    public float gridSize;
    public string mode;

    /// <summary>
    /// True between left press and release; enables the half-unit offset for even-sized pieces.
    /// </summary>
    bool dragging;
    public bool inGroup;

    Vector3 first;
    Vector3 second;
    /// <summary>
    /// Rectangle size in world units plus one; a drag from z 0 to z 3 gives length 4.
    /// </summary>
    float width;
    float length;
    /// <summary>
    /// +1 when second is greater than first on that axis, otherwise -1.
    /// </summary>
    int xDir;
    int zDir;

    public GameObject baseObject;

    RaycastHit hitData;
    Ray ray;

    int LayerUI;

    /// <summary>
    /// Exclusive upper bound for the random-mode roll. A cell fills when Random.Range(0,
    /// randEndRange) is 0, so 3 gives about 1 in 3, and 0 fills every cell.
    /// </summary>
    public int randEndRange = 9;
    #endregion

    #region Rando helper functions
    void Start()
    {
        LayerUI = LayerMask.NameToLayer("UI");
        // arrow must already be assigned, since it is used without a null check.
        arrow.SetActive(false);
        mode = "fill";
    }

    void rayDetection()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Plane groundPlane = new Plane(Vector3.up, 0);

        float rayDistance;

        // On a miss, worldPosition keeps its previous value.
        if(groundPlane.Raycast(ray, out rayDistance))
        {
            worldPosition = ray.GetPoint(rayDistance);
        }
        
        // Snaps to the corner of the cell. With gridSize 2, z = -0.5 gives -2.
        worldPosition.x = Mathf.Floor(worldPosition.x / gridSize) * gridSize;
        worldPosition.z = Mathf.Floor(worldPosition.z / gridSize) * gridSize;

        // Even-sized pieces shift half a unit so they line up with the cells; for example, scale z
        // 4 on snapped z 2 gives 2.5.
        if(selection != null && dragging)
        {
            if(selection.transform.localScale.x % 2 == 0)
            {
                worldPosition.x += 0.5f;
            }
            if(selection.transform.localScale.z % 2 == 0)
            {
                worldPosition.z += 0.5f;
            }
        }
        indicator.transform.position = worldPosition;
    }

    void dragDrop()
    {
        if(Input.GetMouseButtonDown(0))
        {
            dragging = true;

            // Raycasts colliders within 1000 units; a miss clears the selection and hides the
            // arrow.
            if(Physics.Raycast(ray, out hitData, 1000))
            {
                if(hitData.transform.gameObject.layer != LayerUI)
                {
                    selectionHold = hitData.transform.gameObject;
                }

                selection = hitData.transform.gameObject;
                // The return value is discarded, but baseObject is refreshed for the hit object.
                findBaseObject();

                arrowHeight = gridSize;
                //Is object in group?
                if(selection.transform.parent != null && !inGroup)
                {
                    arrowHeight = selection.GetComponent<BoxCollider>().size.y;
                    
                    selection = selection.transform.parent.gameObject;
                }

                

                indicator.transform.localScale = new Vector3(selection.transform.localScale.x, .05f, selection.transform.localScale.z);
                indicator.transform.localRotation = selection.transform.rotation;

                arrow.SetActive(true);

                arrowPos = selection.transform.position;
                arrowPos.y = arrowHeight * gridSize + gridSize;
                arrow.transform.position = arrowPos;
            }
            else
            {
                selection = null;
                arrow.transform.position = indicator.transform.position;
                indicator.transform.eulerAngles = Vector3.zero;
                arrow.SetActive(false);
            }
        }

        // While the button is held, the piece floats one gridSize above the indicator.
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
                // Release snaps the piece down onto the indicator and shrinks the footprint back
                // to one cell.
                selection.transform.position = indicator.transform.position;
                indicator.transform.localScale = new Vector3(1, .05f, 1);

                arrow.SetActive(true);
                arrowPos = selection.transform.position;
                arrowPos.y = arrowHeight * gridSize + gridSize;
                arrow.transform.position = arrowPos;
            }

        }

        rotate(); 
        areaSelect();
        delete();
        randomize();
    }

    /// <summary>
    /// R in random mode replaces the selection with a new area built from the last right-drag
    /// rectangle. Destroy is deferred to the end of the frame, so selection.name still reads the
    /// old object.
    /// </summary>
    private void randomize()
    {
        if (selection != null)
        {
            if(Input.GetKeyDown("r") && mode == "random")
            {
                Destroy(selection);
                GameObject newArea = new GameObject(selection.name);

                newArea.transform.position = new Vector3(
                    first.x + (xDir * ((width - 1) / 2)),
                    0f,
                    first.z + (zDir * ((length - 1) / 2))
                ); 

                newArea.transform.localScale = new Vector3(width, 1f, length);
                newArea.layer = 3;
                fillArea(newArea);

                selection = newArea;
            }
        }
    }

    /// <summary>
    /// D and A turn the selection and the indicator together by 90 degrees.
    /// </summary>
    void rotate()
    {
        if(selection != null)
        {
            if (Input.GetKeyDown("d"))
            {
                selection.transform.Rotate(0, 90, 0);
                indicator.transform.Rotate(0, 90, 0);
            }else if (Input.GetKeyDown("a"))
            {
                selection.transform.Rotate(0, -90, 0);
                indicator.transform.Rotate(0, -90, 0);

            }
        }
    }

    #endregion

    #region Paint functions

    /// <summary>
    /// Returns the first child when it is active, otherwise the selection; throws on a null
    /// selection.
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
            // A yaw of exactly 0 or 180 keeps width on x; other yaws swap x and z.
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
        // Centre of the rectangle; for example, first x 0, xDir 1 and width 3 give 1.
        indicator.transform.position = new Vector3(
            first.x + (xDir * ((width - 1) / 2)),
            0f,
            first.z + (zDir * ((length - 1) / 2))
        );
    }

    void areaSelect()
    {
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

            // A click without movement, such as first x 1 and second x 1, gives width 1 and xDir
            // -1.
            width = Mathf.Abs(first.x - second.x) + 1;
            length = Mathf.Abs(first.z - second.z) + 1;
            indicatorView(width, length);
        }
        

        // Release builds an empty area at the rectangle's centre, scaled to its size. Floor
        // selections are filled, wall selections are bordered, and anything else discards the
        // area.
        if (Input.GetMouseButtonUp(1))
        {
            if(selection != null)
            {
                GameObject newArea = new GameObject(selection.name);
                
                newArea.transform.position = new Vector3(
                    first.x + (xDir * ((width - 1) / 2)),
                    0f,
                    first.z + (zDir * ((length - 1) / 2))
                );

                newArea.transform.localScale = new Vector3(width, 1f, length);

                if (selection.tag == "floor")
                {
                    fillArea(newArea);
                    
                }
                else if (selection.tag == "wall")
                {
                    borderArea(newArea);
                }
                else
                {
                    Destroy(newArea);
                }
            }
            indicator.transform.localScale = new Vector3(1f,0.05f,1f);
        }
        
    }

    void fillArea(GameObject newArea)
    {

        // Always tags the area floor, including when randomize calls this method.
        newArea.transform.tag = "floor";

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < length; j++)
            {
                if(mode == "fill")
                {
                    GameObject newTile = Instantiate(findBaseObject(), new Vector3(
                    first.x + (xDir * i),
                    0f,
                    first.z + (zDir * j)
                    ), selection.transform.rotation);

                    // Scale is set to one before parenting. Assigning transform.parent keeps the
                    // world scale, so the tile stays one unit wide under the scaled area.
                    newTile.transform.localScale = Vector3.one;

                    newTile.transform.parent = newArea.transform;
                }else if (mode == "random" && Random.Range(0, randEndRange) == 0)
                {
                    // Random mode keeps a cell only when the roll is 0.
                    GameObject newTile = Instantiate(findBaseObject(), new Vector3(
                    first.x + (xDir * i),
                    0f,
                    first.z + (zDir * j)
                    ), selection.transform.rotation);

                    newTile.transform.localScale = Vector3.one;

                    newTile.transform.parent = newArea.transform;
                }
            }
        }
    }

    /// <summary>
    /// Yaw from which side of the area centre the tile lies on. The x side gives -90 at or past the
    /// centre and 90 before it; the z side gives 180 or 0. Other characters give 0.
    /// </summary>
    Vector3 orientation(float tile, char side, GameObject newArea)
    {
        if (side == 'x')
        {
            if(tile >= newArea.transform.position.x)
            {
                return new Vector3(0, -90, 0);
            }
            else
            {
                return new Vector3(0, 90 , 0);
            }
        }
        else if (side == 'z')
        {
            if(tile >= newArea.transform.position.z)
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
    /// Edges only: each corner gets two pieces, one per axis, other edge cells get one, and the
    /// interior gets none. A 3 by 3 rectangle gives 4 * 2 + 4 = 12.
    /// </summary>
    void borderArea(GameObject newArea)
    {
        newArea.transform.tag = "wall";

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < length; j++)
            {
                // A single row or column is filled completely; a column along z is turned 90
                // degrees.
                if(width == 1 || length == 1)
                {
                    GameObject newTile = Instantiate(findBaseObject(), new Vector3(
                        first.x + (xDir * i),
                        0,
                        first.z + (zDir * j)
                        ), selection.transform.rotation);

                    newTile.transform.localScale = Vector3.one;

                    if(length > 1)
                    {
                        newTile.transform.localEulerAngles = new Vector3(0, 90, 0);
                    }

                    newTile.transform.parent = newArea.transform;
                }
                else
                {
                    if ((i == 0 && j == 0)||(i == 0 && j == length - 1)||(i == width - 1 && j == 0)||(i == width - 1 && j == length - 1))
                    {
                        GameObject newTile = Instantiate(findBaseObject(), new Vector3(
                            first.x + (xDir * i),
                            0,
                            first.z + (zDir * j)
                            ), selection.transform.rotation);

                        newTile.transform.localScale = Vector3.one;

                        // The rotation is set before parenting, so it is a world rotation that the
                        // parenting keeps.
                        newTile.transform.localEulerAngles = orientation(newTile.transform.position.x, 'x', newArea);

                        newTile.transform.parent = newArea.transform;

                        GameObject newTile1 = Instantiate(findBaseObject(), new Vector3(
                            first.x + (xDir * i),
                            0,
                            first.z + (zDir * j)
                            ), selection.transform.rotation);

                        newTile1.transform.localScale = Vector3.one;

                        // Both corner copies were instantiated at one point, so newTile's z is
                        // also newTile1's.
                        newTile1.transform.localEulerAngles = orientation(newTile.transform.position.z, 'z', newArea);

                        newTile1.transform.parent = newArea.transform;
                    }
                    else if(i == 0 || i == width - 1)
                    {
                        GameObject newTile = Instantiate(findBaseObject(), new Vector3(
                            first.x + (xDir * i),
                            0,
                            first.z + (zDir * j)
                            ), selection.transform.rotation);

                        newTile.transform.localScale = Vector3.one;

                        newTile.transform.localEulerAngles = orientation(newTile.transform.position.x, 'x', newArea);

                        newTile.transform.parent = newArea.transform;
                    }
                    else if(j == 0 || j == length - 1)
                    {
                        GameObject newTile = Instantiate(findBaseObject(), new Vector3(
                            first.x + (xDir * i),
                            0,
                            first.z + (zDir * j)
                            ), selection.transform.rotation);

                        newTile.transform.localScale = Vector3.one;

                        newTile.transform.localEulerAngles = orientation(newTile.transform.position.z, 'z', newArea);

                        newTile.transform.parent = newArea.transform;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Q destroys the selection and hides the arrow; selectionHold keeps its value.
    /// </summary>
    public void delete()
    {
        if (selection != null)
        {
            if (Input.GetKeyDown("q"))
            {
                Destroy(selection);
                selection = null;
                arrow.transform.position = indicator.transform.position;
                arrow.SetActive(false);
            }
        }
    }

    #endregion


    #region update functions
    /// <summary>
    /// Group and mode keys are read after dragDrop, so they take effect on the next frame.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyDown("1"))
        {
            randEndRange = 9;
        }else if (Input.GetKeyDown("2"))
        {
            randEndRange = 6;
        }else if (Input.GetKeyDown("3"))
        {
            randEndRange = 3;
        }else if (Input.GetKeyDown("4"))
        {
            randEndRange = 0;
        }

        rayDetection();
        dragDrop();

        if(Input.GetKeyDown("g"))
        {
            inGroup = !inGroup;
        }

        if (Input.GetKeyDown("t"))
        {
            mode = "fill";
        }else if (Input.GetKeyDown("y"))
        {
            mode = "random";
        }
    }
    #endregion
}
