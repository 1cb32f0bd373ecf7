/*
 * Follow camera for the player's car with three presets. Start gets the car from Car and seeds the
 * smoothed values from the current preset. Update eases those values toward the chosen preset.
 * LateUpdate runs after the car has moved, places the camera at the car plus the offset, and aims
 * it at a point w above the car.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SmoothCamera2D : MonoBehaviour
{
    public GameObject target = null;
    public float xOffset = 0;
    public float yOffset = 0;
    public float zOffset = 0;
    public float rotOffset = 0;
    /// <summary>
    /// Each preset holds the x, y and z offsets plus w, the height of the aim point above the car.
    /// </summary>
    public Vector4[] camPos = null;
    public GameObject[] traffic = null;
    public int counter = 0;
    public float targetx = 0;
    public float targety = 0;
    public float targetz = 0;
    public float targetw = 0;

    public virtual void Start()
    {
        target = (GameObject.Find("carControl").GetComponent(typeof(Car)) as Car).usedCar;
        camPos = new Vector4 [3];
        camPos[ 0 ] = new Vector4 (2.03f, 0.67f, 0, 0.15f);
        camPos[ 1 ] = new Vector4 (2.84f, 1.81f, 0, 0.15f);
        camPos[ 2 ] = new Vector4 (0.24f, 0.81f, 0, 0.76f);
        targetx = camPos[ counter ].x;
        targety = camPos[ counter ].y;
        targetz = camPos[ counter ].z;
        targetw = camPos[ counter ].w;
    }

    public virtual void Update()
    {
        // Easing at 2 * deltaTime per frame makes a view switch glide instead of jump.
        targetx = Mathf.Lerp(targetx, camPos[ counter ].x, 2 * Time.deltaTime);
        targety = Mathf.Lerp(targety, camPos[ counter ].y, 2 * Time.deltaTime);
        targetz = Mathf.Lerp(targetz, camPos[ counter ].z, 2 * Time.deltaTime);
        targetw = Mathf.Lerp(targetw, camPos[ counter ].w, 2 * Time.deltaTime);
    }

    public virtual void LateUpdate()
    {
        transform.position = new Vector3 (target.transform.position.x + targetx, target.transform.position.y + targety, target.transform.position.z + targetz);
        transform.LookAt(new Vector3 (target.transform.position.x, target.transform.position.y + targetw, target.transform.position.z));
    }

    public virtual void OnCamera()
    {
        // With three presets, any counter above 1 wraps to 0, so presses cycle 0, 1, 2, 0.
        if(counter > camPos.Length - 2)
            counter = 0;
        else
            counter++;
    }
}
