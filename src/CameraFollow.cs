/*
 * Moves the camera each frame toward the player once the player leaves a dead zone, then clamps
 * the camera to map bounds. Start reads the player transform, the map bounds and the game mode
 * from GameManager and GameContext, so those must be usable when it runs. Update raises the upper
 * Y bound toward a ceiling while the player is high and lowers it again afterwards. It then lerps
 * each axis that is outside its margin and clamps the result. ChangeConfig replaces the resting
 * upper bound and the ceiling that this easing uses.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public Vector2 maxXAndY;
	public Vector2 minXAndY;
	public float xMargin = 1f;
	public float yMargin = 1f;
	public float xSmooth = 8f;
	public float ySmooth = 8f;
	/// <summary>
	/// Holds the camera's Z from Start; only x and y are rewritten each frame, so the depth never
	/// changes.
	/// </summary>
	Vector3 updatedPos = Vector3.zero;
	Transform playerTransform;
	Transform camTransform;
	float targetX;
	float targetY;
	/// <summary>
	/// When false, Update returns at once and the camera stays where it is; Start sets it to true.
	/// </summary>
	public bool allowFlow;
	float distance;
	bool largeScreenSize = true;
    /// <summary>
    /// Resting bounds that the upper Y limit returns to once the player drops low. Start copies
    /// maxXAndY here, and ChangeConfig can replace it.
    /// </summary>
    Vector2 maxXAndYConfig;
    /// <summary>
    /// Ceiling that the upper Y bound may climb to while the player is high.
    /// </summary>
    float maxableY;
    GameMode gameMode;

    void Start()
    {
        playerTransform = GameManager.Instance.PlayerTrans;
        camTransform = transform;
        updatedPos.z = camTransform.position.z;
        allowFlow = true;
        gameMode = GameManager.Instance.gameMode;
        if (gameMode == GameMode.Classic)
        {
            largeScreenSize = GameContext.Instance.largeScreenSize;
            if (largeScreenSize)
            {
                maxXAndY = GameManager.Instance.standarMapMaxXY;
                minXAndY = GameManager.Instance.standarMapMinXY;
            }
            else
            {
                minXAndY = GameManager.Instance.mapMinXY;
                maxXAndY = GameManager.Instance.mapMaxXY;
                maxableY = GameManager.Instance.maxableY;
            }

        }
        else
        {
            maxXAndY = GameManager.Instance.standarMapMaxXY;
            minXAndY = GameManager.Instance.standarMapMinXY;
            maxableY = GameManager.Instance.standarMapMaxXY.y;
        }

        maxXAndYConfig = maxXAndY;
        tk2dCamera tk2dCamera = GetComponent<tk2dCamera>();
        tk2dCamera.camera.backgroundColor = GameManager.Instance.color;
    }

    public void ChangeConfig(Vector2 newMaxXandY, float maxableY)
    {
        this.maxXAndYConfig = newMaxXandY;
        this.maxableY = maxableY;
    }

	bool CheckXMargin()
	{
		return Mathf.Abs (camTransform.position.x - playerTransform.position.x) > xMargin;
	}
	
	bool CheckYMargin()
	{
		return Mathf.Abs (camTransform.position.y - playerTransform.position.y) > yMargin;
	}
	
	void Update()
	{
        if (!allowFlow)
        {
            return;
        }
        targetX = camTransform.position.x;
        targetY = camTransform.position.y;

        if (gameMode == GameMode.Classic)
        {
            // On small screens in Classic mode, the climbing bound applies only while the resting
            // top equals the bottom bound, that is, on a map with no vertical room at rest.
            if (!largeScreenSize && maxXAndYConfig.y == minXAndY.y)
            {
                if (playerTransform.position.y > 3.2f)
                {
                    // The bound grows by deltaTime, one unit per second; at 60 fps it rises about
                    // 0.0167 per frame, so going from 0 to 5 takes about 5 s.
                    if (maxXAndY.y < maxableY)
                        maxXAndY.y += Time.deltaTime;
                    else
                        maxXAndY.y = maxableY;
                }
                else
                {
                    if (maxXAndY.y > maxXAndYConfig.y)
                        maxXAndY.y -= Time.deltaTime;
                    else
                        maxXAndY = maxXAndYConfig;
                }
            }
        }
        else
        {
            if (playerTransform.position.y > 4f)
            {
                if (maxXAndY.y < maxableY)
                    maxXAndY.y += Time.deltaTime;
                else
                    maxXAndY.y = maxableY;
            }
            else
            {
                // Outside Classic mode, the bound eases back down to the lower Y bound rather than
                // to the config value.
                if (maxXAndY.y > minXAndY.y)
                    maxXAndY.y -= Time.deltaTime;
                else
                    maxXAndY.y = minXAndY.y;
            }
        }

        distance = camTransform.position.x - playerTransform.position.x;
        // Nothing moves while the absolute distance is within the margin. The lerp factor is
        // smooth times deltaTime: 8 × 0.016 = 0.128, so the camera closes about 13% of the gap per
        // frame. Lerp clamps factors above 1, so at very low frame rates the camera snaps to the
        // player.
        if (distance > 0 ? distance > xMargin : distance < -xMargin)
            targetX = Mathf.Lerp(camTransform.position.x, playerTransform.position.x, xSmooth * Time.deltaTime);

        distance = camTransform.position.y - playerTransform.position.y;

        if (distance > 0 ? distance > yMargin : distance < -yMargin)
            targetY = Mathf.Lerp(camTransform.position.y, playerTransform.position.y, ySmooth * Time.deltaTime);

        // Clamping runs every frame even when no lerp happened, so a shrinking upper Y bound drags
        // the camera down on its own.
        targetX = targetX < minXAndY.x ? minXAndY.x : targetX > maxXAndY.x ? maxXAndY.x : targetX;
        targetY = targetY < minXAndY.y ? minXAndY.y : targetY > maxXAndY.y ? maxXAndY.y : targetY;

        updatedPos.x = targetX;
        updatedPos.y = targetY;
        camTransform.position = updatedPos;
    }
}
