/*
 * One compass marker with a world position and a name, shown through a main element and left and
 * right clones that share its name and sprite. Init sets it up with an optional lifetime, Update
 * destroys it once that lifetime runs out, and GetAlpha fades it out by horizontal offset.
 */
using UnityEngine;

public class CompassWaypoint : MonoBehaviour
{
    /// <summary>
    /// Recomputed on every read from the local player's camera; if the camera is at the waypoint
    /// position, Unity's normalized returns a zero vector.
    /// </summary>
    public Vector3 direction => (position - Player.localPlayer.CameraTransform.position).normalized;
    public string waypointName;

    public WaypointUI mainElement, leftClone, rightClone;
    public RectTransform rectTransform;

    public bool hasDuration;
    public float duration, timeElapsed;

    public Vector3 position;

    public void Init(Vector3 position, string waypointName, Sprite sprite = null, bool hasDuration = false, float duration = 0f)
    {
        this.position = position;
        this.waypointName = waypointName;
        // The name is always shown; without a sprite the elements keep the sprite they have.
        mainElement.nameText.text = leftClone.nameText.text = rightClone.nameText.text = waypointName;
        If.IsNotNull(sprite, () => mainElement.Set(waypointName, sprite));
        If.IsNotNull(sprite, () => leftClone.Set(waypointName, sprite));
        If.IsNotNull(sprite, () => rightClone.Set(waypointName, sprite));
        this.hasDuration = hasDuration;
        this.duration = duration;
    }

    public void Update()
    {
        // Example: with duration 3, the object is destroyed on the first frame where the summed
        // deltaTime reaches 3. Without hasDuration it stays until something else destroys it.
        if (hasDuration)
        {
            timeElapsed += Time.deltaTime;
            if (timeElapsed >= duration) Destroy(gameObject);
        }
    }

    public float GetAlpha(float xPos)
    {
        // Alpha is 1 at x 0, 0.5 at an offset of 64 either way, and 0 at 128 or beyond, because
        // Mathf.Lerp clamps its t to the 0–1 range.
        return Mathf.Lerp(1f, 0f, Mathf.Abs(xPos) / 128f);
    }
}
