/*
 * Runs the player's car in the game scene. Awake picks the saved model. Start destroys the other
 * car-tagged objects and caches the UI, brake lights, clock and control-mode settings. Update then
 * runs the engine, steering, game-over, shadow, lane-clamp, distance, cracked-window and clock
 * steps in that order. Speed, steering, crackedAlpha, allowedToAccelerate and gameOver are shared
 * state. UI button handlers set the input flags, and carIndividual writes speed, crackedAlpha,
 * allowedToAccelerate and gameOver on collisions. The car moves along its local z with yaw 270,
 * which is world -x, so distance grows as x falls.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public partial class Car : MonoBehaviour
{
    public float steering = 0;
    public float speed = 0;
    public float minSpeed = 0;
    public float maxSpeed = 0;
    public Material idleBrakingLight = null;
    public Material activeBrakingLight = null;
    public float runDistance = 0;
    public float startPosition = 0;
    public bool accelerating = false;
    public bool braking = false;
    public bool gameOver = false;
    GameObject umbra = null;
    public GameObject usedCar = null;
    public GameObject[] allCars = null;
    GameObject[] brakingLights = null;
    float minLimit = 0;
    float maxLimit = 0;
    public Text distanceText = null;
    public Text speedText = null;
    public bool allowedToAccelerate = true;
    public Image crackedWindow = null;
    public float crackedAlpha = 0;
    public float timeToFinish = 120;
    public Text timeText = null;
    public int steeringFromButtons = 0;
    public float buttonsSteering = 0;
    public Image gameOverImage = null;
    public float timeAfterGameOver = 0;
    public bool once = true;
    public AudioClip crashSound = null;
    /// <summary>
    /// Cached once in Start; CarSteering reads it every frame to decide whether device tilt adds to
    /// steering.
    /// </summary>
    public string controlMode = null;

    public virtual void Awake()
    {
        // Awake runs before any Start in the scene, so MoveMap, SmoothCamera2D and carIndividual
        // can read usedCar in their own Start. If no car is saved, the default model name is used.
        usedCar = GameObject.Find(PlayerPrefs.GetString("car", "charger"));
    }

    public virtual void Start()
    {
        controlMode = PlayerPrefs.GetString("controllerMode", "accelerometer");
        crackedWindow = (GameObject.Find("crackedWindow").GetComponent(typeof(Image)) as Image);
        distanceText = (GameObject.Find("distance").GetComponent(typeof(Text)) as Text);
        // Baseline for CalculateDistance; x only decreases as the car drives forward.
        startPosition = usedCar.transform.position.x;
        gameOverImage = (GameObject.Find("gameOver").GetComponent(typeof(Image)) as Image);
        speedText = (GameObject.Find("speed").GetComponent(typeof(Text)) as Text);
        timeAfterGameOver = 0;
        InitializeVariables();
        // The default model has a single brake-light child, the others have brake1 and brake2.
        // OnBrakeDown and OnBrakeUp loop over whatever this array holds.
        if(usedCar.name == "charger")
        {
            brakingLights = new GameObject [1];
            brakingLights[ 0 ] = usedCar.transform.FindChild("caroserie").FindChild("brakeLights").FindChild("brake1").gameObject;
        }
        else
        {
            brakingLights = new GameObject [2];
            brakingLights[ 0 ] = usedCar.transform.FindChild("caroserie").FindChild("brakeLights").FindChild("brake1").gameObject;
            brakingLights[ 1 ] = usedCar.transform.FindChild("caroserie").FindChild("brakeLights").FindChild("brake2").gameObject;
        }

        // Destroys every car-tagged object except the chosen one, leaving a single drivable model
        // in the scene.
        allCars = GameObject.FindGameObjectsWithTag("car");
        
        for(int i = 0; i < allCars.Length; i++)
        {
            if(allCars[ i ] != usedCar)
                Destroy(allCars[ i ]);
        }
        umbra = usedCar.transform.FindChild("umbra").gameObject;
        speed = 0;
        // Endless and free ride start the clock at 0 and TimeHandle counts it up; time trial
        // starts at 120 seconds and counts it down.
        if(PlayerPrefs.GetString("gameMode", "freeRide") == "endless")
            timeToFinish = 0;
        else
            if(PlayerPrefs.GetString("gameMode", "freeRide") == "freeRide")
                timeToFinish = 0;
            else
                if(PlayerPrefs.GetString("gameMode", "freeRide") == "timeTrial")
                    timeToFinish = 2 * 60;
        timeText = (GameObject.Find("timeText").GetComponent(typeof(Text)) as Text);
        (GameObject.Find("timeText").GetComponent(typeof(Text)) as Text).enabled = true;
        // Accelerometer mode hides the left and right button images and moves the brake button's
        // anchors; buttons mode places the brake at other anchors.
        if(PlayerPrefs.GetString("controllerMode", "accelerometer") == "accelerometer")
        {
            (GameObject.Find("frana").GetComponent(typeof(RectTransform)) as RectTransform).anchorMin = new Vector2 (0.09844945f, 0.1453227f);
            (GameObject.Find("frana").GetComponent(typeof(RectTransform)) as RectTransform).anchorMax = new Vector2 (0.1675739f, 0.2775226f);
            EnableObject("left", false);
            EnableObject("right", false);
        }
        else
            if(PlayerPrefs.GetString("controllerMode", "accelerometer") == "buttons")
            {
                (GameObject.Find("frana").GetComponent(typeof(RectTransform)) as RectTransform).anchorMin = new Vector2 (0.733962f, 0.1329655f);
                (GameObject.Find("frana").GetComponent(typeof(RectTransform)) as RectTransform).anchorMax = new Vector2 (0.8030865f, 0.2651654f);
            }
        // Top speed depends on the saved model name; with a name matching none of the three
        // branches, maxSpeed keeps its initial 0.
        if(PlayerPrefs.GetString("car", "charger") == "charger")
        {
            maxSpeed = 130;
        }
        else
            if(PlayerPrefs.GetString("car") == "mercedes")
            {
                maxSpeed = 165;
            }
            else
                if(PlayerPrefs.GetString("car") == "lambo")
                {
                    maxSpeed = 200;
                }
    }

    /// <summary>
    /// Engine pitch follows speed relative to top speed: 65 of 130 gives 0.5 + 0.3 = 0.8. The step
    /// order matters. CarEngine sets speed before CarSteering scales input by it. HandleUmbra
    /// mirrors this frame's steering. CarLimits clamps the position after steering has moved it.
    /// </summary>
    public virtual void Update()
    {
        (GetComponent(typeof(AudioSource)) as AudioSource).pitch = speed / maxSpeed + 0.3f;
        CarEngine();
        CarSteering();
        GameOverCheck();
        HandleUmbra();
        CarLimits();
        CalculateDistance();
        CrackedWindow();
        TimeHandle();
    }

    /// <summary>
    /// Sideways bounds for world z, enforced by CarLimits.
    /// </summary>
    public virtual void InitializeVariables()
    {
        minLimit = -47.04f;
        maxLimit = -42.176f;
    }

    /// <summary>
    /// Formats the clock as minutes:seconds. For example, 95 seconds shows "1:35".
    /// </summary>
    public virtual void TimeHandle()
    {
        if(PlayerPrefs.GetString("gameMode", "freeRide") == "timeTrial")
        {
            // The floor of 0.1 keeps the countdown from reaching zero or going negative.
            timeToFinish = timeToFinish - Time.deltaTime;
            timeToFinish = Mathf.Max(timeToFinish, 0.1f);
        }
        else
            timeToFinish = timeToFinish + Time.deltaTime;
        string seconds = null;
        // Single-digit seconds get a leading zero, so 7.2 shows "07".
        if(timeToFinish % 60 >= 10)
            seconds = (timeToFinish % 60).ToString("F0");
        else
            seconds = "0" + (timeToFinish % 60).ToString("F0");
        // Minutes are taken as ceiling minus one: 95 / 60 = 1.58, the ceiling is 2, and 2 - 1 = 1.
        timeText.text = (Mathf.CeilToInt(timeToFinish / 60) - 1).ToString("F0") + ":" + seconds;
    }

    /// <summary>
    /// Button steering is -1, 0 or 1. CarSteering eases buttonsSteering toward it, so releasing a
    /// button straightens the car gradually.
    /// </summary>
    public virtual void OnLeftDown()
    {
        steeringFromButtons = -1;
    }

    public virtual void OnLeftUp()
    {
        steeringFromButtons = 0;
    }

    public virtual void OnRightDown()
    {
        steeringFromButtons = 1;
    }

    public virtual void OnRightUp()
    {
        steeringFromButtons = 0;
    }

    public virtual void OnAccelerateDown()
    {
        accelerating = true;
    }

    public virtual void OnAccelerateUp()
    {
        accelerating = false;
    }

    /// <summary>
    /// Braking only slows the car in CarEngine when the accelerate flag is off. The lights switch
    /// material regardless.
    /// </summary>
    public virtual void OnBrakeDown()
    {
        braking = true;
        for(int i = 0; i < brakingLights.Length; i++)
            brakingLights[ i ].GetComponent<Renderer>().material = activeBrakingLight;
    }

    public virtual void OnBrakeUp()
    {
        braking = false;
        for(int i = 0; i < brakingLights.Length; i++)
            brakingLights[ i ].GetComponent<Renderer>().material = idleBrakingLight;
    }

    /// <summary>
    /// A fast crash sets crackedAlpha to 1; it falls 0.5 per second, so the overlay fades out in
    /// about two seconds.
    /// </summary>
    public virtual void CrackedWindow()
    {
        if(crackedAlpha > 0)
        {
            crackedAlpha -= 0.5f * Time.deltaTime;
            Color color = crackedWindow.color;
            color.a = crackedAlpha;
            crackedWindow.color = color;
        }
    }

    /// <summary>
    /// Distance is the x travelled divided by 5: a start of 0 and x of -500 give 100. It stops
    /// updating once gameOver is set, so the cash payout uses the final value.
    /// </summary>
    public virtual void CalculateDistance()
    {
        if(!gameOver)
            runDistance = (startPosition - usedCar.transform.position.x) / 5;
        distanceText.text = runDistance.ToString("F0");
    }

    /// <summary>
    /// Every input is multiplied by speed * 0.001, so a stopped car cannot turn. A full axis at
    /// speed 100 gives 0.1 per frame.
    /// </summary>
    public virtual void CarSteering()
    {
        buttonsSteering = Mathf.Lerp(buttonsSteering, steeringFromButtons, Time.deltaTime * 2);
        steering = Input.GetAxis("Horizontal") * speed * 0.001f;
        if(controlMode == "accelerometer")
            steering += Input.acceleration.x * speed * 0.001f;
        steering += buttonsSteering * speed * 0.001f;
        // The z change moves the car sideways, and the yaw change turns its heading.
        Vector3 position = usedCar.transform.position;
        position.z = usedCar.transform.position.z + steering;
        usedCar.transform.position = position;
        position = usedCar.transform.position;
        position.z = usedCar.transform.position.z + steering;
        usedCar.transform.position = position;
        Vector3 angles = usedCar.transform.localEulerAngles;
        angles.y = usedCar.transform.localEulerAngles.y + steering;
        usedCar.transform.localEulerAngles = angles;
        angles = usedCar.transform.localEulerAngles;
        // Body roll leans against the turn, scaled by 100: steering 0.1 gives -10 degrees.
        angles.z = -steering * 100;
        usedCar.transform.localEulerAngles = angles;
    }

    /// <summary>
    /// Accelerating takes priority over braking. While accelerating with allowedToAccelerate false,
    /// speed and body tilt are left unchanged, but the car still moves by its current speed.
    /// </summary>
    public virtual void CarEngine()
    {
        if(accelerating)
        {
            if(allowedToAccelerate)
            {
                // Eases toward maxSpeed at deltaTime * 0.5. From 0 toward 130 with deltaTime 0.02,
                // the first frame gives 1.3; speed approaches the maximum without passing it.
                speed = Mathf.Lerp(speed, maxSpeed, Time.deltaTime * 0.5f);
                // Each model tilts its body child on a different axis and angle; the default model
                // uses z, the others use x.
                if(usedCar.name == "lambo")
                {
                    Vector3 bodyAngles = usedCar.transform.FindChild("caroserie").transform.localEulerAngles;
                    bodyAngles.x = Mathf.LerpAngle(usedCar.transform.FindChild("caroserie").transform.localEulerAngles.x, 355, 2 * Time.deltaTime);
                    usedCar.transform.FindChild("caroserie").transform.localEulerAngles = bodyAngles;
                }
                else
                {
                    if(usedCar.name == "mercedes")
                    {
                        Vector3 bodyAngles = usedCar.transform.FindChild("caroserie").transform.localEulerAngles;
                        bodyAngles.x = Mathf.LerpAngle(usedCar.transform.FindChild("caroserie").transform.localEulerAngles.x, 5, 2 * Time.deltaTime);
                        usedCar.transform.FindChild("caroserie").transform.localEulerAngles = bodyAngles;
                    }
                    else
                    {
                        if(usedCar.name == "charger")
                        {
                            Vector3 bodyAngles = usedCar.transform.FindChild("caroserie").transform.localEulerAngles;
                            bodyAngles.z = Mathf.LerpAngle(usedCar.transform.FindChild("caroserie").transform.localEulerAngles.z, 355, 2 * Time.deltaTime);
                            usedCar.transform.FindChild("caroserie").transform.localEulerAngles = bodyAngles;
                        }
                    }
                }
            }
        }
        else
        {
            if(braking)
            {
                // Braking eases toward 0 at the full deltaTime rate, twice the rate used for
                // accelerating and coasting.
                speed = Mathf.Lerp(speed, 0, Time.deltaTime);
                if(usedCar.name == "lambo")
                {
                    Vector3 bodyAngles = usedCar.transform.FindChild("caroserie").transform.localEulerAngles;
                    bodyAngles.x = Mathf.LerpAngle(usedCar.transform.FindChild("caroserie").transform.localEulerAngles.x, 2, 2 * Time.deltaTime);
                    usedCar.transform.FindChild("caroserie").transform.localEulerAngles = bodyAngles;
                }
                else
                {
                    if(usedCar.name == "mercedes")
                    {
                        Vector3 bodyAngles = usedCar.transform.FindChild("caroserie").transform.localEulerAngles;
                        bodyAngles.x = Mathf.LerpAngle(usedCar.transform.FindChild("caroserie").transform.localEulerAngles.x, 358, 2 * Time.deltaTime);
                        usedCar.transform.FindChild("caroserie").transform.localEulerAngles = bodyAngles;
                    }
                    else
                    {
                        if(usedCar.name == "charger")
                        {
                            Vector3 bodyAngles = usedCar.transform.FindChild("caroserie").transform.localEulerAngles;
                            bodyAngles.z = Mathf.LerpAngle(usedCar.transform.FindChild("caroserie").transform.localEulerAngles.z, 2, 2 * Time.deltaTime);
                            usedCar.transform.FindChild("caroserie").transform.localEulerAngles = bodyAngles;
                        }
                    }
                }
            }
            else
            {
                // Coasting eases speed toward minSpeed and relaxes both body angles back to 0.
                speed = Mathf.Lerp(speed, minSpeed, Time.deltaTime * 0.5f);
                Vector3 bodyAngles = usedCar.transform.FindChild("caroserie").transform.localEulerAngles;
                bodyAngles.x = Mathf.LerpAngle(usedCar.transform.FindChild("caroserie").transform.localEulerAngles.x, 0, 2 * Time.deltaTime);
                usedCar.transform.FindChild("caroserie").transform.localEulerAngles = bodyAngles;
                bodyAngles = usedCar.transform.FindChild("caroserie").transform.localEulerAngles;
                bodyAngles.z = Mathf.LerpAngle(usedCar.transform.FindChild("caroserie").transform.localEulerAngles.z, 0, 2 * Time.deltaTime);
                usedCar.transform.FindChild("caroserie").transform.localEulerAngles = bodyAngles;
            }
        }
        // Moves speed * 0.008 units along local z each frame; at yaw 270 that is world -x.
        usedCar.transform.Translate(0, 0, speed * 0.008f);
        speedText.text = speed.ToString("F0");
    }

    /// <summary>
    /// The once flag makes the game-over image and cash payout happen a single time. After 2
    /// seconds the final scene loads.
    /// </summary>
    public virtual void GameOverCheck()
    {
        if(gameOver)
        {
            if(once)
            {
                timeAfterGameOver = 2;
                gameOverImage.enabled = true;
                once = false;
                // Adds the frozen run distance to the saved cash and writes it to disk
                // immediately.
                PlayerPrefs.SetFloat("cash", PlayerPrefs.GetFloat("cash") + runDistance);
                PlayerPrefs.Save();
            }
            if(timeAfterGameOver > 0)
                timeAfterGameOver -= Time.deltaTime;
            else
                Application.LoadLevel("final");
        }
    }

    /// <summary>
    /// The shadow rolls by +steering * 100, the opposite sign of the body roll set in CarSteering.
    /// </summary>
    public virtual void HandleUmbra()
    {
        Vector3 angles = umbra.transform.localEulerAngles;
        angles.z = steering * 100;
        umbra.transform.localEulerAngles = angles;
    }

    /// <summary>
    /// Toggles only the Image component of the named object, not the object itself.
    /// </summary>
    public virtual void EnableObject(string name, bool state)
    {
        (GameObject.Find(name).GetComponent(typeof(Image)) as Image).enabled = state;
    }

    /// <summary>
    /// Clamps z between the bounds. Example: at z -44, maxLimit - z is 1.824, which is under 2, so
    /// heading snaps to 270. At -44.6 both gaps exceed 2 and the heading is kept.
    /// </summary>
    public virtual void CarLimits()
    {
        Vector3 position = usedCar.transform.position;
        position.z = Mathf.Clamp(usedCar.transform.position.z, minLimit, maxLimit);
        usedCar.transform.position = position;
        // Within 2 units of either edge, yaw resets to 270 so the car points straight down the
        // road instead of steering off.
        if(maxLimit - usedCar.transform.position.z < 2 || usedCar.transform.position.z - minLimit < 2)
        {
            Vector3 angles = usedCar.transform.localEulerAngles;
            angles.y = 270;
            usedCar.transform.localEulerAngles = angles;
        }
    }
}
