/*
 * Init fits trnSpawn to the main camera's frustum. It turns trnSpawn from the first frustum plane,
 * moves it to where a ray meets the "Water" layer, and stretches it toward the next "Cenario" hit,
 * then mirrors the result across x = 0 onto trnDestroy. A ray that misses leaves that step's
 * values unchanged, and an unset transform skips its part.
 */
using UnityEngine;

public class AlignWithCamera : MonoBehaviour {

	public Transform trnSpawn, trnDestroy;

	public void Init()
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

		if (trnSpawn)
		{
			// Unity returns frustum planes in the order left, right, bottom, top, near, far, so
			// planes[0] is the left plane; this turns trnSpawn's up axis onto its normal.
			trnSpawn.rotation = Quaternion.FromToRotation(Vector3.up, planes[0].normal); 
			Vector3 rot = (trnSpawn.rotation * trnSpawn.localRotation).eulerAngles;
			trnSpawn.RotateAround(trnSpawn.position, trnSpawn.up, (rot.x - 360));
			trnSpawn.RotateAround(trnSpawn.position, trnSpawn.forward, -trnSpawn.rotation.eulerAngles.z);

			RaycastHit hit;

			Vector3 nearPlanePoint = -planes[0].normal * planes[0].distance;
			Ray r = new Ray(nearPlanePoint, (nearPlanePoint - Camera.main.transform.position).normalized);
			int aguaMask = LayerMask.GetMask("Water");

			if (Physics.Raycast(r, out hit, 100f, aguaMask))
			{
				Vector3 pos = hit.point;
				// Steps back along forward by pos.z / forward.z, which brings pos.z to exactly 0.
				pos -= trnSpawn.forward * (pos.z / trnSpawn.forward.z);
				pos.y = trnSpawn.position.y;
				trnSpawn.position = pos;
			}

			r = new Ray(trnSpawn.position, trnSpawn.forward);
			int cenarioMask = LayerMask.GetMask("Cenario");
			if (Physics.Raycast(r, out hit, 100f, cenarioMask))
			{

				// Depth becomes twice the hit distance minus 2, so a hit at 10 gives a z scale of
				// 18.
				trnSpawn.localScale = new Vector3(.1f, 1, hit.distance * 2 - 2);

			}

			if (trnDestroy)
			{
				Vector3 pos = trnSpawn.position;
				// Negating x mirrors the spawn across the x = 0 plane; the rotation below negates
				// every Euler angle to match.
				pos.x *= -1;
				trnDestroy.position = pos;
				trnDestroy.rotation = Quaternion.Euler(trnSpawn.rotation.eulerAngles * -1);
				trnDestroy.localScale = trnSpawn.localScale;
			}
		}
	}

}
