/*
 * Computes the character's velocity each frame for CI_FPS, which adds gravity and writes the
 * result to the Rigidbody. MoveUpdate first adjusts capsule height and head bob, then runs a
 * ground check with up to five rays. It chooses walking or air motion from the grounded result.
 * Walking velocity is built in local space against the ground normal and may be bent down onto
 * slopes by StickToGround. Air motion accelerates toward the input and steers the horizontal
 * velocity. Head bob also times footsteps on the floor type found by the ground rays.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterMovement : MonoBehaviour
{
    public enum MoveState
    {
        Walk,
        Sprint,
        Air,
        Locked
    }

    /// <summary>
    /// In the grounded branch, only the Walk state produces motion; any other state returns zero
    /// there.
    /// </summary>
    public MoveState state;
    private CapsuleCollider coll;

    //Core Motion
    [Header("Core Movement")]
    [Range(1, 10)] [SerializeField] private float maxSpeed = 5;
    /// <summary>
    /// Added to speed when moving backward, so the default 5 becomes 4.
    /// </summary>
    [SerializeField] private float backModifier = -1;
    /// <summary>
    /// Scaled by sideways input; for example, full sideways input at the default 5 gives 4.5.
    /// </summary>
    [SerializeField] private float sideModifier = -0.5f;
    [SerializeField] private float maxCrouchSpeed = 2;
    [SerializeField] private float accel = 1;
    [SerializeField] private float airAccel = 3;
    [SerializeField] private float airControl = 0.3f;
    [SerializeField] private float airTurnSpeed = 3;
    [SerializeField] private float friction = 4;
    [SerializeField] private float jumpSpeed = 8;
    [SerializeField] private float gravityMag = 6;
    [SerializeField] private float maxStickAngle = 30;

    public Vector3 gravity { get { return Vector3.down * gravityMag; } }

    //Crouching
    [Header("Crouch")]
    [SerializeField] private Transform camLoc;
    bool crouch;
    bool forceCrouch;
    [SerializeField] private float crouchHeight = 1.3f;
    [SerializeField] private float standHeight = 1.75f;
    [SerializeField] private float heightChangeSpeed = 4;

    //Head Bob
    [Header("Head Bob")]
    [SerializeField] private AnimationCurve headBob;
    [SerializeField] private float bobRate;
    [SerializeField] private float crouchBobRate;
    [SerializeField] private float bobAmount = 0.1f;
    private float bobTime;
    private List<Vector3> smoothedHeadPositions = new List<Vector3>();
    private float lastHeight;

    //Ground Check
    [Header("Ground")]
    [SerializeField] private LayerMask groundLayers;
    [SerializeField] private CharacterFootsteps footstep;
    private Vector3[] castPoints = new Vector3[5];
    bool grounded;
    RaycastHit groundHit;
    FloorType floor;

    // Start is called before the first frame update
    void Awake()
    {
        coll = GetComponent<CapsuleCollider>();
        coll.height = standHeight;
        lastHeight = 0;
    }

    /// <summary>
    /// Returns true when the grounded state is unchanged and false on the frame it changes. Landing
    /// sets Walk, while leaving the ground only clears grounded.
    /// </summary>
    private bool CheckGrounded()
    {
        if (GroundCast())
        {
            if (grounded) return true;
            grounded = true;
            state = MoveState.Walk;
            return false;
        }
        else if (grounded)
        {
            grounded = false;
            return false;
        }
        return true;
    }

    private bool GroundCast()
    {
        // Rays start 0.79 above the position and reach 0.85 down, so they detect ground up to 0.06
        // below it.
        float height = 0.85f;
        float castRadius = 0.35f;

        castPoints[0] = transform.position + transform.up * (height - 0.06f);

        if (Physics.Raycast(castPoints[0], Vector3.down, out groundHit, height, groundLayers))
        {
            if (footstep != null) floor = footstep.GetFloor(groundHit);
            return true;
        }

        // If the center ray misses, four more rays are cast 0.35 ahead, behind, right and left.
        // The first hit wins and sets groundHit and the floor type.
        castPoints[1] = castPoints[0] + transform.forward * castRadius;

        if (Physics.Raycast(castPoints[1], Vector3.down, out groundHit, height, groundLayers))
        {
            if (footstep != null) floor = footstep.GetFloor(groundHit);
            return true;
        }

        castPoints[2] = castPoints[0] - transform.forward * castRadius;

        if (Physics.Raycast(castPoints[2], Vector3.down, out groundHit, height, groundLayers))
        {
            if (footstep != null) floor = footstep.GetFloor(groundHit);
            return true;
        }

        castPoints[3] = castPoints[0] + transform.right * castRadius;

        if (Physics.Raycast(castPoints[3], Vector3.down, out groundHit, height, groundLayers))
        {
            if (footstep != null) floor = footstep.GetFloor(groundHit);
            return true;
        }

        castPoints[4] = castPoints[0] - transform.right * castRadius;

        if (Physics.Raycast(castPoints[4], Vector3.down, out groundHit, height, groundLayers))
        {
            if (footstep != null) floor = footstep.GetFloor(groundHit);
            return true;
        }

        return false;
    }

    public Vector3 MoveUpdate(Vector3 velocity, CharacterInput input)
    {
        CamHeightUpdate(input);

        Vector3 returnVector = Vector3.zero;

        // A false check means grounded just changed, so that frame uses air motion, including the
        // landing frame.
        bool check = CheckGrounded();

        if (check && grounded)
        {
            if (state == MoveState.Walk)
            {
                returnVector = WalkMotion(velocity, returnVector, input);
            }
        }
        else
        {
            returnVector = AirMotion(velocity, check, input);
            if (!grounded) state = MoveState.Air;
        }

        return returnVector;
    }

    private void CamHeightUpdate(CharacterInput input)
    {
        forceCrouch = HeadCast();
        // HeadCast returns true only while already crouching, so it keeps the character crouched
        // under low ceilings but can't start a crouch.
        crouch = forceCrouch || input.GetButton("Crouch");

        float height = crouch ? crouchHeight : standHeight;

        float lastHeight = coll.height;
        coll.height = Mathf.MoveTowards(coll.height, height, heightChangeSpeed * Time.deltaTime);

        float changeHeight = coll.height - lastHeight;
        // In the air the transform shifts opposite to the height change. For example, shrinking by
        // 0.1 raises it by 0.1, so the capsule top stays in place and the feet lift.
        if (state == MoveState.Air) transform.position -= transform.up * (changeHeight);

        // The pivot is at the bottom of the capsule, so the center sits half the height up.
        coll.center = new Vector3(0, coll.height / 2, 0);

        camLoc.localPosition = new Vector3(camLoc.localPosition.x, coll.height - 0.2f, camLoc.localPosition.z);

        camLoc.localPosition += Vector3.up * HeadBob(0, input);
    }

    private float HeadBob(float height, CharacterInput input)
    {
        if (state == MoveState.Walk)
        {
            if (input.MoveVector().magnitude > 0)
            {
                float rate = crouch ? crouchBobRate : bobRate;

                float tempBobTime = bobTime;

                // bobTime counts bob cycles, and each whole number crossed is one step.
                bobTime += Time.deltaTime / rate;

                height += headBob.Evaluate(bobTime % 1) * bobAmount;

                // A step plays when bobTime passes an integer, or on the first moving frame
                // starting from 0. For example, rate 0.5 at 60 fps adds about 0.033 per frame,
                // which gives one step every 30 frames.
                if (footstep != null && (Mathf.Floor(bobTime) != Mathf.Floor(tempBobTime) || tempBobTime == 0)) footstep.Footstep(floor);

                lastHeight = height;
                return height;
            }
        }
        // When not walking with input, the offset eases back to 0 by at most one unit per second
        // and the cycle resets.
        height = Mathf.MoveTowards(lastHeight, height, Time.deltaTime);
        bobTime = 0;
        lastHeight = height;
        return height;
    }

    private bool HeadCast()
    {
        if (!crouch) return false;
        return Physics.Raycast(transform.position, transform.up, standHeight, groundLayers);
    }

    private Vector3 WalkMotion(Vector3 velocity, Vector3 returnVector, CharacterInput input)
    {
        bool jump = input.GetButton("Jump");

        Vector3 localVelocity = transform.InverseTransformDirection(velocity);
        localVelocity.y = 0;

        float speed = crouch ? maxCrouchSpeed : maxSpeed;

        Vector3 moveVector = input.MoveVector();
        if (moveVector.z < 0) speed += backModifier;
        else speed += sideModifier * Mathf.Abs(moveVector.x);

        moveVector *= speed;

        Vector3 localNormal = transform.InverseTransformDirection(groundHit.normal);

        // Input is projected onto the slope plane and rescaled to full speed, so uphill and
        // downhill keep the same speed; zero input stays zero.
        moveVector = Vector3.ProjectOnPlane(moveVector, localNormal).normalized * speed;

        // Friction applies when the target is slower than the current speed, and accel applies
        // otherwise. Either one is a per-frame step that is not scaled by frame time.
        float walkAccel = moveVector.magnitude < localVelocity.magnitude ? friction : accel;

        returnVector = Vector3.MoveTowards(localVelocity, moveVector, walkAccel);

        returnVector = Vector3.ClampMagnitude(returnVector, speed);
        returnVector.y = moveVector.y;

        if (jump)
        {
            float moveUp = Mathf.Max(0, transform.InverseTransformDirection(velocity).y);
            // Adds jumpSpeed and gravityMag to the slope component plus any upward speed, then
            // caps the total at jumpSpeed.
            returnVector.y += jumpSpeed + gravityMag + moveUp;

            if (returnVector.y > jumpSpeed) returnVector.y = jumpSpeed;
        }
        else if (moveVector.magnitude > 0)
        {
            returnVector.y =  transform.InverseTransformDirection(velocity).y;
        }
        else if (!jump)
        {
            // With no input, local y becomes gravityMag times frame time, which offsets the frame
            // of gravity that CI_FPS adds.
            returnVector.y = gravityMag * Time.deltaTime;
        }



        // Only walking on level or downhill ground, without jumping, is pulled onto the ground.
        if (!jump && moveVector.magnitude > 0 && moveVector.y <= 0)
        {
            returnVector = StickToGround(transform.TransformDirection(returnVector));

        }
        else
        {
            returnVector = transform.TransformDirection(returnVector);
        }

        return returnVector;
    }

    private Vector3 AirMotion(Vector3 velocity, bool check, CharacterInput input)
    {
        Vector3 moveInput = input.MoveVector();

        Vector3 localVelocity = transform.InverseTransformDirection(velocity);
        // MoveVector is normalized, so this is either maxSpeed or 0.
        float maxVelocity = moveInput.magnitude * maxSpeed;
        float turnDot = Vector3.Dot(localVelocity, moveInput);

        // diff is how much speed the input direction still lacks; the added speed is capped at
        // diff so it can't overshoot.
        float diff = maxVelocity - turnDot;

        if (diff > 0)
        {
            float addSpeed = airAccel * Time.deltaTime * maxVelocity;
            if (addSpeed > diff) addSpeed = diff;

            localVelocity.x += addSpeed * moveInput.x;
            localVelocity.z += addSpeed * moveInput.z;

            if (moveInput.magnitude <= 0.1f) return transform.TransformDirection(localVelocity);
        }

        float upSpeed = localVelocity.y;

        // Jump counts only when grounded, which is already true on the landing frame.
        if (input.GetButton("Jump") && grounded) upSpeed = jumpSpeed + gravityMag;

        localVelocity.y = 0;
        float speed = localVelocity.magnitude;
        localVelocity = localVelocity.normalized;

        // Steering grows with the square of speed along the input. For example, airControl 0.3 and
        // turnDot 2 at 60 fps give 32 × 0.3 × 4 / 60 ≈ 0.64.
        float steerAmount = 32 * airControl * turnDot * turnDot * Time.deltaTime;

        if (turnDot > 0.01f)
        {
            localVelocity.x = Mathf.Abs(localVelocity.x) * speed * moveInput.x * steerAmount;
            localVelocity.z = Mathf.Abs(localVelocity.z) * speed * moveInput.z * steerAmount;
            localVelocity.Normalize();
        }

        localVelocity.x *= speed;
        if (upSpeed > 10) upSpeed = 10;
        localVelocity.y = upSpeed;
        localVelocity.z *= speed;

        // The velocity moves toward the target by at most airTurnSpeed per second, so air velocity
        // changes gradually.
        return Vector3.MoveTowards(velocity, transform.TransformDirection(localVelocity), airTurnSpeed * Time.deltaTime);
    }

    private Vector3 StickToGround(Vector3 velocity)
    { 
        //Extra gravity
        float extraGravityMag = -(velocity.magnitude / maxSpeed);

        // Off the ground, local vertical speed is limited to at most that value.
        if (!grounded)
        {
            Vector3 localVelocity = transform.InverseTransformDirection(velocity);
            localVelocity.y = localVelocity.y > extraGravityMag ? extraGravityMag : localVelocity.y;
            return transform.TransformDirection(localVelocity);
        }

        Vector3 predictedPosition = transform.position + velocity * Time.deltaTime;

        RaycastHit hit;
        // Casts from one unit above the predicted next-frame position down up to 10 units to find
        // the ground ahead.
        if (Physics.Raycast(predictedPosition + Vector3.up, Vector3.down, out hit, 10, groundLayers))
        {
            Debug.DrawLine(predictedPosition, hit.point, Color.blue, 2);
            Vector3 localPoint = hit.point - transform.position;
            // Extra downward speed is added only when the ground point lies within maxStickAngle
            // of the direction of travel, so a steep drop ahead is not followed.
            if (Vector3.Angle(velocity, localPoint) < maxStickAngle)
            {
                velocity += transform.TransformDirection(Vector3.up * extraGravityMag);
            }
        }

        return velocity;
    }
}
