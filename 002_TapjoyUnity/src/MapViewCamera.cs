/*
 * Pans and zooms the main camera from touch input. Each frame, Update builds a move in
 * m_CameraMovePosition and adds it to the camera position at the end. A one-finger drag pans
 * across the ground in the camera's heading, faster when the camera is higher. A two-finger pinch
 * moves the camera along its forward axis and rejects moves past the height limits. Start sets the
 * ratio of the base screen size to the real one, which scales touch deltas.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MapViewCamera : MonoBehaviour
{
    public float CameraWheelSpeed = 50.0f;
    public float CameraMinimumHeight = 10.0f;
    public float CameraMaximumHeight = 500.0f;
    public float CameraMoveSpeed = 20.0f;

    private Vector3 m_CameraMovePosition;
    public Vector2 m_ScreenRatio;

    public void Start()
    {
        m_ScreenRatio.x = (float)GlobalValue.s_BaseScreenWidth / Screen.width;
        m_ScreenRatio.y = (float)GlobalValue.s_BaseScreenHeight / Screen.height;
    }

    public void Update()
    {
        m_CameraMovePosition = Vector3.zero;

        Touch[] stl = Input.touches;
        int touchCount = stl.Length;

        // 한 손가락 터치일 경우
        if (touchCount == 1)
        {
            Touch myTouch = stl[0];

            // 한 손가락 이동 이벤트 일 경우
            if (myTouch.phase == TouchPhase.Moved)
            {
                float moveX = myTouch.deltaPosition.x * m_ScreenRatio.x;
                // The vertical drag is also multiplied by the screen's width/height aspect.
                float moveZ = myTouch.deltaPosition.y * m_ScreenRatio.y * ((float)Screen.width / Screen.height);

                // At height 250 with a maximum of 500, panning runs at half rate.
                float rate = Camera.main.transform.position.y / this.CameraMaximumHeight;

                Vector3 vMove = new Vector3(-moveX, 0.0f, -moveZ) * rate * 1.0f;
                // Only the camera's yaw is applied, so panning stays level.
                m_CameraMovePosition += Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0) * vMove;
            }
        }

        // 두 손가락 터치 일 경우 
        else if (touchCount == 2)
        {
            Touch t1 = Input.GetTouch(0);
            Touch t2 = Input.GetTouch(1);

            //화면 터치 후 움직이기 전에 위치
            Vector2 t1_Pos = t1.position - t1.deltaPosition;
            Vector2 t2_Pos = t2.position - t2.deltaPosition;

            //두 손가락이 처음 터치한 거리
            float firstTouch = (t1_Pos - t2_Pos).magnitude;
            //두 손가락이 움직인 위치의 거리
            float secondTouch = (t1.position - t2.position).magnitude;

            //두 거리의 차이
            float value = firstTouch - secondTouch;

            Vector3 oldCamMovePosition = m_CameraMovePosition;

            // A positive value means the fingers closed, which moves the camera backward along its
            // forward axis.
            m_CameraMovePosition += Camera.main.transform.forward * (value * -m_ScreenRatio.magnitude * 3.0f);

            // The check uses the height after the move. Only a move that would go further past a
            // limit is undone.
            float localPosY = (Camera.main.transform.position + m_CameraMovePosition).y;
            if ((localPosY < this.CameraMinimumHeight && value < 0) || (localPosY > this.CameraMaximumHeight && value > 0))
                m_CameraMovePosition = oldCamMovePosition;
        }

        Camera.main.transform.position += m_CameraMovePosition;
    }
}
