/*
 * Garage screen for choosing one of three car models shown as sprites. carNumber (1 to 3) changes
 * with horizontal swipes or two buttons. Each change calls ChangeCar, which swaps the sprite and
 * sets the lock overlay, buy and select buttons from the saved car name and the cash versus two
 * prices. OnSelect saves the model name and loads the mode scene; OnBuy saves it and refreshes the
 * screen. Car reads the same "car" pref in the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public partial class carControl : MonoBehaviour
{
    public int carNumber = 0;
    public Sprite[] carImages = null;
    public float alpha = 0;
    public Image lockedImage = null;
    public Sprite priceMercedes = null;
    public Sprite priceLambo = null;
    public GameObject buyButton = null;
    public GameObject selectButton = null;
    public float mercedesValue = 0;
    public float lamboValue = 0;
    public float delta = 0;

    public virtual void Start()
    {
        // Cash needed to unlock models 2 and 3.
        mercedesValue = 15000;
        lamboValue = 35000;
        lockedImage = (GameObject.Find("locked").GetComponent(typeof(Image)) as Image);
        buyButton = GameObject.Find("buyButton");
        selectButton = GameObject.Find("selectButton");
        // The garage always opens on model 1, whatever car was saved.
        carNumber = 1;
        ChangeCar();
        (GameObject.Find("cash").GetComponent(typeof(Text)) as Text).text = PlayerPrefs.GetFloat("cash").ToString("F0");
    }

    public virtual void Update()
    {
        Touch[] touches = Input.touches;
        // Only single-finger touches count. delta keeps the last nonzero horizontal move, so a
        // finger that stops before lifting still counts as a swipe.
        if(Input.touchCount == 1)
        {
            for(int i = 0; i < Input.touchCount; i++)
            {
                if(Input.GetTouch(i).deltaPosition.x != 0)
                    delta = Input.GetTouch(i).deltaPosition.x;
                // On lift, a rightward swipe (positive delta) goes to the lower-numbered model and
                // a leftward one to the higher. The checks keep carNumber within 1 to 3.
                if(Input.GetTouch(i).phase == TouchPhase.Ended)
                    if(delta > 0)
                    {
                        if(carNumber > 1)
                        {
                            carNumber--;
                            ChangeCar();
                        }
                    }
                    else
                        if(delta < 0)
                        {
                            if(carNumber < 3)
                            {
                                carNumber++;
                                ChangeCar();
                            }
                        }
                // Clearing delta on lift means a tap without movement changes nothing.
                if(Input.GetTouch(i).phase == TouchPhase.Ended)
                    delta = 0;
            }
        }
    }

    /// <summary>
    /// OnNext moves to the lower-numbered model and OnPrev to the higher; both refresh the screen
    /// even at the ends.
    /// </summary>
    public virtual void OnNext()
    {
        if(carNumber > 1)
            carNumber--;
        ChangeCar();
    }

    public virtual void OnPrev()
    {
        if(carNumber < 3)
            carNumber++;
        ChangeCar();
    }

    /// <summary>
    /// The sprite index is carNumber - 1, so carImages needs at least three entries.
    /// </summary>
    public virtual void ChangeCar()
    {
        (GameObject.Find("car").GetComponent(typeof(Image)) as Image).sprite = carImages[ carNumber - 1 ];
        if(carNumber == 1)
        {
            lockedImage.enabled = false;
            EnableObject("buyButton", false);
            EnableObject("selectButton", true);
        }
        else
            if(carNumber == 2)
            {
                lockedImage.enabled = true;
                // Select is shown for model 2 only when the saved car is the second or third model
                // name.
                if(PlayerPrefs.GetString("car", "charger") == "charger")
                    EnableObject("selectButton", false);
                else
                    if(PlayerPrefs.GetString("car", "charger") == "mercedes" || PlayerPrefs.GetString("car", "charger") == "lambo")
                        EnableObject("selectButton", true);
                // Without saved cash the check assumes 10000. For example, 12000 is under 15000,
                // so the price sprite stays and buy is hidden; 20000 unlocks the overlay and shows
                // buy.
                if(PlayerPrefs.GetFloat("cash", 10000) < mercedesValue)
                {
                    lockedImage.sprite = priceMercedes;
                    EnableObject("buyButton", false);
                }
                else
                {
                    lockedImage.enabled = false;
                    EnableObject("buyButton", true);
                }
            }
            else
                if(carNumber == 3)
                {
                    lockedImage.enabled = true;
                    lockedImage.sprite = priceLambo;
                    // Model 3 is selectable only when the saved car is its own name.
                    if(PlayerPrefs.GetString("car", "charger") == "charger" || PlayerPrefs.GetString("car", "charger") == "mercedes")
                        EnableObject("selectButton", false);
                    else
                        if(PlayerPrefs.GetString("car", "charger") == "lambo")
                            EnableObject("selectButton", true);
                    if(PlayerPrefs.GetFloat("cash", 10000) < lamboValue)
                    {
                        lockedImage.sprite = priceLambo;
                        EnableObject("buyButton", false);
                    }
                    else
                    {
                        lockedImage.enabled = false;
                        EnableObject("buyButton", true);
                    }
                }
    }

    /// <summary>
    /// Saves the model name matching carNumber, then moves on to the mode scene.
    /// </summary>
    public virtual void OnSelect()
    {
        if(carNumber == 1)
        {
            PlayerPrefs.SetString("car", "charger");
            PlayerPrefs.Save();
        }
        else
            if(carNumber == 2)
            {
                PlayerPrefs.SetString("car", "mercedes");
                PlayerPrefs.Save();
            }
            else
                if(carNumber == 3)
                {
                    PlayerPrefs.SetString("car", "lambo");
                    PlayerPrefs.Save();
                }
        Application.LoadLevel("mode");
    }

    /// <summary>
    /// Saves the same name as OnSelect without leaving the screen. ChangeCar then shows select for
    /// this model because the saved name now matches.
    /// </summary>
    public virtual void OnBuy()
    {
        if(carNumber == 1)
        {
            PlayerPrefs.SetString("car", "charger");
            PlayerPrefs.Save();
        }
        else
            if(carNumber == 2)
            {
                PlayerPrefs.SetString("car", "mercedes");
                PlayerPrefs.Save();
            }
            else
                if(carNumber == 3)
                {
                    PlayerPrefs.SetString("car", "lambo");
                    PlayerPrefs.Save();
                }
        ChangeCar();
    }

    public virtual void EnableObject(string name, bool state)
    {
        (GameObject.Find(name).GetComponent(typeof(Image)) as Image).enabled = state;
    }
}
