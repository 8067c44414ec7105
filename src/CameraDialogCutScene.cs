using UnityEngine;

/// <summary>
/// Short camera shots: the camera moves to the viewpoint nearest to it around the target and looks
/// at it, through CameraController's pointTo calls. A permanent shot stays until the camera is
/// pointed back; the other returns by itself.
/// </summary>
public class CameraDialogCutScene {

	/// <summary>
	/// Viewpoints around a single object, every 45 degrees.
	/// </summary>
	private const int viewPointsCount = 8;

	private const float viewHeight = 1.5f;

	/// <summary>
	/// A dialog shot: the hero and the target side by side, seen from across the line between them.
	/// </summary>
	public static void pointToNearestPoint(Transform pTarget, bool isPermanent, float pDistance)
	{
		Transform hero = Singleton<InputController>.Instance.selectedPlayer.transform;
		Vector3 middle = (hero.position + pTarget.position) / 2;
		Vector3 across = Vector3.Cross(pTarget.position - hero.position, Vector3.up).normalized;
		if (across == Vector3.zero)
		{
			across = Vector3.forward;
		}
		float distance = pDistance + Vector3.Distance(hero.position, pTarget.position);
		Vector3[] viewPoints = {
			middle + across * distance + Vector3.up * viewHeight,
			middle - across * distance + Vector3.up * viewHeight
		};
		pointToNearest(viewPoints, middle + Vector3.up, isPermanent);
	}

	public static void pointToNearestPointForSingleObject(Transform pTarget, bool isPermanent, float pDistance)
	{
		Vector3[] viewPoints = new Vector3[viewPointsCount];
		for (int i = 0; i < viewPointsCount; i++)
		{
			Vector3 direction = Quaternion.Euler(0, i * 360f / viewPointsCount, 0) * Vector3.forward;
			viewPoints[i] = pTarget.position + direction * pDistance + Vector3.up * viewHeight;
		}
		pointToNearest(viewPoints, pTarget.position + Vector3.up, isPermanent);
	}

	private static void pointToNearest(Vector3[] pViewPoints, Vector3 pLookAt, bool isPermanent)
	{
		CameraController cameraController = Singleton<CameraController>.Instance;
		Vector3 nearest = pViewPoints[0];
		foreach (Vector3 viewPoint in pViewPoints)
		{
			if (Vector3.Distance(viewPoint, cameraController.transform.position) < Vector3.Distance(nearest, cameraController.transform.position))
			{
				nearest = viewPoint;
			}
		}
		Vector3 rotation = cameraController.getCameraLookAt(nearest, pLookAt);
		if (isPermanent)
		{
			cameraController.pointToPermenant(nearest, rotation);
		}
		else
		{
			cameraController.pointTo(nearest, rotation);
		}
	}
}
