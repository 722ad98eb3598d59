using System;
using UnityEngine;

/// <summary>
/// Watches the device's orientation and tells the listeners of OnOrientationChange when it turns.
/// </summary>
public class DeviceChange : MonoBehaviour
{
	public static event Action<DeviceOrientation> OnOrientationChange;

	private DeviceOrientation orientation;

	void Start()
	{
		orientation = Input.deviceOrientation;
	}

	void Update()
	{
		if (Input.deviceOrientation != orientation)
		{
			orientation = Input.deviceOrientation;
			if (OnOrientationChange != null)
			{
				OnOrientationChange(orientation);
			}
		}
	}
}
