/*
 * Moves an NPC toward a target through its Rigidbody and any WheelCollider children. Init must run
 * first to cache these parts, and StartMovement then arms a target and flags. FixedUpdateMe is not
 * a Unity message, so an outside caller has to run it. While moving, it drives the wheels forward
 * and turns, or reverses them, and lifts or lowers the body; once stopped, it brakes.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class NPCMovement : MonoBehaviour
{
    public bool CanDebug;


    private bool canRotate;
    [Header("Movement Attributes")]
    public float MoveSpeed = 100;
    public float RotateSpeed = 360f;

    [Header("Movement Attributes Car")]
    public float MoveTorque = 100;
    public float AdditionalBrakeTorque = 1;
    /// <summary>
    /// Init fills this with GetComponentsInChildren, which replaces the list contents; a unit
    /// without wheel colliders gets an empty list, so every wheel loop is skipped.
    /// </summary>
    private List<WheelCollider> wheel = new List<WheelCollider>();


    private bool moveUp, moveDown;

    private Rigidbody rb;
    private Transform target;
    private NPCBehaviour behaviour;
    private bool CanMove;


    public void Init()
    {
        rb = GetComponent<Rigidbody>();
        behaviour = GetComponent<NPCBehaviour>();
        GetComponentsInChildren<WheelCollider>(wheel);

    }

    public void StartMovement(Transform Target, bool rotation, bool Up, bool Down)
    {


        // A null Target is ignored: the previous target, the flags and CanMove stay as they were.
        if (Target != null)
        {
            target = Target;
            canRotate = rotation;
            moveUp = Up;
            moveDown = Down;
            CanMove = true;

        }
    }
    public void FixedUpdateMe()
    {
        if (CanMove)
        {
            if (target != null)
            {
                if (CanDebug)
                {
                    print(target.name);
                }

                if (canRotate)
                {
                    for (int i = 0; i < wheel.Count; i++)
                    {
                        if (wheel[i] != null)
                        {
                            wheel[i].brakeTorque = 0;
                            wheel[i].motorTorque = MoveTorque;

                        }
                    }
                    behaviour.LookAtCustom(RotateSpeed, target);
                }

                else if (!canRotate)
                {
                    // Without rotation the wheels run backwards at twice the torque, e.g.
                    // MoveTorque 100 gives -200, and no turning is done.
                    for (int i = 0; i < wheel.Count; i++)
                    {
                        if (wheel[i] != null)
                        {
                            wheel[i].brakeTorque = 0;
                            wheel[i].motorTorque = -MoveTorque * 2;
                        }
                    }
                }
            }
            if (moveUp)
            {
                rb.useGravity = false;
                // Each call moves MoveSpeed × Time.deltaTime along local up, e.g. 100 × 0.02 = 2
                // units; gravity is off while rising and back on when descending.
                rb.MovePosition(transform.position + transform.up * Time.deltaTime * MoveSpeed);
            }

            if (moveDown)
            {
                rb.useGravity = true;
                rb.MovePosition(transform.position + -transform.up * Time.deltaTime * MoveSpeed);
            }



        }

        else if (!CanMove)
        {
            for (int i = 0; i < wheel.Count; i++)
            {
                if (wheel[i] != null)
                {
                    // Brake is MoveTorque × 150 × AdditionalBrakeTorque, e.g. 100 × 150 × 1 =
                    // 15000; motor torque left from the last moving step is not cleared.
                    wheel[i].brakeTorque = MoveTorque * 30 * 5 * AdditionalBrakeTorque;
                }
            }
        }

    }

    /// <summary>
    /// Leaves the wheel torques as they were; braking happens in the next FixedUpdateMe.
    /// </summary>
    public void StopMovement()
    {
        CanMove = false;
    }

    public void ChangeRotation(bool boolean)
    {
        canRotate = boolean;
    }

    public void MoverDead()
    {
        // Clears linear velocity and brakes the wheels at once, since a dead unit gets no
        // more FixedUpdateMe; angular velocity is left unchanged.
        CanMove = false;
        rb.velocity = Vector3.zero;
        FixedUpdateMe();
    }


}
