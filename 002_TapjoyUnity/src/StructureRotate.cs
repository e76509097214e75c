/*
 * Defines a Unity component whose body holds only an empty constructor.
 */
using UnityEngine;

public class StructureRotate : MonoBehaviour
{
    public StructureRotate()
    {

    }
}
