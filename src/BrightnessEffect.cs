/*
 * Brightness and contrast image effect: on each OnRenderImage call it copies the two fields into
 * the _Brightness and _Contrast properties of mat, then blits source to destination through that
 * material.
 */
using GameCore.UI.ImageEffects;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Custom/Brightness Effect")]
public class BrightnessEffect : CameraImageEffect
{
	[Range(0.0f, 2.0f)]
	public float _Brightness = 1.0f;

	[Range(0.0f, 2.0f)]
	public float _Contrast = 1.0f;
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		mat.SetFloat("_Brightness", _Brightness);
		mat.SetFloat("_Contrast", _Contrast);

		Graphics.Blit (source, destination, mat);
	}

	/// <summary>
	/// The setters assign directly without clamping, so code can set values outside the 0 to 2
	/// inspector slider range; they take effect on the next rendered frame.
	/// </summary>
	public void SetBrightness(float value)
	{
		_Brightness = value;
	}

	public void SetContrast(float value)
	{
		_Contrast = value;
	}
}
