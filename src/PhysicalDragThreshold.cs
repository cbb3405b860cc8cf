using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Change drag threshold of <see cref="EventSystem"/> to be a consistent physical distance.
/// 
/// Setting drag threshold as a physical distance is better than setting it with pixels, as pixel size depends on device's DPI.
/// </summary>
public class PhysicalDragThreshold : MonoBehaviour
{
	private const float inchToCm = 2.54f;

	[SerializeField]
	private EventSystem eventSystem;

	[SerializeField]
	private float dragThresholdCM = 0.5f;

	private void Start()
	{
		if (eventSystem == null)
		{
			eventSystem = GetComponent<EventSystem>();
		}

		SetDragThreshold();
	}

	private void SetDragThreshold()
	{
		if (eventSystem != null)
		{
			eventSystem.pixelDragThreshold =
				(int)(dragThresholdCM * Screen.dpi / inchToCm);
		}
	}
}
