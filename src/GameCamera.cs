/*
 * Moves the gameplay camera each frame toward a point computed from the followed target, the
 * static zOffset and the screen-position ratios. The move eases with Lerp scaled by camSpeed.
 * Other code steers it by toggling locked, setting offsets or event-camera ratios, running timed
 * zoom coroutines and requesting shakes. A separate push-lock mode holds the camera at a fixed
 * offset from the player while the dad animation plays. The projection multipliers are computed
 * once in Awake, and the static properties read through the instance set there.
 */
using System;
using UnityEngine;
using System.Collections;
using Happy.TileSystem;

public class GameCamera : MonoBehaviour
{
    public static GameCamera instance = null;

    public const float HEIGHT_THRESHOLD = 60f;
    public const float Z_OFFSET_DEFAULT = -200;
    private const float NORMAL_CAMERA_SPEED = 4f;

    [Range(0, 1)]
    public float boyPosRatioX = 0.7f;
    [Range(0, 1)]
    public float boyPosRatioY = 0.81f;

    private float X_LEFTMOST_OFFSET;

    private float Z_OFFSET_BUFFED;

    //Value for push threshold when camera is rotating
    private Vector3 ROTATED_PUSH_THRESHOLD = new Vector3(60f, 26f, 0);
    private Vector3 PUSH_POSITION_THRESHOLD = new Vector3(60f, 56f, 0);

    public Animation dadAnim; // Value of this is serialized in the scene
    public bool enabledDadPush = false;
    public bool pushCameraLock = false;
    /// <summary>
    /// Switches between the two vectors above: ResetGameCamera picks the rotated one for the ship
    /// world and the normal one otherwise.
    /// </summary>
    private Vector3 pushThreshold;

    public static float xOffset = 0;
    public static float yOffset = 0;

    public static float zOffset = 0;

    private static float cameraFieldOfView;

    public bool locked = true;
    /// <summary>
    /// True while a SetZOffset coroutine is holding a temporary zOffset.
    /// </summary>
    public static bool isInCouroutine;

    public float xOffsetDefault = 60;
    public float yOffsetDefault = 55;

    public float boyHeightToCamDistanceRatio = 0.5f;

    public Transform skyTF;

    private float shakeStopTime = -1f;

    /// <summary>
    /// float.MinValue means no event override is active; SetEventCamera sets these and
    /// ResetGameCamera clears them.
    /// </summary>
    private float boyPosRatioX_temp = float.MinValue;
    private float boyPosRatioY_temp = float.MinValue;

    /// <summary>
    /// Static, filled in Awake from the field of view and the local pitch angle in degrees.
    /// They take the half-angles above and below the view axis.
    /// </summary>
    private static float MULTIPLIER_FOR_POS_X_CALCULATION;
    private static float MULTIPLIER_FOR_POS_Y_CALCULATION;
    private static float MULTIPLIER_FOR_MAX_Y; //used to calculate current z to get y
    private static float MULTIPLIER_FOR_MAX_X; //used to calculate current z to get x

    private Transform myTransform;
    private Vector4 curWorldOffsets;
    private Transform target;

    public float camSpeed = NORMAL_CAMERA_SPEED;

    public bool debugMode = false;

    public static float yMax
    {
        get
        {
            // |zOffset| times tan(half fov − pitch), plus the camera height. At fov 60, pitch 0, z
            // −200 and camera y 90 this gives about 115.5 + 90 = 205.5.
            return Mathf.Abs(zOffset) * MULTIPLIER_FOR_MAX_Y + instance.myTransform.position.y;
        }
    }

    public static float screenWidth
    {
        get
        {
            // Visible width at distance |zOffset|: at fov 60, pitch 0, aspect 16:9 and z −200 it
            // is 1.155 × 200 × 1.778 ≈ 410.6.
            return Mathf.Abs(zOffset) * MULTIPLIER_FOR_MAX_X * instance.camera.aspect;
        }
    }

    void Awake()
    {
        instance = this;
        myTransform = transform;

        cameraFieldOfView = camera.fieldOfView;
        // Scales with the screen's height-to-width ratio: a 1920 wide, 1080 high screen gives
        // 78.75.
        xOffsetDefault = 140f * Screen.height / Screen.width;

        xOffset = xOffsetDefault;
        yOffset = yOffsetDefault;
        zOffset = Z_OFFSET_DEFAULT;

        curWorldOffsets = new Vector4(xOffset, yOffset, zOffset, 0);
        X_LEFTMOST_OFFSET = xOffsetDefault + 10;

        pushThreshold = PUSH_POSITION_THRESHOLD;

        // DeltaAngle turns an euler angle such as 354 into −6, so the pitch is signed.
        float pitch = Mathf.DeltaAngle(0f, myTransform.localEulerAngles.x);
        // Average of the tangents above and below the view axis; at pitch 0 it is just tan(fov/2).
        // None of these are recomputed when SetCameraRotation later changes the tilt.
        MULTIPLIER_FOR_POS_X_CALCULATION = (Mathf.Tan(Mathf.Deg2Rad * (camera.fieldOfView * 0.5f + pitch))
            + Mathf.Tan(Mathf.Deg2Rad * (camera.fieldOfView * 0.5f - pitch))) * 0.5f;
        MULTIPLIER_FOR_POS_Y_CALCULATION = Mathf.Tan(Mathf.Deg2Rad * (camera.fieldOfView * 0.5f + pitch));

        MULTIPLIER_FOR_MAX_Y = Mathf.Tan(Mathf.Deg2Rad * (camera.fieldOfView * 0.5f - pitch));
        MULTIPLIER_FOR_MAX_X = Mathf.Tan(Mathf.Deg2Rad * (camera.fieldOfView * 0.5f + pitch))
            + Mathf.Tan(Mathf.Deg2Rad * (camera.fieldOfView * 0.5f - pitch));
    }

    void Start()
    {
        camera.transparencySortMode = UnityEngine.TransparencySortMode.Orthographic;

        target = MainCharacter.tf;

        camSpeed = NORMAL_CAMERA_SPEED;
    }

    void Update()
    {
        //Do not break other's camera tween animation
        if (locked == true)
        {
            return;
        }

        Vector3 playerPosition = target.position;
        Vector3 myPosition = myTransform.position;

        if (pushCameraLock == true)
        {
            // Push lock follows the player at pushThreshold, easing 25 times faster than normal.
            // It skips the ratio framing, the treadmill reset, the shake and the fall handling.
            myPosition.z = zOffset;
            myPosition.x = playerPosition.x + pushThreshold.x;
            myPosition.y = playerPosition.y + pushThreshold.y;

            myTransform.position = Vector3.Lerp(myTransform.position, myPosition, Time.deltaTime * camSpeed * 25);
            return;
        }

        myPosition.z = zOffset;

        // Height depends on zoom alone: fov 60, pitch 0, z −200 and ratio 0.81 give 0.577 × 200 ×
        // 0.81 ≈ 93.5. The x lead works the same way but times aspect: ratio 0.7 at 16:9 puts the
        // camera about 143.6 ahead of the player.
        if (boyPosRatioY_temp != float.MinValue)
            myPosition.y = MULTIPLIER_FOR_POS_Y_CALCULATION * Mathf.Abs(zOffset) * boyPosRatioY_temp;
        else
            myPosition.y = MULTIPLIER_FOR_POS_Y_CALCULATION * Mathf.Abs(zOffset) * boyPosRatioY;

        //Follow player x position
        if (boyPosRatioX_temp != float.MinValue)
            myPosition.x = playerPosition.x + MULTIPLIER_FOR_POS_X_CALCULATION * Mathf.Abs(zOffset) * camera.aspect * boyPosRatioX_temp;
        else
            myPosition.x = playerPosition.x + MULTIPLIER_FOR_POS_X_CALCULATION * Mathf.Abs(zOffset) * camera.aspect * boyPosRatioX;

        //Follow player y position
        float limitHeight = Mathf.Abs(zOffset) * MULTIPLIER_FOR_MAX_Y * 0.8f;
        // limitHeight is about 92.4 at z −200. A player at y 112.4 lifts the camera by 20 × 0.5 =
        // 10.
        if (playerPosition.y > limitHeight)
        {

            myPosition.y += (playerPosition.y - limitHeight) * boyHeightToCamDistanceRatio;
        }

        // Reset player postion, cache var first to save ref count time
        BoyController bc = MainCharacter.bc;
        // In treadmill modes the player is snapped back every frame, and the dad push is never
        // triggered.
        if (bc.debugDisable || LandsGenerator.curWorld == "treadmill" || bc.inTreadmill)
        {
            bc.ResetPreviousLocation();
        }
        else
        {
            // An idle player triggers the dad push, gated by enabledDadPush so only one runs at a
            // time.
            if (bc.IsMoving() == false)
                DoDadPush();
        }

        // Caps the zoom-out at −420; the fall case below resets z to zOffset after this cap.
        myPosition.z = myPosition.z < -420 ? -420 : myPosition.z;

        if (shakeStopTime > Time.time)
        {
            DoShake();
        }

        // Below y −15 the camera drops to the player's height instead of keeping its framed
        // height.
        if (playerPosition.y < -15)
        {
            myPosition.y = playerPosition.y;
            myPosition.z = zOffset;
        }

        // At 60 fps and camSpeed 4 the factor is about 0.067, closing roughly 6.7% of the gap each
        // frame.
        myTransform.position = Vector3.Lerp(myTransform.position, myPosition, Time.deltaTime * camSpeed);
    }

    public void SetEventCamera(float z, float boyPosRatioX)
    {
        zOffset = z;
        boyPosRatioX_temp = boyPosRatioX;
    }

    public void SetEventCamera(float z, float boyPosRatioX, float boyPosRatioY)
    {
        zOffset = z;
        boyPosRatioX_temp = boyPosRatioX;
        boyPosRatioY_temp = boyPosRatioY;
    }

    public void SetCameraOffset(Vector3 offsets, bool isWorldChange = false, bool useBuff = true)
    {
        if (offsets.z > 0)
            Debug.LogWarning("Camera z offset should always be negative. Now is set to " + zOffset);

        xOffset = offsets.x;
        yOffset = offsets.y;

        // Only z is scaled by the vision buff: −200 with a buff of 1.5 becomes −300.
        // curWorldOffsets stores the unbuffed value and keeps the rotation in w.
        zOffset = offsets.z * (useBuff ? BuffManager.visionBuff : 1);

        if (isWorldChange)
            curWorldOffsets = new Vector4(offsets.x, offsets.y, offsets.z, curWorldOffsets.w);
    }

    public static IEnumerator SetZOffset(float offset, float duration, bool useBuff = true)
    {
        isInCouroutine = true;

        if (offset > 0)
            Debug.LogWarning("Camera z offset should always be negative. Now is set to " + zOffset);

        // After the duration, the value from before the call is restored, overwriting any zOffset
        // change made meanwhile. Being static, it must be started on some MonoBehaviour.
        float tmp = zOffset;

        zOffset = offset * (useBuff ? BuffManager.visionBuff : 1);
        yield return new WaitForSeconds(duration);

        zOffset = tmp;

        isInCouroutine = false;
    }

    /**
     * Step values should be negative
     */
    public static void ZoomOutByStep(float step, bool useBuff = true)
    {
        if (step > 0)
            Debug.LogWarning("For zoom out, step is supporsed be less than 0.");

        // Frame-rate scaled. The buff scales only this call's step, so it does not compound
        // across frames.
        zOffset += step * Time.deltaTime * (useBuff ? BuffManager.visionBuff : 1);
    }

    public void SetCameraRotation(float zRotate, bool isWorldChange = false)
    {
        if (debugMode)
            Debug.Log("GameCamera:SetCameraRotation(" + zRotate + "," + isWorldChange + ")");

        // The x tilt is fixed at 6 degrees here, and only the z roll varies; the multipliers from
        // Awake stay as they were.
        if (myTransform != null)
            myTransform.localEulerAngles = new Vector3(6, 0, zRotate);

        if (isWorldChange)
            curWorldOffsets = new Vector4(curWorldOffsets.x, curWorldOffsets.y, curWorldOffsets.z, zRotate);
    }

    //Set new camera rotation
    public void SetCameraRotation(Vector3 rotateVector)
    {
        myTransform.localEulerAngles = rotateVector;
    }

    public IEnumerator ToggleLock(float delay, bool isLocked = true)
    {
        yield return new WaitForSeconds(delay);
        locked = isLocked;
    }

    public void SetCameraShake(bool shake)
    {
        // true shakes until turned off; false stops the shake at once.
        shakeStopTime = shake ? float.MaxValue : -1f;
    }

    public void StopCameraNudge()
    {
        shakeStopTime = -1;
    }

    public void CameraNudge(float duration = 0.1f)
    {
        // Only extends the shake: a shorter nudge during a longer shake leaves the later end time
        // in place.
        if (shakeStopTime < Time.time + duration)
        {
            shakeStopTime = Time.time + duration;
        }
    }

    private void DoShake()
    {
        float EFF_PERCENT = 1.5f;
        float SHAKE_FREQ = 10f;

        // Adds the change of a 10 Hz sine since the last frame along the camera's up axis. The
        // per-frame steps telescope into a bounded 1.5-unit oscillation instead of drifting;
        // Update then eases from the shaken position.
        transform.position += EFF_PERCENT * (Mathf.Sin(Mathf.PI * 2 * SHAKE_FREQ * Time.time) - Mathf.Sin(Mathf.PI * 2 * SHAKE_FREQ * (Time.time - Time.deltaTime))) * transform.up;
    }

    public void SetTarget(Transform t, bool immediate = false)
    {
        target = t;
        if (immediate)
        {
            // Snaps to the target plus the default height and z offset, ignoring the screen
            // ratios; Update takes over easing afterwards.
            myTransform.position = target.position + new Vector3(0, yOffsetDefault, Z_OFFSET_DEFAULT);
        }
    }

    public void ResetZOffset()
    {
        zOffset = Z_OFFSET_DEFAULT;
    }

    public void CameraCenterPlayer()
    {
        boyPosRatioX = 0f;
    }

    public void ResetGameCamera(bool resetToDefault = false, bool useBuff = true)
    {
        if (debugMode)
            Debug.Log("GameCamera:ResetGameCamera(" + resetToDefault + "," + useBuff + ")");

        // The ship world gets a −20 roll, a fixed height offset of 28 and the rotated push
        // threshold. The rest of this reset (event overrides, shake, target, ratios) is skipped
        // there.
        if (LandsGenerator.curWorld == "ship")
        {
            SetCameraRotation(-20, true);
            SetCameraOffset(new Vector3(xOffsetDefault, 28, Z_OFFSET_DEFAULT));

            pushThreshold = ROTATED_PUSH_THRESHOLD;
        }
        else
        {
            // Uses either the fixed defaults or the last offsets recorded with isWorldChange.
            xOffset = resetToDefault ? xOffsetDefault : curWorldOffsets.x;
            yOffset = resetToDefault ? yOffsetDefault : curWorldOffsets.y;
            zOffset = (resetToDefault ? Z_OFFSET_DEFAULT : curWorldOffsets.z) * (useBuff ? BuffManager.visionBuff : 1);

            Z_OFFSET_BUFFED = zOffset;

            boyPosRatioX_temp = float.MinValue;
            boyPosRatioY_temp = float.MinValue;

            SetCameraRotation(resetToDefault ? 0 : curWorldOffsets.w, false);
            if (resetToDefault)
                curWorldOffsets = new Vector4(xOffsetDefault, yOffsetDefault, Z_OFFSET_DEFAULT, 0);
            shakeStopTime = -1;

            target = MainCharacter.tf;

            pushThreshold = PUSH_POSITION_THRESHOLD;

            if (LandsGenerator.curWorld == "ship")
            {
                boyPosRatioY = 0.34f;
                boyPosRatioX = 0.76f;
            }
            else
            {
                boyPosRatioY = 0.81f;
                boyPosRatioX = 0.7f;
            }
        }
    }

    public void ResetPosition()
    {
        transform.localPosition = new Vector3(100, 50, -120);
    }

    public IEnumerator DadPush()
    {
        // If the player is already moving, re-arm the push and exit without animating.
        if (MainCharacter.bc.IsMoving())
        {
            enabledDadPush = true;
            yield break;
        }

        dadAnim.Play("DadShow");

        while (dadAnim.isPlaying)
            yield return null;

        // After DadShow, the push happens only if the player is still idle. pushCameraLock stays
        // set when this coroutine ends; ResetDadPush is what clears it.
        if (MainCharacter.bc.IsMoving() == false)
        {
            pushCameraLock = true;
            dadAnim.Play("DadPush");

            while (dadAnim.isPlaying)
                yield return null;
        }

        dadAnim.Play("DadGoaway");
        yield return new WaitForSeconds(1f);

        // Re-armed only after DadGoaway plus one second, so DoDadPush cannot start overlapping
        // runs.
        enabledDadPush = true;
    }

    public void DoDadPush()
    {
        if (enabledDadPush)
        {
            enabledDadPush = false;
            StartCoroutine("DadPush");
        }
    }

    public void ResetDadPush()
    {
        // Stops every coroutine on this component, including a running DadPush and any ToggleLock
        // started here.
        StopAllCoroutines();

        if (dadAnim.isPlaying)
        {
            // Rewinds every other clip to its first frame, then samples DadGoaway at its end,
            // leaving the rig in its final pose.
            foreach (AnimationState state in dadAnim)
            {
                if (state.clip.name != "DadGoaway")
                {
                    state.enabled = true;
                    state.weight = 1f;
                    state.normalizedTime = 0f;
                    dadAnim.Sample();
                    state.enabled = false;
                }
            }
            dadAnim["DadGoaway"].enabled = true;
            dadAnim["DadGoaway"].weight = 1f;
            dadAnim["DadGoaway"].normalizedTime = dadAnim["DadGoaway"].length;
            dadAnim.Sample();
            dadAnim["DadGoaway"].enabled = false;
        }

        pushCameraLock = false;
        // Leaves the push disarmed until enabledDadPush is set true again.
        enabledDadPush = false;
    }
}
