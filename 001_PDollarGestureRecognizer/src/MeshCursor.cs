/*
 * Places a sprite brush cursor on a collider tagged "GameObject" under the pointer. Each frame a
 * ray of length 10 is cast from the main camera: through the mouse position on the tablet build,
 * otherwise through kinectGO's world x and y taken as screen pixels. The texture coordinate of the
 * hit, shifted so the UV centre is zero, is added to brushContainer's position; when nothing is
 * hit, the cursor is hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MeshCursor : LocalMonoBehaviour {

    public GameObject brushContainer;
    public RectTransform kinectGO;
	public Transform[] trnMouseHelpers;

	public SpriteRenderer[] brushesCursors { get; private set; }
    public int[] currentHoldersId { get; private set; }
    public SpriteRenderer brushCursor { get; private set; }
    
	void Awake ()
    {
        brushCursor = GetComponentInChildren<SpriteRenderer>();

		// On the tablet build the helper transforms are hidden.
		if (GameController.VersaoTablet)
		{
			for (int i = 0; i < trnMouseHelpers.Length; i++)
            {
                trnMouseHelpers[i].gameObject.SetActive(false);
            }
		}
    }

    void Update ()
    {
        UpdateBrushCursor();
    }

    private void UpdateBrushCursor()
    {
		Vector3 uvWorldPosition = Vector3.zero;
		if (GameController.VersaoTablet)
		{
			if (HitTestUVPosition(ref uvWorldPosition))
            {
                brushCursor.gameObject.SetActive(true);
                brushCursor.transform.position = uvWorldPosition + brushContainer.transform.position;
            }
            else
            {
				brushCursor.gameObject.SetActive(false);
            }
		}
		else
		{
			if (HitTestUVPosition(ref uvWorldPosition))
            {
                brushCursor.gameObject.SetActive(true);
                brushCursor.transform.position = uvWorldPosition + brushContainer.transform.position;
            }
            else
            {
                brushCursor.gameObject.SetActive(false);
            }

            for (int i = 0; i < trnMouseHelpers.Length; i++)
            {
                if (HitTestUVPosition(ref uvWorldPosition, i)) { }
            }
		}
    }

    /// <summary>
    /// Returns true and writes the offset only on a hit against a tagged collider; otherwise
    /// uvWorldPosition keeps its value.
    /// </summary>
    private bool HitTestUVPosition(ref Vector3 uvWorldPosition, int cursor = -1)
    {
        RaycastHit hit;
        Vector3 cursorPos = Vector3.zero;
        Ray cursorRay = new Ray();

		if (GameController.VersaoTablet)
		{
			cursorPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
			cursorRay = Camera.main.ScreenPointToRay(cursorPos);
			
			Debug.DrawRay(cursorRay.origin, cursorRay.direction * 10, Color.blue);
		}
		else
        {
            cursorPos = new Vector3(kinectGO.position.x, kinectGO.position.y, 0);
            cursorRay = Camera.main.ScreenPointToRay(cursorPos);
            
            Debug.DrawRay(cursorRay.origin, cursorRay.direction * 10, Color.blue);
        }

        if (Physics.Raycast(cursorRay, out hit, 10))
        {
            if (hit.collider.CompareTag("GameObject"))
            {
                // Unity fills textureCoord only for MeshCollider hits; other colliders give zero.
                Vector2 pixelUV = new Vector2(hit.textureCoord.x, hit.textureCoord.y);

                // Example: UV (0.75, 0.25) gives an offset of (0.25, -0.25, 0) from
                // brushContainer.
                uvWorldPosition.x = pixelUV.x - 0.5f;
                uvWorldPosition.y = pixelUV.y - 0.5f;
                uvWorldPosition.z = 0.0f;
                return true;
            }
        }

        return false;
    }
}
