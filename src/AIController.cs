using UnityEngine;

/// <summary>
/// Steers a player in automated tests. Only a field type of GameIsPossibleTestScript, which calls
/// nothing on it.
/// </summary>
public class AIController : MonoBehaviour
{
}
