using UnityEngine;

public class SwypeCamera : MonoBehaviour
{
    public void SwypeToX(float x)
    {
        // Only x changes; y and z are kept.
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }
}
