/*
 * Handles the player car's trigger hits with traffic. A traffic object at lower x, which is ahead
 * of the car since it drives toward -x, is stopped. The player's speed drops to 3 and acceleration
 * stays blocked until the trigger is left. Above speed 50, the hit also crashes that traffic car,
 * cracks the window and plays a sound. Each hit lowers damage from 100 and updates the damage bar
 * and text; at 0 the game ends.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class carIndividual : MonoBehaviour
{
    public GameObject usedCar = null;
    public float carDamage = 0;
    public Image carDamageImage = null;
    public Text carDamageText = null;
    public AudioClip crashSound = null;

    public virtual void Start()
    {
        carDamage = 100;
        usedCar = (GameObject.Find("carControl").GetComponent(typeof(Car)) as Car).usedCar;
        carDamageImage = (GameObject.Find("carDamage").GetComponent(typeof(Image)) as Image);
        carDamageText = (GameObject.Find("carDamageText").GetComponent(typeof(Text)) as Text);
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if(collider.CompareTag("traffic"))
        {
            if(collider.transform.position.x < transform.position.x)
            {
                // Speed is checked here before it is overwritten to 3 below. Random.Range with int
                // arguments excludes the maximum, so each randomness value is 0 or 1.
                if((GameObject.Find("carControl").GetComponent(typeof(Car)) as Car).speed > 50)
                {
                    (collider.GetComponent(typeof(trafficControl)) as trafficControl).crashed = true;
                    (collider.GetComponent(typeof(trafficControl)) as trafficControl).rotationRandomness = Random.Range(0, 2);
                    (collider.GetComponent(typeof(trafficControl)) as trafficControl).translationRandomness = Random.Range(0, 2);
                    (collider.GetComponent(typeof(trafficControl)) as trafficControl).elapsedTime = 0;
                    (GameObject.Find("carControl").GetComponent(typeof(Car)) as Car).crackedAlpha = 1;
                    GetComponent<AudioSource>().PlayOneShot(crashSound);
                }
                (GameObject.Find("carControl").GetComponent(typeof(Car)) as Car).allowedToAccelerate = false;
                (GameObject.Find("carControl").GetComponent(typeof(Car)) as Car).speed = 3;
                (collider.GetComponent(typeof(trafficControl)) as trafficControl).speed = 0;
                // Both speeds were just set to 3 and 0, so every hit costs (3 + 0) * 7 = 21: 100,
                // 79, 58, 37, 16, then clamped to 0 on the fifth hit.
                carDamage -= ((GameObject.Find("carControl").GetComponent(typeof(Car)) as Car).speed + (collider.GetComponent(typeof(trafficControl)) as trafficControl).speed) * 7;
                carDamage = Mathf.Max(0, carDamage);
                Color color = carDamageImage.color;
                // The green channel follows damage, so 79 sets it to 0.79 and the bar shifts
                // toward red.
                color.g = carDamage / 100;
                carDamageImage.color = color;
                carDamageText.text = carDamage.ToString("F0") + "%";
                if(carDamage == 0)
                    (GameObject.Find("carControl").GetComponent(typeof(Car)) as Car).gameOver = true;
            }
        }
    }

    public virtual void OnTriggerExit(Collider collider)
    {
        // Leaving any traffic trigger re-enables acceleration.
        if(collider.CompareTag("traffic"))
            (GameObject.Find("carControl").GetComponent(typeof(Car)) as Car).allowedToAccelerate = true;
    }
}
