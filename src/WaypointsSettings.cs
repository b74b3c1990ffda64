using UnityEngine;

public class WaypointsSettings : MonoBehaviour
{
	public bool wait;
	public bool destroy;
	public float waitTime = 10f;

	public bool randomWaitTime = true;
	public float waitTimeMin = 5f;
	public float waitTimeMax = 20f;
	
	public bool GetWait()
	{
		return wait;
	}

	public float GetWaitTime()
	{
		if (randomWaitTime)
		{
			// The float Range includes both ends. With 5 and 20 the result lies between 5 and 20.
			return Random.Range(waitTimeMin, waitTimeMax);
		}
		return waitTime;
	}
	
	public bool GetDestroy()
	{
		return destroy;
	}
}
