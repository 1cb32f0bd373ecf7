/*
 * Every frame clamps this object's world z to the limits Start sets, which override any inspector
 * values, so z 400 becomes 397.2. Trigger and collision contacts are only printed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class keepCarOnRoad : MonoBehaviour
{
    public float limitRight;
    public float limitLeft;

    // Use this for initialization
    public void Start()
    {
        limitRight = 397.2f;
        limitLeft = 263.5f;
    }

    // Update is called once per frame
    public void Update()
    {
        float clampZ = Mathf.Clamp(transform.position.z, limitLeft, limitRight);
        transform.position = new Vector3(transform.position.x, transform.position.y, clampZ);
    }

    public void OnTriggerEnter(Collider col)
    {
        print(col.name);
    }
    public void OnCollisionEnter(Collision col)
    {
        print(col.gameObject.tag);
    }
}
