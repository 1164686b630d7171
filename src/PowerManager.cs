using UnityEngine;

// whether a power is active; the power deactivations clear it
public class PowerManager : MonoBehaviour
{
	/// <summary>
	/// a bool field, so false until a power sets it
	/// </summary>
	public bool isPowerActive;
}
