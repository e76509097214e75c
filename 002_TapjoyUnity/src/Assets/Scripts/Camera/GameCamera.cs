/*
 * Declares GameCamera, an internal class with no fields or methods.
 */
using UnityEngine;

namespace Assets.Scripts.Camera
{
    class GameCamera
    {
    }
}
