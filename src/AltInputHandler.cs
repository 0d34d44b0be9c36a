/*
 * Buffers look input from a PlayerInput component. OnLook passes each Vector2 to
 * CameraMovementInputs, which stores it with the unscaled time and drops stale samples. Start
 * replaces playerInput with the component on this GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class AltInputHandler : MonoBehaviour
{
    public PlayerInput playerInput;

    public CameraMovementInputs lookInput = new CameraMovementInputs();

    [System.NonSerialized]
    public GroundbreakerMovementActions inputActions;
    public bool isUsingMouse
    {
        get
        {
            // Exact string match, so a differently named scheme reads as false.
            return playerInput.currentControlScheme == "Mouse&Keyboard";
        }
    }

    public void Start()
    {
        inputActions = new GroundbreakerMovementActions();
        // Overwrites any value assigned in the inspector.
        playerInput = GetComponent<PlayerInput>();
    }

    public void OnLook(InputValue value)
    {
        this.lookInput.OnLook(value);
    }

    public class CameraMovementInputs
    {
        [Header("Character Input Values")]
        public Vector2 look;
        /// <summary>
        /// Vector2 inputs are stored as Vector3 with the time they came in as z; inputs older than
        /// the default smoothing time are dropped as new ones come in.
        /// </summary>
        public List<Vector3> smoothingBuffer = new List<Vector3>();
        public Vector2 mostRecentOutput;

        public void OnLook(InputValue value)
        {
            this.ProcessLookInput(value.Get<Vector2>());
        }

        public void ProcessLookInput(Vector2 newLookInput)
        {
            this.smoothingBuffer.Add(new Vector3(newLookInput.x, newLookInput.y, Time.unscaledTime));
            // Runs after the Add, so the new sample, stamped with the current time, always
            // survives. For example, a sample stamped at 2.00 is dropped once a later input
            // arrives after about 2.067. Unscaled time keeps the window fixed when timeScale
            // changes.
            this.smoothingBuffer.RemoveAll(input => input.z < Time.unscaledTime - 0.06666667f);
        }

        public Vector2 GetLookInput(float smoothingBufferTime = 0.06666667f)
        {
            return this.mostRecentOutput;
        }
    }
}
