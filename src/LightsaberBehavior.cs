using UnityEngine;

/// <summary>
/// Drives a sword with a hilt and two tagged blades: the shown state gates the on state, and
/// keyboard rotation builds up toward a swing sound.
/// </summary>
public class LightsaberBehavior : MonoBehaviour {
    // Audio Clips
    public AudioClip Saberoff;
    public AudioClip Saberon;
    public AudioClip Saberswing1;
    public AudioClip Saberswing2;
    public AudioClip Saberswing3;
    public AudioClip Saberswing4;
    public AudioClip Saberswing5;

    // config props
    private bool isShown;
    private bool bladesShown;
    private float runningRotation;
    private float rotateThreshold;

    // object space names
    private string bladeOneTag = "Blade1";
    private string bladeTwoTag = "Blade2";
    private string hiltTag = "Hilt";

    /// <summary>
    /// Both flags start false so ShowSaber's guard passes and the sword appears switched on at
    /// start.
    /// </summary>
    private void Start() {
        // start in "normal" state
        this.isShown = false;
        this.bladesShown = false;
        this.runningRotation = 0.0f;
        this.rotateThreshold = 90.0f;
        this.ShowSaber();
    }

    private void Update() {
        // keyboard commands
        if (Input.GetKeyDown(KeyCode.A)) {
            this.On();
        }
        if (Input.GetKeyDown(KeyCode.S)) {
            this.Off();
        }
        if (Input.GetKeyDown(KeyCode.G)) {
            this.ShowSaber();
        }
        if (Input.GetKeyDown(KeyCode.H)) {
            this.HideSaber();
        }
        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            this.Rotate(22.5f);
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            this.Rotate(-22.5f);
        }
    }

    // initial display / show saber at start of Section
    public void ShowSaber () {
        // Guard makes repeated show calls no-ops, so the hilt and the on sound are not replayed.
        if (!this.isShown) {
            this.isShown = true;

            // a hide still pending from H must not hide the shown hilt
            this.CancelInvoke("HideHilt");
            this.ShowHilt();
            this.On();
        }
    }

    // turn on lightsaber / blade activation
    public void On() {
        // Blades only open while shown and closed, so pressing A again never restarts the on clip.
        if (this.isShown && !this.bladesShown) {
            // show blades
            GameObject.FindWithTag(bladeOneTag).GetComponent<BladeBehavior>().Open();
            GameObject.FindWithTag(bladeTwoTag).GetComponent<BladeBehavior>().Open();

            // audio "skzzt" set-up clip
            audio.clip = this.Saberon;
            audio.loop = false;
            audio.volume = 1.0f;
            audio.Play();

            // Use the pulse animation
            GameObject.FindWithTag(bladeOneTag).GetComponent<BladeBehavior>().PulseOn();

            // don't repeat
            this.bladesShown = true;
        }
    }

    // display hilt
    public void ShowHilt() {
        GameObject.FindWithTag(hiltTag).renderer.enabled = true;
    }

    // turn off lightsaber
    public void HideSaber() {
        // With blades lit, the hilt hides after one second, leaving the closing blades visible.
        // With blades already off, it hides at once.
        if (this.isShown) {
            if (!this.bladesShown) {
                this.HideHilt();
            } else {
                this.Invoke("HideHilt", 1.0f);
            }

            // Off must run before isShown is cleared, because Off only acts while the sword is
            // shown.
            this.Off();
            this.isShown = false;
        }
    }

    // turn off lightsaber / blade deactivation
    public void Off() {
        // Guard mirrors On: closing needs a shown sword with lit blades, so S on a dark or hidden
        // sword does nothing.
        if (this.isShown && this.bladesShown) {
            // hide blades
            GameObject.FindWithTag(bladeOneTag).GetComponent<BladeBehavior>().Close();
            GameObject.FindWithTag(bladeTwoTag).GetComponent<BladeBehavior>().Close();

            // audio "skzzt" shut-down clip
            audio.clip = this.Saberoff;
            audio.loop = false;
            audio.volume = 1.0f;
            audio.Play();

            // Use the pulse animation
            GameObject.FindWithTag(bladeOneTag).GetComponent<BladeBehavior>().PulseOff();

            // don't repeat
            this.bladesShown = false;
        }
    }

    // conceal lightsaber
    public void HideHilt() {
        GameObject.FindWithTag(hiltTag).renderer.enabled = false;
    }

    // rotate lightsaber and chance swing sound
    // (wild swing makes noise)
    public void Rotate(float degrees) {
        // rotate using vector away from camera axis
        this.transform.RotateAround(
            this.transform.position,
            GameObject.FindGameObjectWithTag("MainCamera").transform.forward,
            degrees
        );

        // count for rotation level
        this.runningRotation += degrees;
        // Rotation keeps accumulating even when no sound can play, so the threshold check runs in
        // both branches.
        if (this.isShown && this.bladesShown) {
            // check for swing sound effect
            // The sum must pass 90 strictly: at 22.5 per key press, the fifth press in one
            // direction (112.5) triggers a sound, not the fourth (90). A press the other way
            // cancels one step.
            if (this.runningRotation > this.rotateThreshold || this.runningRotation < -this.rotateThreshold) {
                // Play A Random Sound Effect
                switch (Random.Range(1, 6)) {
                    case 1:
                        audio.clip = this.Saberswing1;
                        break;
                    case 2:
                        audio.clip = this.Saberswing2;
                        break;
                    case 3:
                        audio.clip = this.Saberswing3;
                        break;
                    case 4:
                        audio.clip = this.Saberswing4;
                        break;
                    case 5:
                        audio.clip = this.Saberswing5;
                        break;
                }
                audio.loop = false;
                audio.volume = 1.0f;
                audio.Play();

                // return to zero
                this.runningRotation = 0.0f;
            }
        } else {
            // reset since no chance of sound happening below
            if (this.runningRotation > this.rotateThreshold || this.runningRotation < -this.rotateThreshold) {
                // return to zero
                this.runningRotation = 0.0f;
            }
        }
    }
}
