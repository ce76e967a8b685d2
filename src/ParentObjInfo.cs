/*
 * Marks a rebuilt parent object with the saved id that ModelInfo matches against.
 */
using UnityEngine;

public class ParentObjInfo : MonoBehaviour
{
    public int UUId = 0;
}
