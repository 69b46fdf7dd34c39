/*
 * Adds up frame time and destroys its GameObject once destroyTime seconds, five by default, have
 * passed.
 */
using UnityEngine;

public class destroyAfter : MonoBehaviour
{
    private float timer;
    public float destroyTime = 5.0f;

    void Update()
    {
        timer += Time.deltaTime;

        if (destroyTime <= timer)
        {
            Object.Destroy(gameObject);
        }
    }
}
