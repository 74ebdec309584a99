/*
 * Turns a sprite outline on through the renderer's material property block, and keeps its color in
 * sync every frame. This also runs in the editor, because the class has ExecuteInEditMode. It sets
 * "_Outline" to 1 while enabled and to 0 on disable.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteOutline : MonoBehaviour {
    public Color color = Color.white;

    SpriteRenderer spriteRenderer;

    void OnEnable() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        UpdateOutline(true);
    }

    void OnDisable() {

        UpdateOutline(false);
    }

    // Update is called once per frame
    void Update() {
        UpdateOutline(true);
    }

    void UpdateOutline(bool outline) {
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
        // The current block is read first so that other per-renderer properties survive the
        // overwrite.
        spriteRenderer.GetPropertyBlock(mpb);
        mpb.SetFloat("_Outline", outline ? 1f : 0);
        mpb.SetColor("_OutlineColor", color);
        spriteRenderer.SetPropertyBlock(mpb);
    }
}
