/*
 * Orbits this object around the object tagged PointBox while the middle mouse button is held.
 * Update records where the press happened and clears it on release. FixedUpdate compares the press
 * point with the current pointer and rotates along whichever drag axis dominates. Start stores the
 * main camera's starting position and rotation.
 */
using UnityEngine;

public class CameraMoving : MonoBehaviour
{  
    Camera main_Camera;
    Vector3 base_Postion;
    Quaternion base_Rotate;

    GameObject pointBox;

    const float speed = 1.0f;
    //クリックした座標を記録するための変数
    Vector3 MouseKeyDownPoint;

    const float Max_YPostion = 10f;
    const float Min_YPostion = -2f;

    void Start()
    {
        SetCamera(Camera.main);
        pointBox = GameObject.FindGameObjectWithTag("PointBox");
    }

    void Update()
    {
        //マウスのボタンが押された時の座標を記録
        if (Input.GetMouseButtonDown(2))
        {
            MouseKeyDownPoint = Input.mousePosition;
        }
        //マウスのボタンが離されたらクリック時の座標をリセット
        if (Input.GetMouseButtonUp(2))
        {
            // The zero vector doubles as the "not dragging" marker that FixedUpdate checks.
            MouseKeyDownPoint = default(Vector3);
        }
    }

    void FixedUpdate()
    {      
        //クリックした場合
        if (MouseKeyDownPoint != default(Vector3))
        {
            Vector3 currentMousePos = Input.mousePosition;
            // The vector points from the current pointer back to the press point. Only its
            // normalized direction is used, so a longer drag does not rotate faster.
            Vector3 MousePoint = MouseKeyDownPoint - currentMousePos;
            
            //マウスの移動方向から方向ベクトルを求めて回転
            if (Mathf.Abs(MousePoint.normalized.y) >= Mathf.Abs(MousePoint.normalized.x))
            {   
                Vertical_Move(MousePoint.normalized.y);
            }
            else
            {
                Horizontal_Move(MousePoint.normalized.x);
            }
        }
    }

    void Vertical_Move(float moving_distance)
    {
        transform.RotateAround(pointBox.transform.position, transform.right, speed * moving_distance);
    }

    void Horizontal_Move(float moving_distance)
    {       
        // The pivot is placed at the camera's own height so the horizontal orbit keeps its
        // altitude, and LookAt then re-aims at the box.
        Vector3 LookAtPoint = new Vector3(pointBox.transform.position.x, transform.position.y, pointBox.transform.position.z);
        transform.RotateAround(LookAtPoint, transform.up, speed * moving_distance);
        transform.LookAt(pointBox.transform.position);
    }

    void SetCamera(Camera main)
    {
        main_Camera = main;
        base_Postion = main.transform.position;
        base_Rotate = main.transform.rotation;
    }

    void SetBasePostion_Rotate()
    {
        transform.position = base_Postion;
        transform.rotation = base_Rotate;
    }
}
