// Replaces the third-party UI fade asset's FadeImage: a Graphic holding the cutout range and mask texture, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

public class FadeImage : Graphic
{
    Texture maskTexture;

    public float Range { get; set; }

    public Texture GetMaskTexture => maskTexture;

    public void UpdateMaskTexture(Texture texture) { maskTexture = texture; }
}
