/*
 * Simulates a body made of several rigidbodies that is pushed off and hangs from a rope. Start
 * collects the bodies and pins them kinematic, builds a box collider for the rope and schedules a
 * hint arrow. PushOff hands the bodies to physics, shoves them and schedules any configured
 * failure effects. Update and CheckStopped then detect when the body has come to rest, and each
 * LateUpdate redraws the three-point rope line between the joint and its connected body.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class DropDude : MonoBehaviour
{
    /// <summary>
    /// Start fills this with every child rigidbody whose name lacks "Joint"; these are the bodies
    /// toggled kinematic and averaged when checking for a stop.
    /// </summary>
    public List<Rigidbody> rigidbodies = new List<Rigidbody>();
    public Rigidbody pushingPointRigidbody;
    public Rigidbody upperPushPoint;
    public float pushPower;
    public SpringJoint ropeJoint;
    public GameObject bodyConnectPointGameobject;
    public Vector3 startingPos;
    public Quaternion startingRot;

    public GameObject[] damagedHarnessObjects;
    public GameObject[] badChestStrapObjects;

    private float currentVelocity = 0;

    public bool guyDropped = false;
    /// <summary>
    /// Update sets this once any body exceeds 0.5 after the drop, so CheckStopped cannot report a
    /// stop before the body has begun to move.
    /// </summary>
    private bool checkingForStoppage = false;

    public bool dropHimNow = false;

    private LineRenderer line;

    public bool badHarness = false;
    public bool badCheststrap = false;
    public bool badAnchorPoint = false;

    private BoxCollider col;

    public GameObject hintArrow;
    private Task showHintTask;

    public AudioClip[] pushSounds;

    void Start()
	{
        Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();

        for (int i = 0; i < rbs.Length; i++)
        {
            if (!rbs[i].name.Contains("Joint"))
            {
                rigidbodies.Add(rbs[i]);
            }
        }

        ToggleDroppable(false);

        line = GetComponentInChildren<LineRenderer>();

        // The rope collider is a separate object parented to the line, and UpdateCollider sets its
        // world position, size and rotation every frame.
        col = new GameObject("Collider").AddComponent<BoxCollider>();
        col.gameObject.layer = 9;
        NGUITools.AddMissingComponent<RopeCollider>(col.gameObject);
        NGUITools.AddMissingComponent<Rigidbody>(col.gameObject);
        col.isTrigger = false;
        col.transform.parent = line.transform;
		if (ropeJoint.connectedBody == null)
		{
            ropeJoint.connectedBody = GameObject.Find("RopeConnectPoint").GetComponent<Rigidbody>();
		}
        // If the body starts farther from the anchor than maxDistance, the limit is raised to that
        // distance so the spring does not yank it back; for example, bodies 3.2 apart with
        // maxDistance 2.5 get a maxDistance of 3.2.
        float originalDistance = Vector3.Distance(ropeJoint.transform.position, ropeJoint.connectedBody.transform.position);
		if (originalDistance > ropeJoint.maxDistance)
		{
            Debug.Log("Making line longer");
            ropeJoint.maxDistance = originalDistance;
		}

        hintArrow.SetActive(false);
        showHintTask = Task.DeferredCall(5, () => hintArrow.SetActive(true));
    }

    void Update()
    {
        if (guyDropped && !checkingForStoppage)
        {
            for (int i = 0; i < rigidbodies.Count; i++)
			{
                if (rigidbodies[i].velocity.magnitude > 0.5f)
                {
                    checkingForStoppage = true;
                }
			}
        }
    }

    public void BreakAnchorPoint()
	{
        // The anchor body becomes dynamic so it falls with the rope, and the rope collider is
        // disabled so LateUpdate draws the line straight.
        ropeJoint.connectedBody.isKinematic = false;
        ropeJoint.connectedBody.useGravity = true;
        ropeJoint.connectedBody.GetComponent<Collider>().enabled = true;
        col.enabled = false;
	}

    public void Reset()
    {
        guyDropped = false;
        checkingForStoppage = false;
        ToggleDroppable(false);
        transform.localPosition = startingPos;
        transform.localRotation = startingRot;
    }

    private void OnDragOver()
    {
        if (!guyDropped)
        {
            PushOff();
        }
    }

    public void ToggleDroppable(bool droppable)
    {
        for (int i = 0; i < rigidbodies.Count; i++)
        {
            rigidbodies[i].isKinematic = !droppable;
        }
    }

    public void PushOff()
    {
        GetComponent<Animator>().enabled = false;

        hintArrow.SetActive(false);
        showHintTask.Stop();

        ToggleDroppable(true);

        pushingPointRigidbody.AddForce(pushPower * transform.forward);
        pushingPointRigidbody.AddTorque(new Vector3(UnityEngine.Random.Range(-90f, 90f), UnityEngine.Random.Range(5f, 25f), UnityEngine.Random.Range(5f, 15f)));
        guyDropped = true;

        AudioManager.instance.PlaySFXClip(pushSounds[UnityEngine.Random.Range(0, pushSounds.Length)]);

        // Each failure effect waits 0.6 seconds, so the fall is under way before a strap gives out
        // or the anchor breaks.
        if (badCheststrap)
        {
            Task.DeferredCall(0.6f, () => ToggleBadChestStrapObjects());
        }
        if (badHarness)
        {
            Task.DeferredCall(0.6f, () => ToggleDamagedHarnessObjects());
        }
        if (badAnchorPoint)
        {
            Task.DeferredCall(0.6f, () => BreakAnchorPoint());
        }
    }

    public bool CheckStopped()
    {
        currentVelocity = 0;
        for (int i = 0; i < rigidbodies.Count; i++)
        {
            currentVelocity += rigidbodies[i].velocity.magnitude;
        }
        // The mean speed must drop below 0.4; for example, speeds 0.2, 0.3 and 0.5 average 0.33,
        // which counts as stopped once checkingForStoppage is set.
        currentVelocity /= rigidbodies.Count;
        if (currentVelocity < 0.4f && checkingForStoppage)
        {
            return true;
        }
        return false;
    }

    public void ToggleDamagedHarnessObjects()
    {
        for (int i = 0; i < damagedHarnessObjects.Length; i++)
        {
            damagedHarnessObjects[i].SetActive(false);
        }
    }

    public void ToggleBadChestStrapObjects()
    {
        for (int i = 0; i < badChestStrapObjects.Length; i++)
        {
            badChestStrapObjects[i].SetActive(false);
        }
        upperPushPoint.AddForce(1000f * transform.forward);
    }

    public void SetRopeStuff(float breakForce, float length)
    {
        ropeJoint.breakForce = breakForce;
        ropeJoint.maxDistance = length;
    }

    void LateUpdate()
    {
		// Unity destroys a joint whose breakForce is exceeded, and this check then hides the rope
		// instead of reading the destroyed joint.
		if (ropeJoint == null)
		{
            line.enabled = false;
            return;
        }
        Vector3 start = ropeJoint.transform.position;
        Vector3 end = ropeJoint.connectedBody.transform.position;

        UpdateCollider(start, end);

        // Positions 0 and 2 are the rope ends. Position 1 is the bend at the collision point, or
        // it sits on the start when nothing is hit, which draws a straight rope.
        line.SetPosition(0, start);
        line.SetPosition(2, end);

        if (col.enabled && col.GetComponent<RopeCollider>().isColliding)
        {
            line.SetPosition(1, col.GetComponent<RopeCollider>().collisionPoint);
		}
		else
		{
            line.SetPosition(1, ropeJoint.transform.position);
        }

        line.enabled = true;
    }

    private void UpdateCollider(Vector3 startPos, Vector3 endPos)
    {
        // The box's X axis spans the rope length. Only the XY projection sets its rotation about
        // Z, so any Z difference between the ends is ignored.
        float width = Vector3.Distance(startPos, endPos);
        col.size = new Vector3(width, 0.1f, 0.1f);
        Vector3 midPoint = (startPos + endPos) / 2;
        col.transform.position = midPoint;
        //Rotation
        float slope = Mathf.Abs(startPos.y - endPos.y) / Mathf.Abs(startPos.x - endPos.x);
        // Start (0,0) to end (2,2) gives slope 1 and 45 degrees; start (2,0) to end (0,2) counts
        // as sloped negative and gives -45. Equal x values divide by zero, so a vertical rope gets
        // infinite slope and 90 degrees.
        var SlopedInNegative = (startPos.y < endPos.y && startPos.x > endPos.x) ||
                               (endPos.y < startPos.y && endPos.x > startPos.x);
        if (SlopedInNegative)
        {
            slope *= -1;
        }
        var tanInverse = (float)Math.Atan(slope);
        var degrees = tanInverse * Mathf.Rad2Deg;
        col.transform.rotation = Quaternion.Euler(new Vector3(0, 0, degrees));
    }

    public void SetFeetHit()
    {
        InjuryController.SetFeetHit();
    }

    public void SetBodyHit()
    {
        InjuryController.SetBodyHit();
    }
}
