using Holoville.HOTween.Path;
using UnityEngine;

public static class BatAI
{
	/// <summary>
	/// The path's length over speed: points (0,0), (3,4), (3,10) at speed 2 take 5.5 s.
	/// </summary>
	public static float CalcDurationByPath(HOPath path, float speed)
	{
		float distance = 0f;
		for (int i = 0; i < path.Points.Length - 1; i++)
		{
			distance += Vector3.Distance(path.Points[i], path.Points[i + 1]);
		}
		return distance / speed;
	}
}
