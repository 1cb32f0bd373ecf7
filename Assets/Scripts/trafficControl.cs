/*
 * Drives one traffic car forward along its local axis and recycles it. Once it is more than 30
 * units past usedCar in x, SariCuMasina moves it 150 to 300 units behind, into a random one of
 * four lanes, and gives it a new speed. Trigger contacts slow it down. While crashed is set it
 * spins, drifts and blinks instead of driving.
 */
using UnityEngine;

[System.Serializable]
public partial class trafficControl : MonoBehaviour
{
    public float speed;
    public GameObject usedCar;
    public bool carAhead;
    public float[] lanes;
    public bool crashed;
    public float originalAngle;
    public float rotationRandomness = 0f;
    public float translationRandomness = 0f;
    public int numberOfChildren;
    public float elapsedTime = 0f;
    public bool allowPushing = true;

    // Use this for initialization
    public void Start()
    {
        numberOfChildren = transform.childCount;
        lanes = new float[4];
        lanes[0] = -(42.48f);
        lanes[1] = -(43.7f);
        lanes[2] = -(45.33f);
        lanes[3] = -(46.8f);
        usedCar = GameObject.Find("carControl").GetComponent<Car>().usedCar;
        originalAngle = transform.localEulerAngles.y;
        SariCuMasina();
    }

    // Update is called once per frame
    public void Update()
    {
        SariCuMasina();
        if (!crashed)
        {
            transform.Translate(0, 0, speed);
            if (!carAhead)
            {
                // With no car ahead, speed grows 0.001% per frame and is kept between 0.05 and
                // 0.35, so 0.25 becomes 0.2500025. carAhead is then cleared, so a trigger contact
                // must set it again.
                speed += 0.00001f * speed;
                speed = Mathf.Clamp(speed, 0.05f, 0.35f);
            }
            carAhead = false;
        }
        else
        {
            OnCrash();
            BlinkCar();
        }

    }

    public void OnTriggerStay(Collider collider)
    {
        if (collider.CompareTag("traffic"))
        {
            // The car reacts only when the other collider's x is lower than its own.
            if (collider.transform.position.x >= transform.position.x)
            {
                return;
            }

            if (allowPushing)
            {
                speed = collider.GetComponent<trafficControl>().speed * 0.5f;
            }
        }
        else if (collider.CompareTag("car"))
        {
            if (collider.transform.position.x >= transform.position.x)
            {
                return;
            }
            // The speed is the Car component's speed scaled by 0.0005, so 400 gives 0.2.
            // allowPushing stays off until OnTriggerExit sees the car leave.
            speed = 0.0005f * GameObject.Find("carControl").GetComponent<Car>().speed;
            carAhead = true;
            allowPushing = false;
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.CompareTag("car"))
        {
            allowPushing = true;
        }
    }

    public void OnCrash()
    {
        transform.Rotate(0f, -1.5f + 3 * rotationRandomness, 0f);
        transform.Translate(0.05f, 0, 0.05f);
    }

    public void SariCuMasina()
    {
        if (transform.position.x > usedCar.transform.position.x + 30)
        {
            transform.position = new Vector3(usedCar.transform.position.x - Random.Range(150f, 300f), transform.position.y, lanes[Random.Range(0, lanes.Length)]);
            // Clearing the angle, crashed, elapsedTime and the renderers removes any crash state,
            // so the recycled car drives normally again.
            transform.localEulerAngles = new Vector3(0, originalAngle, 0);
            crashed = false;
            elapsedTime = 0;
            for (int i = 0; i < numberOfChildren; i++)
            {
                transform.GetChild(i).GetComponent<Renderer>().enabled = true;
            }
            SetSpeed();
        }
    }

    public void BlinkCar()
    {
        elapsedTime += Time.deltaTime;
        for (int i = 0; i < numberOfChildren; i++)
        {
            // Renderers are on for the first 0.2 s of every 0.4 s; at elapsedTime 0.5 the
            // remainder is 0.1, so the car is shown.
            transform.GetChild(i).GetComponent<Renderer>().enabled = elapsedTime % 0.4f < 0.2f;
        }
    }

    public void SetSpeed()
    {
        int speedStep = Random.Range(0, 10);
        // The ten steps give speeds from 0.25 to 0.385; step 4 gives 0.31.
        speed = 0.25f + speedStep * 0.015f;
    }
}
