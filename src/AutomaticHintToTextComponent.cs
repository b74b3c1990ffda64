/*
 * Fills this object's Text with the prefix plus a random hint, VR-only if ignoreNonVrHints is set,
 * then removes this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutomaticHintToTextComponent : MonoBehaviour
{

    public bool      ignoreNonVrHints            = false;
    public string    prefix                      = string.Empty;

    void Start()
    {
        Hints hint = new Hints();
        if(ignoreNonVrHints)
            this.GetComponent<Text>().text = prefix + hint.GetRandomHintVR();
        else
            this.GetComponent<Text>().text = prefix + hint.GetRandomHint();

        Destroy(this);
    }
}
