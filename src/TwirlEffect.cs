/*
 * Passes each rendered frame, with the set angle, center and radius, through the inherited
 * material to the shared distortion routine, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode, AddComponentMenu("Image Effects/Twirl")]
public class TwirlEffect : ImageEffectBase {
	public Vector2 radius = new Vector2(0.3f, 0.3f);
	public float angle = 50;
	public Vector2 center = new Vector2(0.5f, 0.5f);

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
	}
}
