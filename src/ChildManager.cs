using System.Collections.Generic;
using UnityEngine;

public class ChildManager : MonoBehaviour
{
    //netIds of the pieces parented to this area
    public List<uint> children = new List<uint>();

    public void AddToList(uint netID)
    {
        children.Add(netID);
    }
}
