using UnityEngine;

/// <summary>
/// Extends and retracts one blade along its length (its y scale) and, while pulsing, makes its
/// width rise and fall. The blade is drawn only while some of it is out.
/// </summary>
public class BladeBehavior : MonoBehaviour {
    // blade shape
    public float length = 1.0f;
    public float width = 0.1f;

    // animation
    private float extendTime = 0.5f;
    private float pulseDepth = 0.2f;
    private float pulsesPerSecond = 2.0f;

    // state: a blade starts closed and still
    private bool isOpen;
    private bool isPulsing;

    public void Open() {
        this.isOpen = true;
        this.renderer.enabled = true;
    }

    public void Close() {
        this.isOpen = false;
    }

    public void PulseOn() {
        this.isPulsing = true;
    }

    public void PulseOff() {
        this.isPulsing = false;
    }

    private void Update() {
        Vector3 scale = this.transform.localScale;
        // full length in or out over extendTime
        float step = this.length * Time.deltaTime / this.extendTime;
        scale.y = Mathf.Clamp(scale.y + (this.isOpen ? step : -step), 0.0f, this.length);
        // glow pulse swells the width around its resting value
        float swell = this.isPulsing ? this.pulseDepth * Mathf.Sin(2.0f * Mathf.PI * this.pulsesPerSecond * Time.time) : 0.0f;
        scale.x = this.width * (1.0f + swell);
        scale.z = scale.x;
        this.transform.localScale = scale;

        // hide once fully in
        if (scale.y == 0.0f) {
            this.renderer.enabled = false;
        }
    }
}
