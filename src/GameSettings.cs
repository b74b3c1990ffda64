/*
 * On start, destroys every dust object when applyDisableDust is set and the "SettingsDust"
 * preference is 0 (the default of 1 keeps them), then removes itself.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
    public bool applyDisableDust;
    public GameObject[] dusts;

    void Start()
    {
        if (applyDisableDust && PlayerPrefs.GetInt("SettingsDust", 1) == 0)
        {
            foreach (GameObject go in dusts)
            {
                Destroy(go);
            }
        }
        Destroy(gameObject);
    }
}
