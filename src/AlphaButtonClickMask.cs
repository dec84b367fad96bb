/*
 * Makes an Image accept UI raycast hits only where its sprite's alpha exceeds 0.1, so clicks on
 * transparent areas pass through. Start checks once that the texture can be read and sets a
 * fallback flag. IsRaycastLocationValid, which the UI raycaster calls, maps the screen point into
 * the sprite's texture UV and samples alpha there.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaButtonClickMask : MonoBehaviour, ICanvasRaycastFilter
{
    protected Image _image;
    /// <summary>
    /// Set only in Start; while true, every raycast location is accepted.
    /// </summary>
    private bool useDefaultRaycasting;

    /// <summary>
    /// Runs once. GetPixels32 throws UnityException when the texture is not readable. A problem,
    /// or an Image with no sprite, is logged, and raycasts then accept the whole rect.
    /// </summary>
    public void Start()
    {
        _image = gameObject.GetComponent<Image>();

        var texture = _image.sprite != null ? _image.sprite.texture : null;

        if (texture != null)
        {
            try
            {
                // The returned pixels are discarded; the call only tests readability.
                texture.GetPixels32();
            }
            catch(UnityException e)
            {
                Debug.LogError(e.Message);
                useDefaultRaycasting = true;
            }
        }
        else
        {
            useDefaultRaycasting = true;
        }

        if(useDefaultRaycasting)
            Debug.LogError("This script need an Image with a readbale Texture2D to work.");
    }


    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (useDefaultRaycasting) return true;

        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_image.rectTransform, sp, eventCamera, out local);

        var pivot = _image.rectTransform.pivot;

        // Local coordinates are measured from the pivot, so adding the pivot gives 0..1 across the
        // rect, e.g. pivot 0.5, width 200, local.x -50 gives 0.25.
        Vector2 normalized = new Vector2(pivot.x + (local.x / _image.rectTransform.rect.width),
                                          pivot.y + (local.y / _image.rectTransform.rect.height));

        // Offsets into the sprite's region of its texture, in texels, before dividing by the
        // texture size to get UV.
        Vector2 uv = new Vector2((_image.sprite.rect.x + normalized.x * _image.sprite.rect.width),
                                 (_image.sprite.rect.y + normalized.y * _image.sprite.rect.height));


        uv.x /= _image.sprite.texture.width;
        uv.y /= _image.sprite.texture.height;

        var pixelColor = _image.sprite.texture.GetPixelBilinear(uv.x, uv.y);
        return pixelColor.a > 0.1f;
    }
}
