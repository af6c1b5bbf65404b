/*
 * Each time it is enabled, activates the assigned button if Unity can check the build and finds it
 * not genuine.
 */
using UnityEngine;

public class StolenGameScript : MonoBehaviour
{
    public GameObject stolenButton;

    private void OnEnable()
    {
        if (Application.genuineCheckAvailable && !Application.genuine)
        {
            stolenButton.SetActive(true);
        }
    }
}
