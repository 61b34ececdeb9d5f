/*
 * Animates a renderer's material by moving its _MainTex offset across a grid of _uvTieX by _uvTieY
 * tiles at _fps frames per second, optionally following a custom frame order. Start works out the
 * tile size and frame count. After an initial delay, Update advances a timer by
 * TimeController.Instance.DeltaTime, maps the timer to a tile index, and writes to the material
 * only when that index changes. At the end of each cycle the delay starts again, and a non-looping
 * animation calls the overridable FinishAnimation.
 */
using UnityEngine;

/// <summary>
/// Texture line animator
/// </summary>
public class AnimatedTextureUV : MonoBehaviour
{
    public int numFrames = 0;

    Vector2 _size;
    Renderer _myRenderer;
    /// <summary>
    /// Starts at -1 so the first Update always writes the offset, since no real index is -1.
    /// </summary>
    protected int _lastIndex = -1;
    protected bool finished = false;
    public int _uvTieX = 1;
    public int _uvTieY = 1;
    public int _fps = 10;

    public float delay = 2f;
    public bool loop = true;
    public bool destroyOnFinish = false;

    protected float currentDelay;

    protected float time = 0;

    public int[] order;

    // Use this for initialization

    public virtual void Start()
    {
        // Each tile's share of the texture, for example a 4 by 2 grid gives (0.25, 0.5).
        _size = new Vector2(1f / _uvTieX, 1f / _uvTieY);
        _myRenderer = GetComponent<Renderer>();

        if (_myRenderer == null)
        {
            enabled = false;
        }
        // Zero means every tile in the grid is a frame.
        if (numFrames == 0)
            numFrames = _uvTieX * _uvTieY;

        currentDelay = delay;
        finished = false;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (finished) return;

        // While the delay is still positive the timer does not advance, and the frame shown is
        // order[0] or tile 0.
        currentDelay -= TimeController.Instance.DeltaTime;

        int index = 0;
        if (order != null && order.Length > 0)
        {
            index = order[0];
        }

        if (currentDelay <= 0)
        {
            time += TimeController.Instance.DeltaTime;
            // Calculate index 		
            if (order.Length > 0)
            {
                // With _fps 10 and time 0.35, the step is 3, and with five entries in order the
                // tile shown is order[3].
                int order_index = ((int)(time * _fps)) % order.Length;
                index = order[order_index];
            }
            else
            {
                index = (int)((time * _fps) % numFrames);
            }
        }

        if (index != _lastIndex)
        {
            // Split into horizontal and vertical index
            var uIndex = index % _uvTieX;
            // Tiles are counted row by row: with _uvTieX 4, index 6 is column 2, row 1.
            var vIndex = index / _uvTieX;

            // Build offset
            // v coordinate is the bottom of the image in opengl so we need to invert.
            Vector2 offset = new Vector2(uIndex * _size.x, 1.0f - _size.y - vIndex * _size.y);

            _myRenderer.material.SetTextureOffset("_MainTex", offset);
            _myRenderer.material.SetTextureScale("_MainTex", _size);

            _lastIndex = index;
        }

        // The cycle ends once time * _fps reaches the number of frames, and then the delay and
        // timer restart.
        if ((order.Length > 0 && (time * _fps) >= order.Length) || (order.Length <= 0 && (time * _fps) >= numFrames))
        {
            currentDelay = delay;
            time = 0;

            if (!loop)
            {
                FinishAnimation();
                if (destroyOnFinish)
                {
                    Destroy(this.gameObject);
                }
            }
        }
    }

    protected virtual void FinishAnimation()
    {
        finished = true;
    }
}
