// Stand-in for Unity's standard-asset Blur image effect: an empty component, as no rendering runs here.
namespace UnityStandardAssets.ImageEffects
{
    public class Blur : UnityEngine.MonoBehaviour { }
}
