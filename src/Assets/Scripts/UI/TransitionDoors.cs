/*
 * Animates the transition doors between screens. close_doors slides both doors shut, then fires
 * sparks, a sound, a camera-free shake of this object and the gear spin. It finally sets
 * UIScreenSwapper.doorOpenReady to signal that the next step may proceed. open_doors slides them
 * back, with easing controlled by acceleration, and clears closed. Clearing closed is also what
 * stops the gear coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TransitionDoors : MonoBehaviour
{
    // fields for animation curve evaluations
    public float gearSpinSpeed;
    public float gearAccelerationTime;

    public float topSpeed;
    public float acceleration;

    public float magnitude;

    // refs for transition doors
    public GameObject topStartPos;
    public GameObject topEndPos;

    public GameObject botStartPos;
    public GameObject botEndPos;

    //refs for spark effect
    public AudioSource clang;
    public GameObject[] sparkEffects;

    public Image topDoor;
    public Image botDoor;

    // refs for gear
    public Image gearLeft;
    public Image gearRight;

    //checks for closed
    public bool closed;

    //function to call for transition open/close
    public void close_doors()
    {
        StartCoroutine(door_close());
    }

    public void open_doors()
    {
        StartCoroutine(door_open());
    }

    /*********************
     * DOOR TRANSITIONS
     *********************/

    // shuts the transition doors
    IEnumerator door_close()
    {
        float t = 0.0f;
        // The loop stops as soon as either door comes within 0.1 units of its end point, not only
        // when both do.
        while (Mathf.Abs(topDoor.gameObject.transform.position.y - topEndPos.transform.position.y) > 0.1f
                   && Mathf.Abs(botDoor.gameObject.transform.position.y - botEndPos.transform.position.y) > 0.1f)
        {
            // Dividing by 0.2 makes t reach 1 in about 0.2 seconds at a time scale of 1. Lerp
            // clamps t above 1, so the doors rest at the end points.
            t += Time.deltaTime * (Time.timeScale / 0.2f);
            topDoor.transform.position = Vector3.Lerp(topStartPos.transform.position, topEndPos.transform.position, t);
            botDoor.transform.position = Vector3.Lerp(botStartPos.transform.position, botEndPos.transform.position, t);
            yield return 0;
        }

        closed = true;

        // activate effects from spark poles
        foreach(GameObject spark in sparkEffects)
        {
            // Spawns an active copy of each spark template at its position and rotation; the
            // templates themselves stay in the array.
            Instantiate(spark, spark.transform.position, spark.transform.rotation).SetActive(true);
            spark.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        clang.Play();
        StartCoroutine(shake());
        StartCoroutine(spin_gear());
        UIScreenSwapper.doorOpenReady = true;

        yield return null;
    }

    // opens transition doors
    IEnumerator door_open()
    {

        // Starting at 0.2 with a 1.5-second rate, t reaches 1 after about 1.2 seconds. Raising t
        // to acceleration means values above 1 start slowly and speed up toward the start
        // positions.
        float t = 0.2f;

        foreach (GameObject spark in sparkEffects)
        {
            spark.SetActive(false);
        }

        float timeTracker = 1f;

        while (Mathf.Abs(topDoor.gameObject.transform.position.y - topStartPos.transform.position.y) > 0.1f
                   && Mathf.Abs(botDoor.gameObject.transform.position.y - botStartPos.transform.position.y) > 0.1f)
        {
            t += Time.deltaTime *  (Time.timeScale / 1.5f);
            timeTracker -= Time.deltaTime;
            topDoor.transform.position = Vector3.Lerp(topEndPos.transform.position, topStartPos.transform.position,
                Mathf.Pow(t,acceleration));
            botDoor.transform.position = Vector3.Lerp(botEndPos.transform.position, botStartPos.transform.position,
                Mathf.Pow(t,acceleration));
            yield return 0;
        }

        closed = false;

        yield return null;
    }

    /*********************
     * GEAR EFFECTS
     *********************/

    // houses logic to move the gear
    IEnumerator spin_gear()
    {
        float speed = 0f;
        float currentTime = 0f; // To illustrate acceleration
        while (closed)
        {
            currentTime += Time.deltaTime;
            if (speed < topSpeed)
            {
                // Speed eases from gearSpinSpeed toward topSpeed over gearAccelerationTime, then
                // is raised to the power 1.5. Once it reaches topSpeed it stops changing.
                speed = Mathf.Pow(Mathf.Lerp(gearSpinSpeed, topSpeed, currentTime/gearAccelerationTime),1.5f);
            }

            //left
            gearLeft.transform.Rotate(Vector3.forward, speed);
            //right
            gearRight.transform.Rotate(Vector3.back, speed);

            //wait for next frame
            yield return new WaitForSeconds(0.01f);
        }

        yield return null;
    }

    IEnumerator shake()
    {
        float elapsed = 0.0f;
        Vector3 originalPos = this.gameObject.transform.position;

        while (elapsed < 0.5f && magnitude > 0f)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / (0.5f);
            // The damper stays at 1 for the first 75% of the half second, then falls linearly to
            // 0. At 87.5%, 4*0.875-3 = 0.5, so the offset is halved.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            this.gameObject.transform.position = new Vector3(originalPos.x + x, originalPos.y + y, originalPos.z);

            yield return null;
        }
        // Restores the exact starting position, so the random offsets leave no drift.
        this.gameObject.transform.position = originalPos;
    }
}
