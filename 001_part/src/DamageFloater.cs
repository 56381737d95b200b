using UnityEngine;

/// <summary>
/// Floating damage text: drifts up toward a point 300 units above its start, fades during the
/// last quarter of its duration and is destroyed at its end.
/// </summary>
public class DamageFloater : MonoBehaviour
{
    public float duration;

    public UILabel label;
    private float t;
    public float speed = 60f;
    private Vector3 endPoint;
    
    public void Init()
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
        endPoint = transform.localPosition + new Vector3(0, 300, 0);
    }

    private void Update()
    {
        t += Time.deltaTime;
        // Lerps from the current position each frame, so it eases out and never quite reaches
        // endPoint.
        transform.localPosition = Vector3.Lerp(transform.localPosition, endPoint, Time.deltaTime);
        if (t > duration * 0.75f)
        {
            float newAlpha = Mathf.Lerp(label.alpha, 0f, Time.deltaTime * 10f);
            label.alpha = newAlpha;
        }
        if (t > duration)
        {
            Destroy(gameObject);
        }
    }
}
