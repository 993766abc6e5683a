using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An object that a find quest asks the player to click.
/// </summary>
public abstract class ObjectFindObject : MonoBehaviour
{
    public Button button;

    public abstract void Init(bool used);

    public abstract void SetClicked();
}
