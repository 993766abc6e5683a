/*
 * Moves either of two assigned transforms last among its siblings, so it draws on top in UI, or
 * deactivates its own object.
 */
using UnityEngine;
using DG.Tweening;

public class SetAsLastSubling : MonoBehaviour {
    public Transform container1;
    public Transform container2;

	public void SetAsLast1()
    {
        container1.SetAsLastSibling();
    }
    public void SetAsLast2()
    {
        container2.SetAsLastSibling();
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
