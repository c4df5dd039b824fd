/*
 * Moves a train along a network of rail curves held in Engine.railPaths. Each time the train's
 * trigger enters a named checker, it picks its next curve from the railOn state of ToggleRail
 * switches and from coin flips. FixedUpdate advances a 0–1 curve parameter on every physics step.
 * OnTriggerEnter handles routing, end-of-track respawns, head-on crashes and bomb hits. A respawn
 * runs through waitAndGoToStartPoint, which picks a new side and entry slot, has Engine drop a
 * coin or bomb there, shows an arrow and then re-enables movement. Trains publish a path code in
 * globalPosition, and other trains read it so they don't spawn into an entry an oncoming train
 * will reach.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class driver : MonoBehaviour {
    /// <summary>
    /// Path code from getCurrentPosition, refreshed at the end of every OnTriggerEnter. Other
    /// trains read it in selectNewRandomPosition to block entry slots.
    /// </summary>
    public int globalPosition;
    /// <summary>
    /// Parameter along currentRail. Rightward trains start at 0 and count up; leftward trains start
    /// at 1 and count down. Checkers reset it to these values.
    /// </summary>
    private float currentPercentage;
    private BezierCurve currentRail;
    /// <summary>
    /// True means the train enters from the left and the parameter rises. False means it enters
    /// from the right and the parameter falls.
    /// </summary>
    public bool direction = true;
    /// <summary>
    /// Label of the current entry slot, set whenever a start rail is chosen. It is passed to
    /// Engine.drop and Engine.showArrow so that drops and arrows belong to this entry.
    /// </summary>
    public string startedAt = "LeftUp";
    /// <summary>
    /// Gates movement in FixedUpdate and the head-on crash test. It stays false while a respawn
    /// waits out its delays.
    /// </summary>
    public bool isEnabled;
    /// <summary>
    /// A secondary train gets a longer random respawn delay and drops a coin only half the time,
    /// with no bomb. Its head-on crash does not bring up the main menu.
    /// </summary>
    public bool secondaryTrain;
    public GameObject explosionPrefab;
    /// <summary>
    /// Probability that a primary train's respawn also drops a bomb. updateDifficulty keeps it
    /// between 0.3 and 0.6.
    /// </summary>
    public float dropBombTreshold = 0.3f;
    /// <summary>
    /// Minimum world distance the train covers per physics step, ramped from 0.3 to 0.7. It is also
    /// handed to Engine.drop.
    /// </summary>
    private float velocity = 0.3f;
    /// <summary>
    /// The parameter advances by deltaTime / divisor per increment. That is 10 at first but 3 after
    /// resetDifficulty, so with a 0.02 s step an increment grows from 0.002 to about 0.0067.
    /// </summary>
    private float deltaTimeDivisor = 10f;
    /// <summary>
    /// Base w for a secondary train's respawn delay; the actual delay is drawn from [w/2, 1.5w).
    /// </summary>
    private float waitTimeSecondaryTrain = 8f;
    public float velTreshold = 10f;
    /// <summary>
    /// Seconds of enabled play for this train. resetDifficulty leaves it unchanged, so after a
    /// reset the bomb threshold climbs back to 0.6 within a step or two.
    /// </summary>
    public float difficultyTimer;
    public AudioSource crash;
    public AudioSource train;
    public AudioSource trainwhistle;

    void Start()
    {
        // Picks an entry on the side given by the inspector value of direction. No position is set
        // here; the first FixedUpdate step places the train on the curve.
        if (direction)
        {
            int[] positions = new int[] { 0, 1, 2 };
            int a = positions[Random.Range(0, positions.Length)];
            switch (a)
            {
                case 0:
                    startedAt = "LeftUp";
                    break;
                case 1:
                    startedAt = "LeftMiddle";
                    break;
                case 2:
                    startedAt = "LeftDown";
                    break;
            }

            // The start rail index equals the slot number: rails 0–2 are the left entries and 20,
            // 19, 7 the right ones. These are the same numbers selectNewRandomPosition works with.
            currentRail = Engine.railPaths[a];
            currentPercentage = 0;
        }
        else
        {
            // In this order, rail 19 is the lower right entry and rail 7 the middle one, as the
            // switch below assigns.
            int[] positions = new int[] { 20, 19, 7 };
            int a = positions[Random.Range(0, positions.Length)];
            switch (a)
            {
                case 20:
                    startedAt = "RightUp";
                    break;
                case 7:
                    startedAt = "RightMiddle";
                    break;
                case 19:
                    startedAt = "RightDown";
                    break;
            }

            currentRail = Engine.railPaths[a];
            // Leftward trains begin at parameter 1, the end of the curve they run backwards along.
            currentPercentage = 1;
        }
    }

    void updateDifficulty()
    {

        this.difficultyTimer += Time.deltaTime;

        // The step here grows with the timer: timer/200 per physics step. From a zero timer with
        // 0.02 s steps, n steps add 0.0001·n(n+1)/2, so the 0.3 rise takes about 77 steps, roughly
        // 1.5 s. One step can overshoot 0.6 before the else branch clamps it.
        if (dropBombTreshold < 0.6f)
        {
            dropBombTreshold += this.difficultyTimer / 200;
        }
        else
        {
            dropBombTreshold = 0.6f;
        }

        // At 1/500 per second, velocity needs 200 s of enabled play to rise from 0.3 to 0.7.
        if (velocity < 0.7)
        {
            velocity += Time.deltaTime / 500;
        }
        else
        {
            velocity = 0.7f;
        }

        // The wait shrinks by deltaTime/50, about 0.02 a second. It has no floor, so a round of
        // over 400 s takes it below zero.
        waitTimeSecondaryTrain -= Time.deltaTime / 50f;

    }

    /// <summary>
    /// Restores the starting threshold, velocity and secondary wait. It sets the divisor to 3
    /// rather than its initial 10 and does not touch difficultyTimer.
    /// </summary>
    public void resetDifficulty()
    {

        dropBombTreshold = 0.3f;
        velocity = 0.3f;
        waitTimeSecondaryTrain = 8f;
        deltaTimeDivisor = 3f;
    }

    void FixedUpdate()
    {

        // Both movement and the difficulty ramp happen only in steps where the game is playing and
        // this train is enabled.
        if (Engine.isPlaying && this.isEnabled)
        {

            updateDifficulty();

            // Any exception in this block is discarded. The train keeps its last pose for that
            // step, and the parameter may already have advanced.
            try
            {
                if (direction)
                {
                    // With a 0.02 s step and divisor 10, one increment is 0.002 of the curve.
                    currentPercentage += Time.deltaTime / deltaTimeDivisor;
                }
                else
                {
                    currentPercentage -= Time.deltaTime / deltaTimeDivisor;
                }
                Vector3 nextPoint = currentRail.GetPointAt(currentPercentage);

                int blockInfiniteLoops = 0;
                // The loop keeps adding increments until nextPoint is at least velocity away, so
                // the world speed is about velocity per step whatever the curve's length. It stops
                // after 20 extra increments, so a step moves at most 21 increments (0.042 of the
                // curve with divisor 10), which can be less than velocity on a long curve.
                while (Mathf.Abs(Vector3.Magnitude(nextPoint - transform.position)) < this.velocity && blockInfiniteLoops < 20)
                {

                    if (direction)
                        currentPercentage += Time.deltaTime / deltaTimeDivisor;
                    else
                        currentPercentage -= Time.deltaTime / deltaTimeDivisor;

                    nextPoint = currentRail.GetPointAt(currentPercentage);
                    blockInfiniteLoops++;
                }
                blockInfiniteLoops = 0;

                // Lerp clamps its factor to 0–1, so any parameter above 0 gives a point on the
                // segment toward nextPoint, and the train faces its next position. This must run
                // before position is overwritten, or the target would be the train's own position.
                transform.LookAt(Vector3.Lerp(transform.position, nextPoint, currentPercentage));
                transform.position = nextPoint;

            }
            catch (System.Exception)
            {

            }

        }
    }

    /// <summary>
    /// The steps run in this order: routing by checker name, end of track, head-on crash, bomb hit.
    /// globalPosition is then recomputed from whatever rail is current after them.
    /// </summary>
    private void OnTriggerEnter(Collider coll)
    {
        if (direction)
        {
            // Any checker-tagged collider resets the parameter to the start of a curve. If the
            // name then matches no case, the train restarts the curve it is already on.
            if (coll.gameObject.tag == "checker")
            {
                currentPercentage = 0;
            }
            switch (coll.gameObject.name)
            {
                case "LeftUp_Checker":
                    // At the left entry checkers, about one pass in five plays the whistle instead
                    // of the running sound.
                    if (Random.value > 0.8f)
                    {
                        trainwhistle.Play();
                    }
                    else
                    {
                        train.Play();
                    }
                    // GameObject.Find returns null when no object has that name, so each named
                    // switch object must exist with a ToggleRail for the GetComponent call to
                    // work. A switch that is on sends the train onto the branch rail; otherwise it
                    // takes the straight rail.
                    if (GameObject.Find("Rail1").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[9];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[5];
                    }
                    break;
                case "LeftDown_Checker":
                    if (Random.value > 0.8f)
                    {
                        trainwhistle.Play();
                    }
                    else
                    {
                        train.Play();
                    }
                    if (GameObject.Find("Rail2").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[13];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[3];
                    }
                    break;
                case "LeftCenter_Checker":
                    if (Random.value > 0.8f)
                    {
                        trainwhistle.Play();
                    }
                    else
                    {
                        train.Play();
                    }
                    // Junction with two switches: both on gives a coin flip between the branches,
                    // one on takes that branch, and neither on continues straight onto rail 4.
                    if (GameObject.Find("Rail3").GetComponent<ToggleRail>().railOn == true && GameObject.Find("Rail4").GetComponent<ToggleRail>().railOn == true)
                    {
                        if (Random.value < 0.5)
                        {
                            currentRail = Engine.railPaths[10];
                        }
                        else
                        {
                            currentRail = Engine.railPaths[14];
                        }
                    }
                    else if (GameObject.Find("Rail3").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[10];
                    }
                    else if (GameObject.Find("Rail4").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[14];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[4];
                    }
                    break;
                case "CenterRightUp_Checker":
                    if (GameObject.Find("Rail5").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[12];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[6];
                    }
                    break;
                case "CenterRightDown_Checker":
                    if (GameObject.Find("Rail6").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[16];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[8];
                    }
                    break;
                case "RightCenter_Checker":
                    // The same two-switch rule as the left centre junction, with rail 7 as the
                    // straight-through choice.
                    if (GameObject.Find("Rail7").GetComponent<ToggleRail>().railOn == true && GameObject.Find("Rail8").GetComponent<ToggleRail>().railOn == true)
                    {
                        if (Random.value < 0.5)
                        {
                            currentRail = Engine.railPaths[11];
                        }
                        else
                        {
                            currentRail = Engine.railPaths[15];
                        }
                    }
                    else if (GameObject.Find("Rail7").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[11];
                    }
                    else if (GameObject.Find("Rail8").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[15];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[7];
                    }
                    break;
                case "CenterLeftUp_Checker":
                    // Past these checkers a rightward train has only one way on, so the rail is
                    // fixed.
                    currentRail = Engine.railPaths[17];
                    break;
                case "CenterLeftDown_Checker":
                    currentRail = Engine.railPaths[18];
                    break;
                case "RightUp_Checker":
                    currentRail = Engine.railPaths[20];
                    break;
                case "RightDown_Checker":
                    currentRail = Engine.railPaths[19];
                    break;
                default:
                    break;
            }
        }
        else
        {
            if (coll.gameObject.tag == "checker")
            {
                // Leftward trains restart at parameter 1 and run each curve backwards.
                currentPercentage = 1;
            }
            switch (coll.gameObject.name)
            {
                case "LeftUp_Checker":
                    // A leftward train reaching a left entry checker continues backwards along
                    // that entry rail toward the left end.
                    currentRail = Engine.railPaths[0];
                    break;
                case "LeftDown_Checker":
                    currentRail = Engine.railPaths[2];
                    break;
                case "LeftCenter_Checker":
                    if (GameObject.Find("Rail1").GetComponent<ToggleRail>().railOn == true && GameObject.Find("Rail2").GetComponent<ToggleRail>().railOn == true)
                    {
                        if (Random.value < 0.5)
                        {
                            currentRail = Engine.railPaths[9];
                        }
                        else
                        {
                            currentRail = Engine.railPaths[13];
                        }
                    }
                    else if (GameObject.Find("Rail1").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[9];
                    }
                    else if (GameObject.Find("Rail2").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[13];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[1];
                    }
                    break;
                case "CenterRightUp_Checker":
                    currentRail = Engine.railPaths[17];
                    break;
                case "CenterRightDown_Checker":
                    currentRail = Engine.railPaths[18];
                    break;
                case "RightCenter_Checker":
                    // For leftward trains the running sound or whistle starts at the right-side
                    // checkers instead.
                    if (Random.value > 0.8f)
                    {
                        trainwhistle.Play();
                    }
                    else
                    {
                        train.Play();
                    }
                    if (GameObject.Find("Rail5").GetComponent<ToggleRail>().railOn == true && GameObject.Find("Rail6").GetComponent<ToggleRail>().railOn == true)
                    {
                        if (Random.value < 0.5)
                        {
                            currentRail = Engine.railPaths[12];
                        }
                        else
                        {
                            currentRail = Engine.railPaths[16];
                        }
                    }
                    else if (GameObject.Find("Rail5").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[12];
                    }
                    else if (GameObject.Find("Rail6").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[16];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[4];
                    }
                    break;
                case "CenterLeftUp_Checker":
                    if (GameObject.Find("Rail4").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[14];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[5];
                    }
                    break;
                case "CenterLeftDown_Checker":
                    if (GameObject.Find("Rail3").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[10];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[3];
                    }
                    break;
                case "RightUp_Checker":
                    if (Random.value > 0.8f)
                    {
                        trainwhistle.Play();
                    }
                    else
                    {
                        train.Play();
                    }
                    if (GameObject.Find("Rail8").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[15];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[6];
                    }
                    break;
                case "RightDown_Checker":
                    if (Random.value > 0.8f)
                    {
                        trainwhistle.Play();
                    }
                    else
                    {
                        train.Play();
                    }
                    if (GameObject.Find("Rail7").GetComponent<ToggleRail>().railOn == true)
                    {
                        currentRail = Engine.railPaths[11];
                    }
                    else
                    {
                        currentRail = Engine.railPaths[8];
                    }
                    break;
                default:
                    break;
            }
        }

        // Only the end the train is heading toward counts. The end it started from is ignored even
        // if the train begins inside it.
        if ((coll.gameObject.name == "endOfTrackRight" && direction) || (coll.gameObject.name == "endOfTrackLeft" && !direction))
        {
            this.train.Stop();
            if (secondaryTrain)
            {
                // The general delay lies in [0.5, 1.5) s. With w = 8, a secondary train waits
                // between 4 and 12 s before relocating.
                float waitTime = Random.value * 1 + 0.5f; 
                float secondaryDropWait = Random.value * waitTimeSecondaryTrain + waitTimeSecondaryTrain/2f; 
                StartCoroutine(waitAndGoToStartPoint(waitTime, secondaryDropWait));
            }
            else
            {
                float waitTime = Random.value * 1 + 0.5f;
                StartCoroutine(waitAndGoToStartPoint(waitTime));
            }
        }

        // A head-on crash needs both trains enabled and both meshes rendered by some camera, so
        // overlaps while a train waits off-screen are ignored. TrainFrontal must sit under the
        // other train's object, because its parent and parent components are read.
        if (coll.gameObject.name == "TrainFrontal" && this.isEnabled == true && coll.GetComponentInParent<driver>().isEnabled == true && GetComponentInChildren<MeshRenderer>().isVisible && coll.transform.parent.GetComponentInChildren<MeshRenderer>().isVisible)
        {
            // The explosion appears 4 units from this train's origin, toward the other train.
            Vector3 a = (coll.transform.parent.position - transform.position).normalized;
            a *= 4f;

            explode(transform.position + a);

            // Direction must be chosen first, because selectNewRandomPosition uses it to choose
            // the side.
            selectNewRandomDirection();
            selectNewRandomPosition();


            // Stops the running sound of every train, this one included.
            foreach (GameObject train in GameObject.FindGameObjectsWithTag("train"))
            {
                driver trainDriver = train.GetComponent<driver>();
                trainDriver.train.Stop();
            }

            // Only a primary train's crash plays the crash sound and returns to the menu. explode
            // has already cleared Engine.isPlaying for both kinds.
            if (!secondaryTrain)
            {
                GameObject.Find("Engine").GetComponent<Engine>().track.Stop();
                crash.Play();
                GameObject.Find("Engine").GetComponent<Engine>().track.PlayDelayed(2.0f);
                trainwhistle.PlayDelayed(1.2f);
                GameObject.Find("Engine").GetComponent<Engine>().fadeInMainMenu();
                Engine.disableAllRails();
                GameObject.Find("Engine").GetComponent<Engine>().pauseButton1.transform.DOScale(new Vector3(0, 0, 0), 0.2f);
                GameObject.Find("Engine").GetComponent<Engine>().musicButtonInGame.transform.DOScale(new Vector3(0, 0, 0), 0.2f);

            }

            resetDifficulty();

        }

        if (coll.gameObject.name == "bomb")
        {
            // Unlike a head-on crash, a bomb hit ends the round for primary and secondary trains
            // alike and disables every train.
            foreach (GameObject train in GameObject.FindGameObjectsWithTag("train"))
            {
                driver trainDriver = train.GetComponent<driver>();
                trainDriver.train.Stop();
            }
            GameObject.Find("Engine").GetComponent<Engine>().track.Stop();
            crash.Play();
            GameObject.Find("Engine").GetComponent<Engine>().track.PlayDelayed(2.0f);
            trainwhistle.PlayDelayed(1.2f);

            selectNewRandomDirection();
            selectNewRandomPosition();

            isEnabled = false;
            GameObject.Find("Engine").GetComponent<Engine>().pauseButton1.transform.DOScale(new Vector3(0, 0, 0), 0.2f);
            GameObject.Find("Engine").GetComponent<Engine>().musicButtonInGame.transform.DOScale(new Vector3(0, 0, 0), 0.2f);

            GameObject.Find("Engine").GetComponent<Engine>().fadeInMainMenu();

            resetDifficulty();
            Engine.disableAllRails();
            foreach (GameObject train in GameObject.FindGameObjectsWithTag("train"))
            {
                if (train != this.gameObject)
                {
                    driver trainDriver = train.GetComponent<driver>();
                    trainDriver.isEnabled = false;
                }
            }
        }

        // Recomputed after every trigger, so other trains see the rail chosen by the routing
        // above.
        globalPosition = getCurrentPosition();
    }

    /// <summary>
    /// Relocates the train, drops pickups at its new entry, then holds it for waitTime plus one
    /// second before it moves again. Nothing happens if play has already stopped.
    /// </summary>
    public IEnumerator waitAndGoToStartPoint(float waitTime, float secondaryWaitTime = 0f)
    {
        if (Engine.isPlaying)
        {
            if (secondaryTrain)
            {
                // Until relocation, the train keeps its current isEnabled value during this wait.
                yield return new WaitForSeconds(secondaryWaitTime);

            }
            goToRandomStartPoint();



            // Secondary trains drop a coin half the time. Primary trains always drop one, plus a
            // bomb with probability dropBombTreshold.
            if (Random.value < 0.5f && secondaryTrain)
            {
                GameObject.Find("Engine").GetComponent<Engine>().drop(startedAt, "coin", this.velocity);
            }
            if (!secondaryTrain)
            {
                GameObject.Find("Engine").GetComponent<Engine>().drop(startedAt, "coin", this.velocity);
                if (Random.value < dropBombTreshold)
                {
                    // Invoke looks the method up by name, so dropBomb must keep that name for
                    // bombs to drop.
                    Invoke("dropBomb", 0.5f);
                }

            }
            // Disabled only after relocation, so FixedUpdate leaves the train at its entry while
            // the arrow delay runs.
            this.isEnabled = false;
            yield return new WaitForSeconds(waitTime);
            if (Engine.isPlaying)
            {
                GameObject.Find("Engine").GetComponent<Engine>().showArrow(startedAt);
            }
            yield return new WaitForSeconds(1f);
            // Re-enabled even if play stopped during the waits; FixedUpdate still checks
            // Engine.isPlaying before moving.
            this.isEnabled = true;
        }
    }

    public void dropBomb()
    {
        // Uses startedAt as it stands when Invoke fires, 0.5 s after the respawn set it.
        GameObject.Find("Engine").GetComponent<Engine>().drop(startedAt, "bomb", this.velocity);
    }

    void goToRandomStartPoint()
    {

        selectNewRandomDirection();
        selectNewRandomPosition();
    }

    /// <summary>
    /// Enables only the end colliders on the side the given direction heads toward: right when
    /// true, left when false. Every object with those tags is affected, not just this train's.
    /// </summary>
    void toggleEnds(bool direction)
    {
        GameObject[] endOfTracksLeft = GameObject.FindGameObjectsWithTag("endOfTrackLeft");
        foreach (GameObject endOfTrackLeft in endOfTracksLeft)
        {
            endOfTrackLeft.GetComponent<BoxCollider>().enabled = direction == false;

        }

        GameObject[] endOfTracksRight = GameObject.FindGameObjectsWithTag("endOfTrackRight");
        foreach (GameObject endOfTrackRight in endOfTracksRight)
        {
            endOfTrackRight.GetComponent<BoxCollider>().enabled = direction == true;

        }
    }

    void selectNewRandomDirection()
    {
        if (Random.value > 0.5)
        {
            direction = true;
        }
        else
        {
            direction = false;
        }
    }

    /// <summary>
    /// Starts with all three slots on each side, removes any slot another train is on or heading
    /// into, then places this train on a random remaining slot of its side. Example: another train
    /// on rail 15 moving right reports code 12, which removes right entry 20.
    /// </summary>
    void selectNewRandomPosition()
    {

        List<int> freeStartPositionsLeft = new List<int>();
        freeStartPositionsLeft.Add(0);
        freeStartPositionsLeft.Add(1);
        freeStartPositionsLeft.Add(2);

        List<int> freeStartPositionsRight = new List<int>();
        freeStartPositionsRight.Add(20);
        freeStartPositionsRight.Add(19);
        freeStartPositionsRight.Add(7);

        // Each other train's reported position knocks out the entry slots it would meet; the
        // number is a path code from getPathfromCurrentIndex, not a rail index.
        foreach (GameObject train in GameObject.FindGameObjectsWithTag("train"))
        {
            if (train != this.gameObject)
            {
                driver trainDriver = train.GetComponent<driver>();

                // Codes 0–2 mean another train is on a left entry rail, so that slot is taken
                // whatever its direction.
                if (trainDriver.globalPosition == 0 || trainDriver.globalPosition == 1 || trainDriver.globalPosition == 2)
                {
                    freeStartPositionsLeft.Remove(trainDriver.globalPosition);
                }

                if (trainDriver.direction)
                {
                    // Rightward trains with codes 9, 7 and 11 are heading for right entries 20, 7
                    // and 19 respectively.
                    if (trainDriver.globalPosition == 9)
                    {
                        freeStartPositionsRight.Remove(20);
                    }
                    else if (trainDriver.globalPosition == 7)
                    {
                        freeStartPositionsRight.Remove(7);

                    }
                    else if (trainDriver.globalPosition == 11)
                    {
                        freeStartPositionsRight.Remove(19);
                    }
                }

                if (!trainDriver.direction)
                {
                    // Leftward trains with codes 3, 7 and 5 are heading for left entries 0, 1 and
                    // 2 respectively.
                    if (trainDriver.globalPosition == 3)
                    {
                        freeStartPositionsLeft.Remove(0);
                    }
                    else if (trainDriver.globalPosition == 7)
                    {
                        freeStartPositionsLeft.Remove(1);

                    }
                    else if (trainDriver.globalPosition == 5)
                    {
                        freeStartPositionsLeft.Remove(2);
                    }
                }

                // Codes 12, 13 and 14 block right entries 20, 7 and 19 in either direction.
                // List.Remove on a value already gone changes nothing, so repeated removals are
                // harmless.
                if (trainDriver.globalPosition == 12)
                {
                    freeStartPositionsRight.Remove(20);
                }
                else if (trainDriver.globalPosition == 13)
                {
                    freeStartPositionsRight.Remove(7);

                }
                else if (trainDriver.globalPosition == 14)
                {
                    freeStartPositionsRight.Remove(19);
                }

            }
        }

        if (direction)
        {
            // The chosen side's list must keep at least one slot: with none, Random.Range(0, 0)
            // gives 0 and indexing the empty list throws.
            int rc = Random.Range(0, freeStartPositionsLeft.Count);
            int chosenPos = freeStartPositionsLeft[rc];
            switch (chosenPos)
            {
                case 0:
                    // Left entries sit at x = -60 and right entries at x = 60, with z = 9, 0 and
                    // -9 for up, middle and down.
                    transform.position = new Vector3(-60, 0, 9);
                    startedAt = "LeftUp";
                    break;
                case 1:
                    transform.position = new Vector3(-60, 0, 0);
                    startedAt = "LeftMiddle";
                    break;
                case 2:
                    transform.position = new Vector3(-60, 0, -9);
                    startedAt = "LeftDown";
                    break;
            }

            currentRail = Engine.railPaths[chosenPos];
            currentPercentage = 0;
        }
        else
        {
            int rc = Random.Range(0, freeStartPositionsRight.Count);
            int chosenPos = freeStartPositionsRight[rc];

            switch (chosenPos)
            {
                case 20:
                    transform.position = new Vector3(60, 0, 9);
                    startedAt = "RightUp";
                    break;
                case 7:
                    transform.position = new Vector3(60, 0, 0);
                    startedAt = "RightMiddle";
                    break;
                case 19:
                    transform.position = new Vector3(60, 0, -9);
                    startedAt = "RightDown";
                    break;

            }

            currentRail = Engine.railPaths[chosenPos];
            currentPercentage = 1;
        }
    }

    /// <summary>
    /// Looks up the index of currentRail in Engine.railPaths and translates it into a path code. A
    /// rail not in the array also yields 0, the same code as rail 0.
    /// </summary>
    public int getCurrentPosition()
    {
        int index = 0;
        foreach (BezierCurve rail in Engine.railPaths)
        {

            if (currentRail == rail)
            {
                return getPathfromCurrentIndex(index);
            }
            index++;
        }
        return 0;
    }

    /// <summary>
    /// Indices 0–8 and 17–20 map the same way in both directions; only 9–16 differ. For example,
    /// rail 9 gives 7 when moving right and 0 when moving left. Indices outside 0–20 give 0.
    /// </summary>
    public int getPathfromCurrentIndex(int index)
    {
        if (direction)
        {
            switch (index)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 5;
                case 4:
                    return 7;
                case 5:
                    return 3;
                case 6:
                    return 9;
                case 7:
                    return 13;
                case 8:
                    return 11;
                case 9:
                    return 7;
                case 10:
                    return 8;
                case 11:
                    return 14;
                case 12:
                    return 13;
                case 13:
                    return 7;
                case 14:
                    return 6;
                case 15:
                    return 12;
                case 16:
                    return 13;
                case 17:
                    return 6;
                case 18:
                    return 8;
                case 19:
                    return 14;
                case 20:
                    return 12;

            }
        }
        else
        {
            switch (index)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 5;
                case 4:
                    return 7;
                case 5:
                    return 3;
                case 6:
                    return 9;
                case 7:
                    return 13;
                case 8:
                    return 11;
                case 9:
                    return 0;
                case 10:
                    return 1;
                case 11:
                    return 7;
                case 12:
                    return 6;
                case 13:
                    return 2;
                case 14:
                    return 1;
                case 15:
                    return 7;
                case 16:
                    return 8;
                case 17:
                    return 6;
                case 18:
                    return 8;
                case 19:
                    return 14;
                case 20:
                    return 12;

            }
        }
        return 0;
    }

    public void explode(Vector3 point)
    {
        // The explosion object is destroyed after 3 s. Clearing Engine.isPlaying halts movement in
        // every driver's FixedUpdate and makes later waitAndGoToStartPoint calls do nothing.
        GameObject clone = Instantiate(explosionPrefab, point, Quaternion.identity);
        Destroy(clone, 3.0f);

        Engine.isPlaying = false;
    }
}
