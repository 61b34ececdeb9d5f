/*
 * Outlines a block region in the editor as a yellow wire box whose bottom edge sits at this
 * object's position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlockScript : MonoBehaviour
{
    public float height = 1;

    private float width;
    private void Awake()
    {
        var verticalSize = Camera.main.orthographicSize * 2f;
        // World width of the orthographic view: size 5 on a 1920x1080 screen gives 10 * 1920 /
        // 1080 ≈ 17.8.
        width = verticalSize * Screen.width / Screen.height;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position + Vector3.up * height / 2, new Vector3(width, height, 1));
    }
}
