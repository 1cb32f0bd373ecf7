/*
 * Recycles a map segment. Once it lies more than 1000 units behind the car on +x, it jumps 1945.3
 * toward -x. For example, x 1000 with the car at 0 becomes -945.3.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MoveMap : MonoBehaviour
{
    public GameObject car = null;

    public virtual void Start()
    {
        car = (GameObject.Find("carControl").GetComponent(typeof(Car)) as Car).usedCar;
    }

    public virtual void Update()
    {
        if(transform.position.x - car.transform.position.x > 1000)
        {
            Vector3 position = transform.position;
            position.x = transform.position.x - 1945.3f;
            transform.position = position;
        }
    }
}
