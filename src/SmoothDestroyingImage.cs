using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Once StartDestroying is called, fades its Image out over a second, then destroys its object.
/// </summary>
public class SmoothDestroyingImage : MonoBehaviour
{
    private const float FadeTime = 1.0f;

    private bool _destroying;

    public void StartDestroying()
    {
        _destroying = true;
    }

    void Update()
    {
        if (!_destroying)
            return;

        Image image = GetComponent<Image>();
        Color color = image.color;
        color.a -= Time.deltaTime / FadeTime;
        image.color = color;
        if (color.a <= 0)
        {
            Destroy(gameObject);
        }
    }
}
