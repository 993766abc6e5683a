/*
 * Plain data for the level game: dot angle, level objects, current circle and level number.
 */
using UnityEngine;

public class ModelZedo : MonoBehaviour
{
    public float TotalAngleOfDot;
    public GameObject currentLevelItemsObject;
    public GameObject currentCircle;
    public int currrentNumberOfLevel;
}
