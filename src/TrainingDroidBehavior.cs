using UnityEngine;

/// <summary>
/// Hovers between four points in front of the camera and, on a timer that shortens, either moves to
/// a different point or fires at the viewer.
/// </summary>
public class TrainingDroidBehavior : MonoBehaviour {
    // audio files
    public AudioClip Droidmove;
    public AudioClip Bulletfire;

    // configuration
    public GameObject laserBullet;
    private float xDiff = 12.0f;
    private float yDiff = 6.0f;
    private float zDiff = 20.0f;
    private Vector3[] positions;
    private float waitTime = 5.0f;
    private int currentPositionIndex;
    private bool moving;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private Vector3 currentVelocity = Vector3.zero;
    private float bulletSpeed = 100.0f;
    
    private void Start() {
        GameObject main = GameObject.FindWithTag("MainCamera");
        
        // add our two x-axis and two y-axis (y-axis higher) positions
        // to move (in front of the camera from start perspective)
        this.positions = new Vector3[4];
        // Indices 0 and 1 are the upper pair, 2 and 3 the lower pair, left then right, all 20
        // units ahead of the camera.
        positions[0] = new Vector3(
            main.transform.position.x - xDiff,
            main.transform.position.y + yDiff,
            main.transform.position.z + zDiff
            );
        positions[1] = new Vector3(
            main.transform.position.x + xDiff,
            main.transform.position.y + yDiff,
            main.transform.position.z + zDiff
            );
        positions[2] = new Vector3(
            main.transform.position.x - xDiff,
            main.transform.position.y - yDiff,
            main.transform.position.z + zDiff
            );
        positions[3] = new Vector3(
            main.transform.position.x + xDiff,
            main.transform.position.y - yDiff,
            main.transform.position.z + zDiff
            );
        
        // start the droid at one of the current positions,
        // so the rest of the elements work properly
        // (Move returns early here, as the index already defaults to 0)
        this.transform.position = this.positions[0];
        this.Move(0);
        
        // slow at first, then speed up the actions
        // after time has gone
        this.InvokeRepeating("DecrementWaitTime", 15.0f, 5.0f);

        // start periodic "move or fire" actions
        this.InvokeRepeating("MoveOrFire", 3.0f, this.waitTime);
    }
 
    private void Update() {
        // update position as it gets closer to perceived target
        if (!this.moving) return;
        this.transform.position = Vector3.SmoothDamp(
            this.transform.position,
            this.endPosition,
            ref this.currentVelocity,
            0.1f
        );
        // This is an equality test on Vector3, so SmoothDamp only has to come within Unity's small
        // tolerance for moving to be cleared.
        if (this.transform.position == this.positions[this.currentPositionIndex]) {
            this.moving = false;
        }
    }

    public void MoveOrFire() {
        // 50% chance move or fire
        int order = Random.Range(0, 2);
        if (order == 0) {
            // move
            // make sure that we pick a new position to move to (can't pick current one)
            int index = Random.Range(0, 4);
            // Retries until the index differs from the current one. With four spots, each try has
            // a 3 in 4 chance of success.
            while (index == this.currentPositionIndex) {
                index = Random.Range(0, 4);
            }
            this.Move(index);
        } else {
            this.Fire();
        }
    }

    // idiomatic movement to given destination
    public void Move(int index) {
        // enact move towards this index's targeted position
        // actually smoothes towards target defined in direction

        if (this.currentPositionIndex == index) return;
        
        this.moving = true;
        // The current index has to be read here, before it is overwritten two lines below.
        this.startPosition = this.positions[this.currentPositionIndex];
        this.endPosition = this.positions[index];
        this.currentPositionIndex = index;
        
        // audio "movement" set-up clip
        audio.clip = this.Droidmove;
        audio.loop = false;
        audio.volume = 1.0f;
        audio.Play();
    }
    
    // fire them laser bullets!
    public void Fire() {
        // only fire while standing still
        if (this.moving) return;

        // circle of interest is GreenSphere
        GameObject greenSphere = GameObject.FindWithTag("GreenSphere");
        
        // translate the center of the camera into that world position
        Vector3 cameraObjVector = Camera.main.ScreenToWorldPoint(
            new Vector3(Screen.width/2, Screen.height/2, 0)
        );
        
        // direction in space the bullet should travel from camera center point
        Vector3 direction = cameraObjVector - greenSphere.transform.position;

        // spawn bullet at sphere and fire it on its way
        GameObject bulletObject = Instantiate(
            this.laserBullet, greenSphere.transform.position, this.laserBullet.transform.rotation
        ) as GameObject;

        // audio "pew" clip
        audio.PlayOneShot(Bulletfire, 0.6f);

        Rigidbody bulletRigidBody = bulletObject.GetComponent<Rigidbody>();
        // The rigidbody's motion is cleared before the force is added, so every shot starts from
        // rest.
        bulletRigidBody.velocity = Vector3.zero;
        bulletRigidBody.angularVelocity = Vector3.zero;
        bulletRigidBody.useGravity = false;
        bulletRigidBody.AddForce(direction * this.bulletSpeed);
    }

    private void DecrementWaitTime() {
        Debug.Log("Decrementing " + this.waitTime);
        // Steps 5.0 down by 0.5 every 5 s after 15 s. Once the value is below 2 (1.5 after seven
        // steps), the decrease stops.
        if (waitTime < 2.0f) {
            // shouldn't do this ad aeternum
            this.CancelInvoke("DecrementWaitTime");
        } else {
            waitTime -= 0.5f;

            this.CancelInvoke("MoveOrFire");
            // A zero delay makes the droid act immediately at each speed-up.
            this.InvokeRepeating("MoveOrFire", 0f, this.waitTime);
        }
    }
}
