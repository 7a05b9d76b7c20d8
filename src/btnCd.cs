using UnityEngine;

/// <summary>
/// The cooldown overlay under an ability's button.
/// </summary>
public class btnCd : MonoBehaviour
{
}
