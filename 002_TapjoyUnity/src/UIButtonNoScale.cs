/*
 * Empty marker component; carries no fields or behavior of its own.
 */
using UnityEngine;

public class UIButtonNoScale : MonoBehaviour {
}
