/*
 * Keeps the toggle's label and GameManager's team in step with the toggle, with on meaning Couples
 * and off meaning Singles.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamToggleScript : MonoBehaviour
{
    private Toggle toggle;
    private Text toggleText;

	// Use this for initialization
	private void Start ()
    {
        toggle = GetComponent<Toggle>();
        toggleText = GetComponentInChildren<Text>();

        toggle.onValueChanged.AddListener((bool isOn) =>
        {
            ToggleValueChanged(toggle);
        });
        // This runs once at start so the label and team match the toggle's initial state before
        // any change is made.
        ToggleValueChanged(toggle);
    }

    private void ToggleValueChanged(Toggle changedToggle)
    {
        toggleText.text = Translator.LocalizeKey(toggle.isOn ? "teamCouples" : "teamSingles");
        Singleton<GameManager>.Instance.SetTeam(toggle.isOn ? GameManager.Team.Couples : GameManager.Team.Singles);
    }
}
