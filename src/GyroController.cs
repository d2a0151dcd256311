/*
 * Each frame, if the device reports a gyroscope, sets this object's rotation from the gyroscope
 * attitude; otherwise it leaves the rotation alone and sets draw.
 */
using UnityEngine;

public class GyroController : MonoBehaviour
{   //此为手机陀螺仪使用方法
    private bool draw;


    private bool gyinfo;
    private Gyroscope gyro;
    // Use this for initialization
    void Start () {

        gyinfo = SystemInfo.supportsGyroscope;
        gyro = Input.gyro;
        gyro.enabled = true;


    }
	
	// Update is called once per frame
	void Update () {

        if(gyinfo)
        {
            Vector3 angle = gyro.attitude.eulerAngles;
            // Negating x and y, then turning 90° about x, maps the device attitude onto the
            // object's axes.
            angle = new Vector3(-angle.x, -angle.y, angle.z);
            this.transform.eulerAngles = angle;
            this.transform.Rotate(Vector3.right * 90);
            draw = false;
        }
        else
        {
            draw = true;
        }



    }


}
