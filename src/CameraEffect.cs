using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カメラエフェクトマテリアル
/// RGBAで色を変える
/// </summary>
[ExecuteInEditMode]
public class CameraEffect : MonoBehaviour
{
    /// <summary>
    /// カメラエフェクトマテリアル
    /// </summary>
    public Material _material;

    /// <summary>
    /// メインカメラ
    /// </summary>
    /// <param name="source">レンダリング</param>
    /// <param name="dest">レンダリング情報</param>
    void OnRenderImage(RenderTexture source, RenderTexture dest)
    {
        // Every rendered frame of this camera is passed through the material, also in edit mode.
        Graphics.Blit(source, dest, _material);
    }
}
