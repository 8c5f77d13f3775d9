using UnityEngine;

/// <summary>
/// 实现鼠标拖拽视野效果，只能旋转视野。
/// </summary>
public class MouseLook : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // Rotating around its own position changes only the orientation. Yaw uses world up and
            // pitch uses the local right axis.
            transform.RotateAround(transform.position, -Vector3.up, Input.GetAxis("Mouse X"));
            transform.RotateAround(transform.position, transform.right, Input.GetAxis("Mouse Y"));
        }
    }
   

}
