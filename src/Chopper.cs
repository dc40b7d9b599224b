/*
 * Drives one helicopter in a level. The control side calls fly, handleFall and watch each frame;
 * they move the transform along diagonal vectors, grow currentSpeed and set the ChopperState, and
 * report changes to the ChopperLevel passed to init. Collision callbacks choose what a contact
 * does: a shield bounce, a life lost with a knockback, a respawn with blinking, or death with an
 * explosion or sinking. Update then advances the timed effects: bounce motion, ghost
 * interpolation, the victim light, respawn blinking and sinking. applyPitch makes the rotors and
 * the AudioSource pitch follow currentSpeed, and init must run before any state change is
 * reported, since gameEngine is used without a null check in most places.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Chopper : MonoBehaviour
{

    public ChopperShield shield;

    /// <summary>
    /// Awake copies this into initLives so ResumeOnResurrect can restore it; with more than one
    /// life, Start also turns on the OnCollisionStay2D handling.
    /// </summary>
    public int lives = 1;
    public int price = 100;
    public int capacity = 3;

    public float initialSpeed = 1f;
    /// <summary>
    /// Speed that watch and the first falling frame of handleFall copy into currentSpeed; Awake
    /// sets it from initialSpeed, and getCurrentFlySpeed and setCurrentFlySpeed read and write it.
    /// </summary>
    protected float flySpeed = 1f;
    /// <summary>
    /// Units per second added to currentSpeed each frame of fly; handleFall uses
    /// speedChangeDeltaFall instead.
    /// </summary>
    public float speedChangeDelta = 1f;
    public float speedChangeDeltaFall = 1.1f;

    public float basicPitch = 1f;

    public PlayerColor playerColor;
    public bool canHaveBoost = true;

    public string chopperName = "Chopper Name";

    /// <summary>
    /// X scales of the model for facing left (-1) and right (1), set in Awake; the negative scale
    /// mirrors the model.
    /// </summary>
    protected float leftScale;
    protected float rightScale;

    public Transform model;

    /// <summary>
    /// Set on landing and cleared by fly, watch and ResumeOnResurrect; handleFall moves nothing
    /// while it is true.
    /// </summary>
    protected bool grounded = true;

    protected float currentSpeed;
    protected Direction currentDir = Direction.RIGHT;

    protected Quaternion defaultRotation = Quaternion.Euler(0f, 0f, 0f);

    /// <summary>
    /// Diagonal steps of length about 1.41, scaled by speed and deltaTime; a chopper flying left at
    /// speed 2 moves about (-2, 2) per second.
    /// </summary>
    protected Vector3 flyLeftVector = new Vector3(-1f, 1, 0);
    protected Vector3 flyRightVector = new Vector3(1, 1f, 0);
    protected Vector3 fallLeftVector = new Vector3(-1f, -1f, 0);
    protected Vector3 fallRightVector = new Vector3(1, -1f, 0);

    /// <summary>
    /// Lets handleFall reset currentSpeed to flySpeed only on the first falling frame after watch;
    /// the fall then accelerates from that value.
    /// </summary>
    protected bool speedZeroed;

    protected float smoothSpeed = 5f;

    /// <summary>
    /// prevState is taken before each change, so the engine is notified only when the state
    /// actually differs.
    /// </summary>
    protected ChopperState currentState = ChopperState.LANDED_RIGHT;
    protected ChopperState prevState = ChopperState.LANDED_RIGHT;

    public AudioClip chopperClip;

    public GameObject[] explosionPrefab;

    protected bool died;

    protected ChopperLevel gameEngine;
    protected bool finished;

    public RotorScale[] rotorsScale;
    public RotateRotor[] rotorsRotate;

    public AudioClip boostClip;
    public AudioSource boostSource;
    protected bool prevBoost;

    /// <summary>
    /// Knockback factor, respawn length and blink interval, in units and seconds, used by
    /// handleHitAndRespawn and handleRespawningAndBlinking.
    /// </summary>
    protected float respawnDistance = 2f;
    protected float respawnTime = 2f;
    protected float blinkTimeout = 0.5f;

    protected bool enginesStarted;

    /// <summary>
    /// When set, the chopper is a ghost driven by setMoveTo: collisions and pickups are ignored and
    /// setModelScale reports nothing to the engine.
    /// </summary>
    protected bool isAIMoved;
    protected Vector3 destMovePosition;

    protected bool notDieFromHit;

    protected bool respawning;
    protected float respawnStartTime;
    protected float lastBlinkTime;

    public AudioClip[] dieClip;
    /// <summary>
    /// Offsets added to the explosion position for indices 0 and 1; makeExplosion indexes this
    /// array directly, so only those two indices fit.
    /// </summary>
    protected Vector3[] explosionDelta = new Vector3[] { new Vector3(0f, 0f, -5f), new Vector3(0f, -0.3f, 0.1f) };

    /// <summary>
    /// Makes getCurrentMoveSpeed multiply by boostModifier; every hit, bounce, fall and death
    /// clears it.
    /// </summary>
    protected bool hasBoost;

    protected bool skipUpdate;

    protected int lastConsumedVictimObstacleIndex = -1;
    protected Vector3 prevPosition;
    protected float startShiftTime;
    protected float shiftFactor;

    public UIPanel higlightUp;
    public UIPanel higlightDown;
    protected float higlightTime = 2f;

    protected bool sinking;
    protected float sinkSpeed = 3f;
    protected float sinkRotateSpeed = 90f;
    protected float sinkingTime = 5f;
    protected float sinkSpin;
    protected float sinkingElapsed;

    public ParticleSystem smokeEmitter;

    protected GameManager gameManager;

    protected float hitStrength = 500f;

    /// <summary>
    /// Short grace period after a non-lethal hit: while set, obstacle contacts cost no life, and it
    /// clears hitTime seconds after handleHit.
    /// </summary>
    protected bool hitted;
    protected float hitTime = 0.5f;

    protected float hitDistance = 1.5f;

    private int initLives = 1;

    public LightObject lightObject;
    protected List<Victim> victimsToCollect;
    public AudioClip lightClip;
    public float showLightDistance = 0.5f;
    public float boostModifier = 2f;

    /// <summary>
    /// Set in Start; OnCollisionStay2D does nothing unless it is true.
    /// </summary>
    protected bool handleCollistionStay;

    /// <summary>
    /// Runs each frame while sinking. It moves the body down at sinkSpeed and spins it by sinkSpin.
    /// sinkingElapsed counts the time sunk, so after sinkingTime seconds (5 s, about 15
    /// units down at speed 3) the motion stops.
    /// </summary>
    protected void handleSinking()
    {
        if (sinking)
        {
            sinkingElapsed += Time.deltaTime;
            transform.position -= Vector3.up * Time.deltaTime * sinkSpeed;
            // sinkSpin is a random factor from 0.5 to 1.5 with either sign, chosen in
            // makeExplosion, so the spin runs at 45 to 135 degrees per second.
            transform.Rotate(0f, 0f, Time.deltaTime * sinkRotateSpeed * sinkSpin);
            if (sinkingElapsed >= sinkingTime)
            {
                sinking = false;
            }
        }
    }

    /// <summary>
    /// Only choppers with a lightObject search for victims; all others skip handleNearestVictim.
    /// </summary>
    public bool needsVictims()
    {
        return lightObject != null;
    }

    /// <summary>
    /// Replaces the list with every Victim under the level transform, so calling it again drops
    /// victims that addVictim added earlier.
    /// </summary>
    public void initVictims(Transform parentLevel)
    {
        victimsToCollect = new List<Victim>();
        victimsToCollect.AddRange(parentLevel.GetComponentsInChildren<Victim>());
        Debug.Log("Initiated victs: " + victimsToCollect.Count);
    }

    /// <summary>
    /// Creates the list on first use; it does not check for duplicates.
    /// </summary>
    public void addVictim(Victim v)
    {
        if (victimsToCollect == null)
        {
            victimsToCollect = new List<Victim>();
        }
        victimsToCollect.Add(v);
    }

    /// <summary>
    /// Runs every frame as a linear scan for the nearest victim that canBeCollected, measured in x
    /// and y only. The light shows once that victim is closer than showLightDistance. It hides when
    /// the victim is farther away, when the list is empty, or when no victim is collectable,
    /// because minDistance then stays at MaxValue. Example: victims at 0.4 and 1.2 units with
    /// showLightDistance 0.5 show the light.
    /// </summary>
    protected void handleNearestVictim()
    {
        if (needsVictims())
        {
            if (victimsToCollect != null && victimsToCollect.Count > 0)
            {
                Victim closest = null;
                float minDistance = float.MaxValue;
                float currentDist = 0;

                for (int i = 0; i < victimsToCollect.Count; i++)
                {
                    if (victimsToCollect[i] != null &&
                        victimsToCollect[i].canBeCollected())
                    {
                        currentDist = Vector2.Distance(transform.position, 
                                                       victimsToCollect[i].transform.position);
                        if (currentDist < minDistance)
                        {
                            minDistance = currentDist;
                            closest = victimsToCollect[i];
                        }
                    }
                }
                if (minDistance < showLightDistance)
                {
                    if (lightObject != null && !lightObject.isVisible())
                    {
                        lightObject.showLight();
                        // The light sound goes through boostSource, so it replaces any boost clip
                        // that is playing.
                        if (gameManager.isPlayingSound())
                        {
                            boostSource.clip = lightClip;
                            boostSource.Play();
                        }
                    }
                    
                }
                else
                {
                    if (lightObject != null && lightObject.isVisible())
                    {
                        lightObject.hideLight();
                    }
                }

            }
            else
            {
                if (lightObject != null && lightObject.isVisible())
                {
                    lightObject.hideLight();
                }
            }
            
        }
    }

    /// <summary>
    /// Changes the emitter only when the flag differs, so fly can call this every frame without
    /// restarting Play each time.
    /// </summary>
    protected void switchSmoke(bool flag)
    {
        if (smokeEmitter != null && smokeEmitter.enableEmission != flag)
        {
            smokeEmitter.enableEmission = flag;
            if (flag)
                smokeEmitter.Play();
        }
    }

    public bool Dead()
    {
        return died;
    }

    /// <summary>
    /// Coroutine that waits, then shows or hides a panel; showUp and showDown use it to dismiss
    /// their panel higlightTime (2 s) after bringing it in.
    /// </summary>
    public IEnumerator scheduledHiglightForTime(UIPanel high, float time, bool show)
    {
        yield return new WaitForSeconds(time);
        showHighlight(high, show);
    }

    public void showUp()
    {
        showHighlight(higlightUp, true);
        StartCoroutine(scheduledHiglightForTime(higlightUp, higlightTime, false));
    }

    public void showDown()
    {
        showHighlight(higlightDown, true);
        StartCoroutine(scheduledHiglightForTime(higlightDown, higlightTime, false));
    }

    /// <summary>
    /// Does nothing when the panel is unassigned. Showing activates the GameObject before BringIn,
    /// while hiding only calls Dismiss.
    /// </summary>
    protected void showHighlight(UIPanel high, bool show)
    {
        if (high == null)
        {
            return;
        }
        if (show)
        {
            high.gameObject.SetActive(true);
            high.BringIn();
        }
        else
        {
            high.Dismiss();
        }
    }

    private List<Collider2D> chopperColliders;
    /// <summary>
    /// Takes colliders from inactive children too and leaves out those on the victimTrigger layer.
    /// DeactivateColliders and ActivateColliders then switch the body colliders while the victim
    /// pickup triggers stay as they are.
    /// </summary>
    private void Awake()
    {
        leftScale = -1f;
        rightScale = 1f;
        currentSpeed = 1f;
        flySpeed = initialSpeed;

        switchSmoke(false);

        initLives = lives;

        // find chopper colliders for active/deactive
        Collider2D[] cols = GetComponentsInChildren<Collider2D>(true);
        chopperColliders = new List<Collider2D>();

        int triggerLayer = LayerMask.NameToLayer("victimTrigger");
        foreach(var i in cols){
            if (i.gameObject.layer != triggerLayer)
            {
                chopperColliders.Add(i);
            }
        }

    }

    private void Start()
    {
        // gameManager must be fetched before startEngines, since playEngines reads it to decide
        // whether to play sound.
        gameManager = GameManager.getGameManager();
        startEngines(true);
        // Stay contacts count only with several lives: once the hitted window ends, a chopper
        // still touching the obstacle loses another life.
        handleCollistionStay = lives > 1;
    }

    /// <summary>
    /// Blocks control during death, finish, respawn and bounce; fly and handleFall do nothing while
    /// it is false.
    /// </summary>
    public bool canMove()
    {
        return !died && !finished && !respawning && !isBouncing;
    }

    public void setNotDieFromHit(bool flag)
    {
        notDieFromHit = flag;
    }

    public void setPosition(Vector3 pos)
    {
        transform.position = pos;
        // Also resets the ghost target, so an AI-moved chopper does not interpolate back toward
        // its old destination.
        destMovePosition = transform.position;
    }

    /// <summary>
    /// Acts only when the running state changes, unless forced; ShowChopper forces it to restart
    /// rotors and sound after the object was deactivated.
    /// </summary>
    virtual public void startEngines(bool flag, bool forced = false)
    {
        if (enginesStarted != flag || forced)
        {
            foreach (RotorScale rs in rotorsScale)
            {
                rs.setMoving(flag, forced);
            }
            foreach (RotateRotor rr in rotorsRotate)
            {
                rr.setMoving(flag);
            }
            if (flag)
            {
                playEngines();
            }
            else
            {
                audio.Stop();
            }

            enginesStarted = flag;
        }
    }

    /// <summary>
    /// Restores the looping engine clip at basicPitch, which is needed after makeExplosion switched
    /// the source to a one-shot death clip.
    /// </summary>
    protected void playEngines()
    {
        if (gameManager != null && gameManager.isPlayingSound())
        {
            audio.clip = chopperClip;
            audio.pitch = basicPitch;
            audio.loop = true;
            audio.Play();
        }
    }

    protected void playBoost()
    {
        if (gameManager.isPlayingSound())
        {
            boostSource.clip = boostClip;
            boostSource.Play();
        }
    }

    public float getCurrentFlySpeed()
    {
        return flySpeed;
    }

    public void setCurrentFlySpeed(float val)
    {
        flySpeed = val;
    }

    public void init(ChopperLevel lev)
    {
        gameEngine = lev;

    }
    
    /// <summary>
    /// Non-lethal hit: resets boost and speed, then pushes the chopper away from the contact by
    /// hitDistance times the offset. Example: chopper at (0,0) and hit at (0.3,0) give offset
    /// (-0.3,0), so it moves to (-0.45,0). hitted and respawnStartTime open the hitTime window that
    /// handleRespawningAndBlinking closes.
    /// </summary>
    protected void handleHit(Vector2 hitPoint)
    {
        if (!shield.IsEnabled)
        {
            // blink false keeps the model visible while the hit explosion plays.
            makeExplosion(0, new Vector3(hitPoint.x, hitPoint.y, transform.position.z), false);
            
        }
        hasBoost = false;
        currentSpeed = initialSpeed;
        Vector3 offset = transform.position - new Vector3(hitPoint.x, hitPoint.y, transform.position.z);
        transform.position = transform.position + offset * hitDistance;

        hitted = true;
        respawnStartTime = Time.time;
    }

    #region Bounce
    /// <summary>
    /// Bounce state: UpdateBounce applies hitVector for 0.2 s, while isBouncing blocks canMove and
    /// any further bounce.
    /// </summary>
    private Vector3 hitVector = Vector3.zero;
    private float onHitTime = 0f;
    private bool isBouncing = false;

    private void UpdateBounce()
    {
        onHitTime += Time.deltaTime;
        transform.position += hitVector * Time.deltaTime;
        applyPitch();

        if (onHitTime > 0.2f)
        {
            isBouncing = false;
        }
    }

    /// <summary>
    /// Unlike setModelScale, this flips the model without changing currentState or notifying the
    /// engine, since handleBounce sets the state itself.
    /// </summary>
    private void ForceSetModelScale(Direction dir)
    {
        currentDir = dir;
        if (currentDir == Direction.LEFT)
        {
            model.localScale = new Vector3(leftScale, 1f, 1f);
        }
        else
        {
            model.localScale = new Vector3(rightScale, 1f, 1f);
        }
    }

    protected void handleBounce(Vector2 hitPoint)
    {
        if (isBouncing)
            return;
        hasBoost = false;
        // Speed first drops halfway back toward initialSpeed, and that value sizes the push-off;
        // with initialSpeed 1, a speed of 3 becomes 2.
        currentSpeed = Mathf.Clamp(currentSpeed - (currentSpeed - initialSpeed) * 0.5f, initialSpeed, currentSpeed);

        Direction hitDir = Direction.NONE;
        // The contact side comes from the larger axis of the offset from chopper to contact: (0.2,
        // -0.5) gives DOWN, and (0.6, 0.3) gives RIGHT.
        Vector3 offset = hitPoint;
        offset -= transform.position;
        if (Mathf.Abs(offset.y) > Mathf.Abs(offset.x))
        {
            if (offset.y > 0)
                hitDir = Direction.UP;
            else
                hitDir = Direction.DOWN;
        }
        else
        {
            if (offset.x > 0)
                hitDir = Direction.RIGHT;
            else
                hitDir = Direction.LEFT;

        }


        // The push goes away from the contact. A hit on the facing side reverses the direction, a
        // hit from above turns the state to falling, and a hit from below turns it to flying;
        // landed states bounce like falling ones.
        switch (currentState)
        {
            case ChopperState.FLY_LEFT:
                switch (hitDir)
                {
                    case Direction.LEFT:
                        hitVector = flyRightVector * currentSpeed;
                        currentState = ChopperState.FLY_RIGHT;
                        break;
                    case Direction.RIGHT:
                        hitVector = flyLeftVector * currentSpeed;
                        break;
                    case Direction.UP:
                        hitVector = fallLeftVector * currentSpeed;
                        currentState = ChopperState.FALL_LEFT;
                        break;
                    case Direction.DOWN:
                        hitVector = flyLeftVector * currentSpeed;
                        break;
                }
                break;

            case ChopperState.FLY_RIGHT:
                switch (hitDir)
                {
                    case Direction.LEFT:
                        hitVector = flyRightVector * currentSpeed;
                        break;
                    case Direction.RIGHT:
                        hitVector = flyLeftVector * currentSpeed;
                        currentState = ChopperState.FLY_LEFT;
                        break;
                    case Direction.UP:
                        hitVector = fallRightVector * currentSpeed;
                        currentState = ChopperState.FALL_RIGHT;
                        break;
                    case Direction.DOWN:
                        hitVector = flyRightVector * currentSpeed;
                        break;
                }
                break;

            case ChopperState.LANDED_LEFT:
            case ChopperState.FALL_LEFT:
                switch (hitDir)
                {
                    case Direction.LEFT:
                        hitVector = fallRightVector * currentSpeed;
                        currentState = ChopperState.FALL_RIGHT;
                        break;
                    case Direction.RIGHT:
                        hitVector = fallLeftVector * currentSpeed;
                        break;
                    case Direction.UP:
                        hitVector = fallLeftVector * currentSpeed;
                        break;
                    case Direction.DOWN:
                        hitVector = flyLeftVector * currentSpeed;
                        currentState = ChopperState.FLY_LEFT;
                        break;
                }
                break;

            case ChopperState.LANDED_RIGHT:
            case ChopperState.FALL_RIGHT:
                switch (hitDir)
                {
                    case Direction.LEFT:
                        hitVector = fallRightVector * currentSpeed;
                        break;
                    case Direction.RIGHT:
                        hitVector = fallLeftVector * currentSpeed;
                        currentState = ChopperState.FALL_LEFT;
                        break;
                    case Direction.UP:
                        hitVector = fallRightVector * currentSpeed;
                        break;
                    case Direction.DOWN:
                        hitVector = flyRightVector * currentSpeed;
                        currentState = ChopperState.FLY_RIGHT;
                        break;
                }
                break;
        }

        if (currentState == ChopperState.FALL_LEFT || currentState == ChopperState.FLY_LEFT)
        {
            ForceSetModelScale(Direction.LEFT);
        }
        else
        {
            ForceSetModelScale(Direction.RIGHT);
        }
        // One frame of the push is applied at once, so the chopper starts leaving the contact
        // before UpdateBounce takes over.
        transform.position += hitVector * Time.deltaTime;
        // After the bounce the speed is initialSpeed; the reduced speed only sized hitVector.
        currentSpeed = initialSpeed;
        onHitTime = 0f;

        isBouncing = true;

        // Uses explosionPrefab entry 2, so that array needs at least three entries.
        MakeHitExplosion(2, hitPoint);
    }

    private void MakeHitExplosion(int index, Vector2 hitPoint)
    {
        GameObject g = Instantiate(explosionPrefab[index]) as GameObject;
        var pos = (Vector3)hitPoint;
        pos.z -= 2f;
        g.transform.position = pos;
    }

    #endregion

    /// <summary>
    /// Used when notDieFromHit is set, so no life is lost. Engines stop, the chopper is thrown
    /// respawnDistance times the offset from the contact, and the model hides for blinking. The
    /// RESPAWNING state makes canMove false until respawnTime has passed.
    /// </summary>
    protected void handleHitAndRespawn(Vector2 hitPoint)
    {
        startEngines(false);
        makeExplosion(0, transform.position);
        hasBoost = false;
        currentSpeed = initialSpeed;
        respawning = true;
        respawnStartTime = Time.time;
        Vector3 offset = transform.position - new Vector3(hitPoint.x, hitPoint.y, transform.position.z);
        transform.position = transform.position + offset * respawnDistance;
        model.gameObject.SetActive(false);
        lastBlinkTime = Time.time;

        currentState = ChopperState.RESPAWNING;
        if (!isAIMoved)
            gameEngine.notifyChopperStateChanged(this, currentState, currentSpeed);
    }

    /// <summary>
    /// Blinking toggles the model every blinkTimeout seconds, so a 2 s respawn with 0.5 s steps
    /// flips it about four times; after that the model shows and the engines restart. The hitted
    /// window is separate: once hitTime passes, it ends the grace period and restarts the engine
    /// loop.
    /// </summary>
    protected void handleRespawningAndBlinking()
    {
        if (respawning)
        {
            if (Time.time - respawnStartTime > respawnTime)
            {
                respawning = false;
                model.gameObject.SetActive(true);
                startEngines(true);
            }
            else
            {
                if (Time.time - lastBlinkTime > blinkTimeout)
                {
                    lastBlinkTime = Time.time;
                    if (model.gameObject.activeInHierarchy)
                    {
                        model.gameObject.SetActive(false);
                    }
                    else
                    {
                        model.gameObject.SetActive(true);
                    }
                }
            }
        }
        if (hitted)
        {
            
            if (Time.time - respawnStartTime > hitTime)
            {
                hitted = false;
                playEngines();
            }
        }
    }

    /// <summary>
    /// Switches the main AudioSource to a one-shot death clip and spawns explosionPrefab[index] at
    /// the position plus explosionDelta[index]. Index 0 can hide the model. Index 1 starts sinking,
    /// disables the first collider found in the model and stores the start position for
    /// ShowChopper.
    /// </summary>
    protected void makeExplosion(int index, Vector3 pos, bool blink = true)
    {
        audio.pitch = 1;
        audio.loop = false;

        playClip(dieClip[index]);

        GameObject g = Instantiate(explosionPrefab[index]) as GameObject;
        g.transform.position = pos + explosionDelta[index];

        if (index == 0)
        {
            if (blink)
            {
                model.gameObject.SetActive(false);
            }
        }
        else if (index == 1)
        {
            sinkSpin = Random.value > 0.5f ? 0.5f + Random.value : -0.5f - Random.value;
            sinkingElapsed = 0f;
            sinking = true;
            Collider2D fc = model.GetComponentInChildren<Collider2D>();
            fc.enabled = false;
            sinkStartPosition = transform.position;
        }
        
    }

    public void DeactivateColliders()
    {
        for (var i = 0; i < chopperColliders.Count; i++)
        {
            chopperColliders[i].enabled = false;
        }
    }

    public void ActivateColliders()
    {
        for (var i = 0; i < chopperColliders.Count; i++)
        {
            chopperColliders[i].enabled = true;
        }
    }

    /// <summary>
    /// Clears smoke, highlights and boost, marks death and, if asked, tells the engine. With an
    /// explosion, HideChopper deactivates the whole object one second later; without one, only the
    /// engines stop.
    /// </summary>
    public void handleDied(bool showExplosion, int explosionIndex, bool notifyEngine = true)
    {
        switchSmoke(false);
       
        showHighlight(higlightDown, false);
        showHighlight(higlightUp, false);

        hasBoost = false;
        died = true;
        if (notifyEngine)
        {
            gameEngine.onPlayerDied(this, showExplosion);
        }
        if (showExplosion)
        {
            makeExplosion(explosionIndex, transform.position, true);
            // Started by name so ShowChopper can stop it by the same name.
            StartCoroutine("HideChopper");
        }
        else
        {
            handleFinalLanded();
        }
    }

    public void DestroyChopper()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Clears every flag that blocks canMove and restores lives. speedZeroed true and grounded
    /// false make the next handleFall keep the current speed instead of resetting it to flySpeed.
    /// </summary>
    public void ResumeOnResurrect()
    {
        died = false;
        speedZeroed = true;
        grounded = false;

        hitted = false;
        finished = false;
        respawning = false;
        sinking = false;
        
        lives = initLives;
        // Smoke marks the last life, as in fly and watch.
        if (lives == 1)
        {
            switchSmoke(true);
        }
    }

    /// <summary>
    /// Undoes the visible effects of handleDied. It returns a sinking chopper to where it began to
    /// sink, clears the spin rotation, turns the model by its state, cancels a pending HideChopper
    /// and force-restarts the engines.
    /// </summary>
    public void ShowChopper()
    {
        if (sinking)
        {
            transform.position = sinkStartPosition;
            sinking = false;
        }
        transform.rotation = Quaternion.identity;
        
        if (currentState == ChopperState.FALL_LEFT || currentState == ChopperState.FLY_LEFT)
        {
            ForceSetModelScale(Direction.LEFT);
        }
        else
        {
            ForceSetModelScale(Direction.RIGHT);
        }

        
        StopCoroutine("HideChopper");
        gameObject.SetActive(true);
        model.gameObject.SetActive(true);
        startEngines(true, true);
    }

    IEnumerator HideChopper()
    {
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }

    public float getCurrentMoveSpeed()
    {
        // With currentSpeed 1.5 and boostModifier 2, boosting reports 3.
        return hasBoost ? currentSpeed * boostModifier : currentSpeed;
    }

    /// <summary>
    /// Prepares a takeoff from a pad: takes flySpeed, detaches from the pad set as parent on
    /// landing, and resets the local scale that parenting may have changed.
    /// </summary>
    public void watch(Direction dir)
    {
        currentSpeed = flySpeed;
        speedZeroed = false;
        grounded = false;
        switchSmoke(lives == 1);

        transform.parent = null;
        transform.localScale = new Vector3(1f, 1f, 1f);

        setModelScale(dir);
    }

    /// <summary>
    /// Flips the model and sets the matching LANDED state only on a new direction, or when
    /// wasParented forces a reapply.
    /// </summary>
    public void setModelScale(Direction dir, bool wasParented = false)
    {
        if (dir != currentDir || wasParented)
        {
            prevState = currentState;
            currentDir = dir;
            if (currentDir == Direction.LEFT)
            {
                model.localScale = new Vector3(leftScale, 1, 1);
                currentState = ChopperState.LANDED_LEFT;
            }
            else
            {
                model.localScale = new Vector3(rightScale, 1, 1);
                currentState = ChopperState.LANDED_RIGHT;
            }
            if (prevState != currentState && !isAIMoved)
            {
                gameEngine.notifyChopperStateChanged(this, currentState, currentSpeed);
            }
        }
    }

    
    /// <summary>
    /// Moves one frame diagonally upward at currentSpeed, or at boostModifier times it while
    /// boosting, and speeds up by speedChangeDelta per second. The engine learns of a state change
    /// or of boost being pressed, and gets the boosted speed; speed 1.5 with modifier 2 reports 3.
    /// </summary>
    public void fly(Direction dir, bool boost)
    {
        if (canMove())
        {
            grounded = false;
            switchSmoke(lives == 1);

            setModelScale(dir);

            float moveSpeed = currentSpeed;
            bool changedBoost = false;
            if (boost && canHaveBoost)
            {
                hasBoost = true;
                moveSpeed = boostModifier * moveSpeed;
                // changedBoost is true only on the frame boost goes from off to on, so the boost
                // sound plays once per press.
                if (boost != prevBoost)
                {
                    changedBoost = true;
                    playBoost();
                }
            }
            else
            {
                hasBoost = false;
            }
            prevBoost = boost;

            prevState = currentState;
            if (dir == Direction.LEFT)
            {
                transform.position += flyLeftVector * moveSpeed * Time.deltaTime;
                currentState = ChopperState.FLY_LEFT;
            }
            else
            {
                transform.position += flyRightVector * moveSpeed * Time.deltaTime;
                currentState = ChopperState.FLY_RIGHT;
            }
            currentSpeed += Time.deltaTime * speedChangeDelta;
            applyPitch();
            if ((prevState != currentState)||(changedBoost))
            {
                gameEngine.notifyChopperStateChanged(this, currentState, moveSpeed);
            }
        }
    }

    protected void applyPitch()
    {
        // Speed becomes pitch within 0.9 to 2 times basicPitch; with basicPitch 1, speed 2.5 gives
        // 2 and speed 0.5 gives 0.9, and the rotors spin by the same factor.
        float realpitch = Mathf.Clamp(currentSpeed, 0.9f * basicPitch, 2f * basicPitch);
        audio.pitch = realpitch;
        foreach (RotorScale rs in rotorsScale)
        {
            rs.setSpeedFactor(realpitch);
        }
        foreach (RotateRotor rr in rotorsRotate)
        {
            rr.setSpeedFactor(realpitch);
        }
    }

    

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only the player-controlled chopper picks up collectables.
        if (other.gameObject.tag == "collectable" && !isAIMoved)
        {
            handleCollected(other.gameObject);
        }
    }

    /// <summary>
    /// Repeats the obstacle branch of OnCollisionEnter2D for lasting contact, without the respawn
    /// case; only the obstacle layer gets here, so the explosion index is always 0.
    /// </summary>
    void OnCollisionStay2D(Collision2D colis)
    {
        if (handleCollistionStay)
        {
            if (!Dead() && !finished)
            {
                int otherLayer = colis.collider.gameObject.layer;
                if (otherLayer == GameEngine.OBSTACLE_LAYER)
                {
                    if (!isAIMoved)
                    {
                        if (notDieFromHit)
                        {
                        }
                        else if (shield.IsEnabled)
                        {
                            handleBounce(colis.contacts[0].point);
                        }
                        else if (!hitted)
                        {
                            lives--;
                            if (lives > 0)
                            {
                                handleHit(colis.contacts[0].point);
                            }
                            else
                            {
                                handleDied(true, (otherLayer == GameEngine.OBSTACLE_LAYER) ? 0 : 1);
                            }
                        }
                    }
                }                
            }
        }
    }

    /// <summary>
    /// Obstacle and water contacts: with notDieFromHit the chopper respawns, and with a shield it
    /// bounces. Otherwise an obstacle costs a life unless hitted is set, and water kills at once
    /// with explosion index 1, which is the sinking one. Landing tag: a shield bounces; otherwise
    /// the chopper lands, slows to 1, and the engine decides whether this landing ends the run.
    /// </summary>
    void OnCollisionEnter2D(Collision2D colis)
    {
        if (!Dead() && !finished)
        {
            int otherLayer = colis.collider.gameObject.layer;
            if (otherLayer == GameEngine.OBSTACLE_LAYER || otherLayer == GameEngine.WATER_LAYER)
            {
                if (!isAIMoved)
                {
                    if (notDieFromHit)
                    {
                        if (!respawning)
                        {
                            handleHitAndRespawn(colis.contacts[0].point);
                        }
                    }
                    else if(shield.IsEnabled)
                    {
                        handleBounce(colis.contacts[0].point);
                    }
                    else
                    {
                        if(otherLayer == GameEngine.OBSTACLE_LAYER)
                        {
                            if (!hitted)
                            {
                                lives--;
                                if (lives > 0)
                                {
                                    handleHit(colis.contacts[0].point);
                                }
                                else
                                {
                                    handleDied(true, (otherLayer == GameEngine.OBSTACLE_LAYER) ? 0 : 1);
                                }
                            }
                        }
                        else
                        {
                            handleDied(true, (otherLayer == GameEngine.OBSTACLE_LAYER) ? 0 : 1);
                        }

                    }
                }
            }
            else if (colis.collider.gameObject.tag == "landing")
            {
                if (shield.IsEnabled)
                {
                    handleBounce(colis.contacts[0].point);
                }
                else
                {
                    grounded = true;
                    switchSmoke(false);
                    currentSpeed = 1;
                    if (gameEngine != null)
                    {
                        // Parenting keeps the chopper on a moving pad; watch detaches it again.
                        transform.parent = colis.collider.gameObject.transform;
                        if (gameEngine.handleLanded(colis.collider.gameObject.GetComponent<Landing>()))
                        {
                            handleFinalLanded();
                        }
                    }
                    setLandedState();
                    applyPitch();
                }
            }
        }
    }


    /// <summary>
    /// Sets the ghost's target, speed and state; states that come before RIGHT in the ChopperState
    /// enum face left.
    /// </summary>
    public void setMoveTo(float posX, float posY, float speed, ChopperState state)
    {
        destMovePosition = new Vector3(posX, posY, transform.position.z);
        currentSpeed = speed;
        currentState = state;
        if (currentState < ChopperState.RIGHT)
        {
            setModelScale(Direction.LEFT);
        }
        else
        {
            setModelScale(Direction.RIGHT);
        }
    }

    public void setAIMoved(bool flag)
    {
        isAIMoved = flag;
        if (isAIMoved)
        {
            makeGhost();
        }
    }

    /// <summary>
    /// Keeps each sprite's colour but sets its alpha to 0.5.
    /// </summary>
    protected void makeGhost()
    {
        PackedSprite[] packs = model.GetComponentsInChildren<PackedSprite>();
        for (int i = 0; i < packs.Length; i++)
        {
            Color c = packs[i].color;
            Color c1 = new Color(c.r, c.g, c.b, 0.5f);
            packs[i].SetColor(c1);
        }
    }

    void Update()
    {
        // Bounce motion takes priority over ghost interpolation. The lerp closes Time.deltaTime
        // times smoothSpeed of the gap each frame, about 8% at 60 fps. The timed handlers below
        // run every frame either way.
        if (isBouncing)
        {
            UpdateBounce();
        }
        else if (isAIMoved)
        {

            if (!Dead() && !finished)
                transform.position = Vector3.Lerp(transform.position, destMovePosition, Time.deltaTime * smoothSpeed);
        }
        handleNearestVictim();
        handleRespawningAndBlinking();
        handleSinking();
    }

    public ChopperState getCurrentState()
    {
        return currentState;
    }

    protected void setLandedState()
    {
        if (currentDir == Direction.LEFT)
        {
            currentState = ChopperState.LANDED_LEFT;
        }
        else
        {
            currentState = ChopperState.LANDED_RIGHT;
        }
    }

    /// <summary>
    /// Stops the engines and sets finished, which blocks canMove and all collision handling.
    /// </summary>
    public void setStopped()
    {
        handleFinalLanded();
        setFinished();
    }

    protected void handleFinalLanded()
    {
        audio.Stop();
        startEngines(false);
    }

    public void setNotFinished()
    {
        finished = false;
    }

    public void setFinished()
    {
        finished = true;
    }

    Vector3 sinkStartPosition;

    /// <summary>
    /// Collects only a victim that accepts this chopper. It removes the victim from the search
    /// list, reports a mountain pickup, adds the victim's points and hides the light.
    /// </summary>
    protected void handleCollected(GameObject obj)
    {
        Victim vct = obj.GetComponent<Victim>();
        if (vct != null && vct.canBeCollected(this))
        {
            vct.setCollected(this);
            if (victimsToCollect != null && victimsToCollect.Contains(vct))
            {
                victimsToCollect.Remove(vct);
            }
            if (vct.getMountain() != null)
            {
                gameEngine.notifyCollectedFromMountain(this, vct.getMountain());
            }
            gameEngine.changePoints(this, vct.points);
            if (lightObject != null && lightObject.isVisible())
            {
                lightObject.hideLight();
            }
        }
    }


    protected void playClip(AudioClip clp)
    {
        // Plays nothing when the source or clip is missing or sound is off.
        if (audio != null && clp != null && gameManager.isPlayingSound())
        {
            audio.clip = clp;
            audio.Play();
        }
    }

    /// <summary>
    /// Subtracting the opposite fly vector gives a downward diagonal in the facing direction: when
    /// facing left, minus (1,1) is (-1,-1). applyPitch runs even when grounded or blocked, so audio
    /// and rotors still follow currentSpeed.
    /// </summary>
    public void handleFall()
    {
        if (!grounded && canMove())
        {
            hasBoost = false;
            if (!speedZeroed)
            {
                currentSpeed = flySpeed;
                speedZeroed = true;
            }

            prevState = currentState;
            if (currentDir == Direction.LEFT)
            {
                transform.position -= flyRightVector * currentSpeed * Time.deltaTime;
                currentState = ChopperState.FALL_LEFT;
            }
            else
            {
                transform.position -= flyLeftVector * currentSpeed * Time.deltaTime;
                currentState = ChopperState.FALL_RIGHT;
            }
            currentSpeed += Time.deltaTime * speedChangeDeltaFall;
            if (prevState != currentState)
            {
                gameEngine.notifyChopperStateChanged(this, currentState, currentSpeed);
            }
        }
        applyPitch();
    }
}
