/*
 * Writes a quantity as "x N" into every Text paired with the given object type in the
 * inspector-filled texts array; types with no pair are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmyStats : MonoBehaviour
{

    public TextType[] texts;

    // Use this for initialization
    void Start()
    {

    }


    public void Set(EnumTypeOfObject type, int quantity)
    {
        foreach (var t in texts)
        {
            if (t.type == type)
            {
                t.text.text = "x " + quantity.ToString();
            }
        }

    }



    [System.Serializable]
    public class TextType
    {

        public Text text;
        public EnumTypeOfObject type;
    }
}
