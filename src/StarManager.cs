using UnityEngine;

/// <summary>
/// The rate prompt's stars: a click lights a star and those before it, a second click dims from it.
/// </summary>
public class StarManager : MonoBehaviour
{
	public RateStar[] stars;

	private int maxStar;

	public int MaxStar
	{
		get { return maxStar; }
	}

	public void OnHoverActive(int index)
	{
		maxStar = index + 1;
		UpdateStars();
	}

	public void OnHoverDeactive(int index)
	{
		maxStar = index;
		UpdateStars();
	}

	private void UpdateStars()
	{
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetState(i < maxStar);
		}
	}
}
