/*
 * Drives an archer: it turns a press-drag-release gesture into aiming, a pull strength and a fired
 * arrow, and it handles being hit. Update feeds mouse input to TouchBegan, TouchMoved and
 * TouchEnded, which share startPosition, endPosition, length and typeTouch. prepareArrow turns the
 * drag vector into an aim angle and a 0 to 1 pull that scrubs the aiming clip, and shootArrow
 * fires through AddPhysArrow when the pull is large enough. Outside callers can drive the same
 * touch methods for an enemy with world coordinates. ContactWithArrow lowers health and, at zero,
 * hands the body to physics and ends the round.
 */
using UnityEngine;

public class RagdollWithBow : BaseRagdoll {
    /// <summary>
    /// Head hits remove 2 and body hits remove 1, so with the default of 2, one head hit or two
    /// body hits kill.
    /// </summary>
    public int maxHealth = 2;
    public int currentHealth = 2;
    protected Animator animator;
    /// <summary>
    /// Seconds after a shot during which the touch methods and AddPhysArrow ignore input.
    /// EndReloading clears the flag.
    /// </summary>
    protected float reloadDuration = 0.5f;

    /// <summary>
    /// World-space points of the drag. TouchBegan sets both and the other touch methods move only
    /// the end; their difference drives both aim and pull.
    /// </summary>
    protected Vector2 startPosition;
    protected Vector2 endPosition;
    /// <summary>
    /// Pull strength in 0..1, set by prepareArrow. It serves as the aiming clip time, as the shot
    /// threshold and, multiplied by 1000, as the arrow force.
    /// </summary>
    private float length;
    public GameObject aimObject;
    public GameObject arrowPrefab;
    public Transform transformForArrow;
    public GameObject bowBody;
    public GameObject arrowBody;

    public GameObject touchCircleBegin;
    public GameObject touchCircleEnd;
    private LineRenderer touchesLineRenderer;

    public GameObject healthViewObject;
    public GameObject healthGreen;

    /// <summary>
    /// An enemy ignores mouse input in Update, skips the active-circle check in prepareArrow and
    /// fires arrows on the EnemyArrow layer.
    /// </summary>
    public bool isEnemy;

    public Transform bowString1;
    public Transform bowString2;
    /// <summary>
    /// Rest pose of both strings, filled by Init and restored by LateUpdate (x scale only) and
    /// ResetBowString (everything).
    /// </summary>
    private Vector3 rotationBowString1;
    private Vector3 rotationBowString2;
    private Vector3 scaleBowString1;
    private Vector3 scaleBowString2;
    public MenuInGame menuInGame;

    public AudioClip soundAiming;
    public AudioClip soundShoot;
    public AudioClip soundDamage1;
    public AudioClip soundDamage2;

    bool isReloading;
    /// <summary>
    /// Changed from outside through SetAccessShoot. While it is false, every touch method returns
    /// at once.
    /// </summary>
    bool isAccessShoot = true;

    private int typeTouch; // 1 - touch, 2 - move, 3 - end

    void Start(){
        Init();
        menuInGame = FindObjectOfType<MenuInGame>();
    }

    /// <summary>
    /// Public so it can be run again. It caches the rest rotation and scale of the strings for
    /// LateUpdate and ResetBowString. While a match is started, the local (non-enemy) archer
    /// becomes player1.
    /// </summary>
    public void Init(){


        menuInGame = FindObjectOfType<MenuInGame>();
        // Both string transforms must be assigned before Init runs, because these reads use them
        // directly.
        rotationBowString1 = bowString1.localEulerAngles;
        rotationBowString2 = bowString2.localEulerAngles;
        scaleBowString1 = bowString1.localScale;
        scaleBowString2 = bowString2.localScale;

        animator = GetComponent<Animator>();

        if (touchCircleEnd){
            touchesLineRenderer = touchCircleEnd.GetComponent<LineRenderer>();
        }

        // Draws the bar for the starting health, and hides it if currentHealth already starts at
        // zero or below.
        RefreshHealth();

        //якщо старт мультиплеєр і я не ворог, то встановлюємо мене в мультиплеєр контроллер
        if (MultiplayerController.instance != null && MultiplayerController.instance.isStartMultiplayerMatch == true && isEnemy == false){
            MultiplayerController.instance.player1 = this;
        }
        // Any non-enemy archer registers as hero, with or without a multiplayer match.
        if (isEnemy == false && BaseGameManager.instance != null){
            BaseGameManager.instance.hero = this;
        }
    }

    /// <summary>
    /// Runs after animation each frame and puts back the cached x scale of both strings, so the
    /// aiming clip can change only their y and z scale.
    /// </summary>
    void LateUpdate(){


        //only scale x constrains
        if (bowString1 && bowString2){
            Vector3 v = bowString1.localScale;
            v.x = scaleBowString1.x;
            bowString1.localScale = v;

            Vector3 v2 = bowString2.localScale;
            v2.x = scaleBowString2.x;
            bowString2.localScale = v2;
        }
    }

    void Update() {
        // Enemies take no mouse input and are driven only through the public touch methods.
        if (isEnemy == true){
            return;
        }
        // Mouse down, held and released map to the three touch phases. Frames with no button
        // activity return before sending, so multiplayer updates go out only during a gesture or
        // on its release.
        if (Input.GetMouseButtonDown(0)) {
            TouchBegan(Input.mousePosition, true);
        } else if (Input.GetMouseButton(0)) {
            TouchMoved(Input.mousePosition, true);
        } else if (Input.GetMouseButtonUp(0)) {
            TouchEnded(Input.mousePosition, true);
        } else {
            return;
        }
        TrySendMultiplayerData();
    }

    /// <summary>
    /// While a match is running, sends the current phase and both points to MultiplayerController.
    /// Only a touch method that passed its guards sets typeTouch, so on a rejected frame the last
    /// accepted phase is sent again.
    /// </summary>
    public void TrySendMultiplayerData(){
        if (MultiplayerController.instance != null && MultiplayerController.instance.isStartMultiplayerMatch == true){
            MultiplayerController.instance.SendMyUpdate(typeTouch, startPosition.x, startPosition.y, endPosition.x, endPosition.y);
        }
        // The points are cleared only after an end phase has been sent, so the final positions
        // still go out first.
        if (typeTouch == 3){
            startPosition = Vector2.zero;
            endPosition = Vector2.zero;
        }
    }

    /// <summary>
    /// Starts a gesture, ignored while shooting is blocked, reloading, dead or paused (timeScale
    /// 0). With needConvert true, point is a screen position projected onto z = 0; with false, it
    /// is used as a world position as given.
    /// </summary>
    public void TouchBegan(Vector2 point, bool needConvert) {
        if (isAccessShoot == false){
            return;
        }
        if (isReloading == true) {
            return;
        }
        if (isDead == true) {
            return;
        }
        if (Time.timeScale == 0f){
            return;
        }

        // Start and end are set to the same point below, so the first prepareArrow sees a zero
        // vector and gives a length of 0.
        length = 0f;
        typeTouch = 1;
        if (SoundManager.instance != null && SoundManager.instance.isSound==true){
            GetComponent<AudioSource>().PlayOneShot(soundAiming);
        }

        // Stops playback and clears any pending shoot and resetAim triggers before requesting aim,
        // then advances the animator by one frame's time right away.
        animator.Stop();
        animator.StopPlayback();
        animator.ResetTrigger("resetAim");
        animator.ResetTrigger("shoot");
        animator.SetTrigger("aim");
        animator.Update(Time.deltaTime);

        if (needConvert == true) {
            startPosition = GetWorldPositionOnPlane(point, 0f);
            endPosition = GetWorldPositionOnPlane(point, 0f);
        }else{
            startPosition = point;
            endPosition = point;
        }


        // The circles are shown before prepareArrow is called, because for the local archer it
        // returns while they are hidden.
        if (touchCircleBegin && touchCircleEnd) {
            touchCircleBegin.SetActive(true);
            touchCircleEnd.SetActive(true);
        }
        prepareArrow();
    }

    /// <summary>
    /// Moves only the end point. Unlike TouchBegan, it has no timeScale check.
    /// </summary>
    public void TouchMoved(Vector2 point, bool needConvert) {
        if (isAccessShoot == false){
            return;
        }
        if (isReloading == true) {
            return;
        }
        if (isDead == true) {
            return;
        }
        typeTouch = 2;
        if (needConvert == true) {
            endPosition = GetWorldPositionOnPlane(point, 0f);
        }else{
            endPosition = point;
        }
        prepareArrow();
    }

    /// <summary>
    /// Takes the final end point, recomputes aim and pull, fires, hides the circles and rebinds the
    /// animator to reset its state.
    /// </summary>
    public void TouchEnded(Vector2 point, bool needConvert) {
        if (isAccessShoot == false)
        {
            return;
        }
        if (isReloading == true) {
            return;
        }
        if (isDead == true) {
            return;
        }
        typeTouch = 3;
        if (needConvert == true) {
            endPosition = GetWorldPositionOnPlane(point, 0f);
        }else{
            endPosition = point;
        }
        prepareArrow();
        // shootArrow reads the length just computed by prepareArrow, so this order must stay.
        shootArrow();

        if (touchCircleBegin && touchCircleEnd) {
            touchCircleBegin.SetActive(false);
            touchCircleEnd.SetActive(false);
        }

        animator.Rebind();
    }

    /// <summary>
    /// Casts a ray from the main camera through the screen point and returns where it meets the
    /// plane at the given z. It needs a camera tagged MainCamera.
    /// </summary>
    public static Vector3 GetWorldPositionOnPlane(Vector3 screenPosition, float z) {
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        Plane xy = new Plane(Vector3.forward, new Vector3(0, 0, z));
        float distance;
        xy.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }

    /// <summary>
    /// Folds an angle into 0..360 by whole turns; exactly 360 stays 360. Example: -90 becomes 270.
    /// </summary>
    private float normalizeAngle(float angle) {
		while (angle > 360.0f) {
			angle -= 360.0f;
		}
		while (angle < 0.0f) {
			angle += 360.0f;
		}
		return angle;
	}

	/// <summary>
	/// Converts the drag into aim and pull. For the local archer it does nothing unless both
	/// circles exist and are active, which holds only between TouchBegan and TouchEnded.
	/// </summary>
	private void prepareArrow() {
        if (isEnemy == false) {//if my arrow
            if (!touchCircleBegin || !touchCircleEnd || touchCircleBegin.activeSelf == false || touchCircleEnd.activeSelf == false) {
                return;
            }
        }

        // The circles are redrawn before length is recomputed below, so their colour follows the
        // pull from the previous call.
        RefreshTouchCircles();

        // A points from start to end, and the aim opposes it. Example: dragging straight left
        // gives atan2 of 180, normalized 180, minus 180 = 0, a level aim. Dragging straight down
        // gives -90, then 270, then 90.
        Vector2 A = endPosition - startPosition;
		var myAngle = normalizeAngle(Mathf.Atan2(A.y, A.x) * Mathf.Rad2Deg) - 180;
        float maxLength = 1f;

		// Facing right (positive x scale), the angle is clamped to plus or minus 60. Example: a
		// drag of 3.5 units gives (3.5 - 1) / 5 = 0.5. A drag of up to 1 unit gives 0, and 6 or
		// more gives 1.
		if (transform.localScale.x > 0) {
			myAngle = Mathf.Clamp (myAngle, -60, 60);
			aimObject.transform.eulerAngles = new Vector3 (0f, 0f, myAngle);
            length = Mathf.Max(0f, A.magnitude - 1f) / 5f;
            length = Mathf.Clamp (length, 0f, maxLength);
		} else if ((myAngle >= -180 && myAngle <= -120) || (myAngle >= 120 && myAngle <= 180) || isEnemy == true) {
			aimObject.transform.eulerAngles = new Vector3 (0f, 0f, myAngle - 180);
            length = Mathf.Max(0f, A.magnitude-1f) / 5f;
			length = Mathf.Clamp (length, 0f, maxLength);

		}

		// The pull doubles as clip time, so a full pull shows the AimingWithBow pose at one
		// second.
		SetAnimationFrameForAiming (length);

	}

	/// <summary>
	/// A pull below 0.2 (a drag under 2 units) only triggers resetAim and fires nothing; otherwise
	/// shoot plays and an arrow spawns. Either way the aim is levelled and length is cleared.
	/// </summary>
	private void shootArrow() {
        if (SoundManager.instance != null && SoundManager.instance.isSound == true)
        {
            GetComponent<AudioSource>().PlayOneShot(soundShoot);
        }

        animator.StopPlayback();
        animator.ResetTrigger("aim");
		if (length < 0.2) {
			animator.SetTrigger ("resetAim");
		} else {
			animator.SetTrigger ("shoot");
			AddPhysArrow ();
		}

        animator.StopPlayback();

        aimObject.transform.eulerAngles = Vector3.zero;
		length = 0f;
	}

	/// <summary>
	/// Poses the character directly by sampling the clip named AimingWithBow at the given time,
	/// scanning every clip of the controller. If no clip has that name, nothing is posed.
	/// </summary>
	private void SetAnimationFrameForAiming(float time) {
		animator.StopPlayback();
		RuntimeAnimatorController myController = animator.runtimeAnimatorController;
		for (int i = 0; i < myController.animationClips.Length; i++) {
			if (myController.animationClips [i].name == "AimingWithBow") {
				myController.animationClips [i].SampleAnimation (gameObject, time);
			}
		}
	}

	private void EndReloading() {
		isReloading = false;
	}

	/// <summary>
	/// Sets isReloading and schedules EndReloading after reloadDuration, so a second call within
	/// 0.5 seconds returns early.
	/// </summary>
	private void AddPhysArrow() {
		if (isReloading == true) {
			return;
		}
		isReloading = true;
		Invoke ("EndReloading", reloadDuration);

		GameObject arrow = GameObject.Instantiate (arrowPrefab, Vector3.zero, Quaternion.identity);
		arrow.transform.position = transformForArrow.position;
		arrow.transform.rotation = transformForArrow.rotation;
        // The arrow scales uniformly with the archer's y scale. The y axis is used because x is
        // negative when the archer is flipped.
        arrow.transform.localScale = Vector3.one*gameObject.transform.localScale.y;
        if (isEnemy == true)
        {
            arrow.layer = LayerMask.NameToLayer("EnemyArrow");
        }


        // Direction comes from the z rotation of transformForArrow, turned by 180 when flipped.
        // Example: an angle of 30 facing right with a length of 0.5 gives a power of 500 and a
        // force of about (433, 250).
        float angle = arrow.transform.eulerAngles.z;
       if (transform.localScale.x < 0) {
			angle -= 180f;
		}
		float rad = angle * Mathf.Deg2Rad;
		float power = length * 1000f;
		Vector2 forceVector = new Vector2 (Mathf.Cos (rad) * power, Mathf.Sin (rad) * power);

        // Copies the shooter's three HeroSkins arrow sprites onto the spawned arrow, which needs
        // those renderers assigned.
        HeroSkins heroSkins = GetComponent<HeroSkins>();
        if (heroSkins != null)
        {
            arrow.GetComponent<Arrow>().RefreshView(heroSkins.arrow1.sprite, heroSkins.arrow2.sprite, heroSkins.arrow3.sprite);
        }

		// The arrow prefab must carry an Arrow component, which receives the computed force.
		arrow.GetComponent<Arrow>().Shoot(forceVector);

	}

    /// <summary>
    /// Frees the bow and arrow into physics by adding a Rigidbody2D to each, with continuous
    /// collision and interpolation. The bow gets force1 plus force2 scaled by a random 0.7 to 1.3;
    /// the arrow gets only the scaled force2. Both get a random spin of up to 10 degrees per second
    /// in either direction.
    /// </summary>
    public void AddForceBow(Vector2 force1, Vector2 force2)
    {

        if (bowBody!=null)
        {
            Rigidbody2D rb1 = bowBody.AddComponent<Rigidbody2D>();
            rb1.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            rb1.interpolation = RigidbodyInterpolation2D.Interpolate;
            rb1.AddForce(force1);
            rb1.AddForce(force2 * Random.Range(0.7f, 1.3f));
            rb1.angularVelocity = Random.Range(-10f, 10f);
        }



        if (arrowBody != null)
        {
            Rigidbody2D rb2 = arrowBody.AddComponent<Rigidbody2D>();
            rb2.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            rb2.interpolation = RigidbodyInterpolation2D.Interpolate;
            rb2.AddForce(force2 * Random.Range(0.7f, 1.3f));
            rb2.angularVelocity = Random.Range(-10f, 10f);
        }



    }

    /// <summary>
    /// Colours both circles and the line red at a pull of 0.2 or less and green above it. It then
    /// places the circles at the two drag points and draws the line between them at z = -10.
    /// </summary>
    private void RefreshTouchCircles(){
        if (touchCircleBegin && touchCircleEnd && touchesLineRenderer) {

            Color newColor = new Color(0f, 0.9f, 0f, 1f);
            if (length <= 0.2) {
                newColor = new Color(1f, 0f, 0f, 1f);
            }

            touchCircleBegin.GetComponent<SpriteRenderer>().color=newColor;
            touchCircleEnd.GetComponent<SpriteRenderer>().color=newColor;

            for (int i = 0; i < touchesLineRenderer.colorGradient.colorKeys.Length; i++) {
                touchesLineRenderer.colorGradient.colorKeys[i].color = newColor;
			}
			for (int i = 0; i < touchesLineRenderer.colorGradient.alphaKeys.Length; i++) {
				touchesLineRenderer.colorGradient.alphaKeys[i].alpha = 1f;
			}
            touchesLineRenderer.startColor = newColor;
            touchesLineRenderer.endColor = newColor;

            touchCircleBegin.transform.position = startPosition;
            touchCircleEnd.transform.position = endPosition;

            Vector3 start = touchCircleBegin.transform.position;
            Vector3 end = touchCircleEnd.transform.position;
            start.z = -10f;
            end.z = -10f;
            touchesLineRenderer.SetPosition(0, start);
            touchesLineRenderer.SetPosition(1, end);

            // Rotates the begin circle along the drag direction plus a fixed 135 degree offset.
            float angle = Mathf.Atan2(end.y - start.y, end.x - start.x) * Mathf.Rad2Deg + 135;
            touchCircleBegin.transform.localEulerAngles = new Vector3(0f, 0f, angle);
        }

    }

    /// <summary>
    /// Scales the green bar along x to the remaining fraction, for example 1 of 2 gives 0.5, and
    /// hides the whole bar once health reaches 0.
    /// </summary>
    private void RefreshHealth(){
        if (healthGreen != null){
            float scaleX = (float)currentHealth / maxHealth;
            healthGreen.transform.localScale = new Vector3(scaleX, healthGreen.transform.localScale.y, healthGreen.transform.localScale.z);

            if (healthViewObject != null && IsDead() == true){
                healthViewObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Applies one arrow hit and ignores hits once dead. A collider named golova counts as a head
    /// hit for 2 damage, and anything else does 1; health never goes below 0.
    /// </summary>
    public override void ContactWithArrow(Arrow arrow, Collision2D coll, float forcePower) {
        if (isDead == true){
            return;
        }

        bool isHead = false;
        if (coll.gameObject.name == "golova")
        {
            isHead = true;
            currentHealth -= 2;
        }
        else
        {
            currentHealth -= 1;
        }
        currentHealth = Mathf.Max(0, currentHealth);


        // Death path: marks the archer dead, plays the heavy damage sound, hides the circles, ends
        // the game or scores, then hands the body to physics.
        if (IsDead()){
            isDead = true;

            if (SoundManager.instance != null && SoundManager.instance.isSound == true){
                GetComponent<AudioSource>().PlayOneShot(soundDamage2);
            }


            if (touchCircleBegin && touchCircleEnd) {
                touchCircleBegin.SetActive(false);
                touchCircleEnd.SetActive(false);
                RefreshTouchCircles();
            }


            //якщо мультплеєр і це ворог - вбили ворога то GameOver
            if (MultiplayerController.instance != null && MultiplayerController.instance.isStartMultiplayerMatch == true && menuInGame != null){
                menuInGame.GameOver(isEnemy);
            }

            // This branch runs in a match too. An enemy death raises the score and asks
            // BaseGameManager, which must exist, for a new enemy; the player's death calls
            // GameOver.
            if (isEnemy == true){
                BaseGameManager.instance.IncScore();
                BaseGameManager.instance.AddNewEnemy();
            }else{
                if (menuInGame != null){
                    menuInGame.GameOver(isEnemy);
                }
            }

            //відновити натягнені струни від лука
            ResetBowString();

            //стоп будь яка анімація
            animator.Stop();
            // The animator is disabled so it no longer drives the body once ragdoll physics is
            // enabled.
            animator.enabled = false;

            // Finds the ragdoll controller by searching upward from the hit collider.
            RagdollRefreshJointsScript ragdoll = coll.gameObject.GetComponentInParent<RagdollRefreshJointsScript>();
            if (ragdoll != null)
            {
                ragdoll.EnablePhysic();
            }

            // Pushes the hit body part along the collision's relative velocity times forcePower.
            // The bow and arrow each get one seventh of that push.
            coll.rigidbody.AddForce((coll.relativeVelocity * forcePower));

            AddForceBow((coll.relativeVelocity * forcePower)/7f, (coll.relativeVelocity * forcePower)/7f);

        }else{

            // A hit that does not kill plays the light damage sound and the takeDamage animation.
            if (SoundManager.instance != null && SoundManager.instance.isSound == true)
            {
                GetComponent<AudioSource>().PlayOneShot(soundDamage1);
            }

            if (animator!=null){
                animator.SetTrigger("takeDamage");
            }
        }

        // Runs on both paths, so the bar shrinks or disappears after every hit.
        RefreshHealth();

        // A head hit on an enemy awards 1 diamond at the hit point, finding MenuInGame first if
        // none is cached.
        if (isHead == true && isEnemy == true) {
            if (menuInGame == null)
            {
                menuInGame = FindObjectOfType<MenuInGame>();
            }
            menuInGame.AddPlusDiamonds(1, coll.gameObject.transform.position);
        }
        // The blood splash takes its rotation from the arrow's own angles.
        AddBlood(isHead, coll.transform.position, arrow.gameObject.transform.eulerAngles);

    }

    /// <summary>
    /// Picks the largest splash for head hits, the middle one for a killing body hit and the
    /// smallest otherwise. The z angle is offset by 130, each splash is destroyed after 7 seconds,
    /// and nothing spawns unless all three prefabs are set.
    /// </summary>
    private void AddBlood(bool isHead, Vector3 position, Vector3 rot) {
        if (prefabBloodMax !=null && prefabBloodMiddle!=null && prefabBloodMin!=null){
            rot.z = rot.z + 130;
            GameObject blood;
            if (isHead == true){
                blood = Instantiate(prefabBloodMax, position, Quaternion.Euler(rot));
            }else{
                if (IsDead()){
                    blood = Instantiate(prefabBloodMiddle, position, Quaternion.Euler(rot));
                }else{
                    blood = Instantiate(prefabBloodMin, position, Quaternion.Euler(rot));
                }
            }

            if (blood != null){
                Destroy(blood, 7f);
            }
        }
    }

    /// <summary>
    /// Uses the values cached in Init, which must have run first.
    /// </summary>
    private void ResetBowString(){
        bowString1.localEulerAngles = rotationBowString1;
        bowString2.localEulerAngles = rotationBowString2;
        bowString1.localScale = scaleBowString1;
        bowString2.localScale = scaleBowString2;
    }

    /// <summary>
    /// Moves the whole hierarchy to the IgnoreAllExceptGround layer and destroys the archer 5
    /// seconds later.
    /// </summary>
    public void ChangeChildrenPhysicLayer() {
        ChangeChildrenPhysicLayer(this.gameObject, LayerMask.NameToLayer("IgnoreAllExceptGround"));
        Destroy(this.gameObject, 5f);
    }

    /// <summary>
    /// Walks every descendant depth-first, setting the layer on each.
    /// </summary>
    private void ChangeChildrenPhysicLayer(GameObject obj, int newLayer){
        if (obj == null) {
            return;
        }
        obj.layer = newLayer;
        foreach (Transform child in obj.transform) {
            if (null == child) {
                continue;
            }
            ChangeChildrenPhysicLayer (child.gameObject, newLayer);
        }
    }

    /// <summary>
    /// Reads health directly, separately from the isDead flag that ContactWithArrow sets.
    /// </summary>
    public bool IsDead(){
        return currentHealth <= 0;
    }

    /// <summary>
    /// Blocks or allows all three touch methods at once.
    /// </summary>
    public void SetAccessShoot(bool value){
        isAccessShoot = value;
    }
}
