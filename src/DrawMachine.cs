using UnityEngine;

/// <summary>
/// Card dial turned by dragging clockwise around the screen centre; passing the random target angle
/// hatches the prize.
/// </summary>
public class DrawMachine : MonoBehaviour
{
    private const string KEY_FIRST_DRAW = "ShopFirstDraw";

    public GameObject buttonTutorial;

    private bool isTurning;

    private Vector2 centerPoint;    //point of which the the machine will turn around.
    private float initClickAngle;   //angle that the user first click on the machine
    private float initTurnAngle;
    private float prevTurnAngle;    //angle that current turn from initTurnAngle
    private float endTurnAngle;     //target angle that will be reach when user turns the machine

    private float lastMoveTime;     //time since last movement
    private float idelTimer = 5f;   //time before tutorial will pop up automatically

    //Only show tutorial on first time through a flag
    private bool isFirstTime
    {
        // Reading this sets the flag, so it is true only on the first read ever; every later read,
        // including each FixedUpdate, returns false.
        get
        {
            int flag = PlayerPrefs.GetInt(KEY_FIRST_DRAW, 0);
            if (flag == 0)
            {
                PlayerPrefs.SetInt(KEY_FIRST_DRAW, 1);
                return true;
            }
            return false;
        }
    }

    void Awake()
    {
        // Centre is fixed at Awake; a later change in screen size is not picked up.
        centerPoint = new Vector2(Screen.width / 2, Screen.height / 2);
    }

    private void OnPress(bool isPressd)
    {
        if (isPressd)
        {
            isTurning = true;

            //get the angle from centerPoint to initClick point
            Vector3 pos = Input.mousePosition;
            Vector2 clickPoint = new Vector2(pos.x, pos.y);
            // Angle in degrees from the centre, in (-180, 180], mapped to [0, 360) below.
            initClickAngle = Mathf.Atan2(clickPoint.y - centerPoint.y, clickPoint.x - centerPoint.x) * 180 / Mathf.PI;

            initTurnAngle = transform.localRotation.eulerAngles.z;
            if (initClickAngle < 0)
            {
                initClickAngle += 360;
            }

            //calculate the end position for the door
            if(endTurnAngle >= 0)
			{
				// Negative because turning is clockwise; the target needs between one and one and
				// a half full turns.
				endTurnAngle =  - UnityEngine.Random.Range(360.0f, 540.0f);
			}

            AudioManager.instance.PlayUISafeUnlock();
        }
        else if (isTurning)
        {
            SpringBack();
        }
    }

    void Update()
    {
        if (isTurning)
        {
            float currentAngle = 0;
            if (Input.GetMouseButton(0))
            {
                Vector3 pos = Input.mousePosition;
                Vector2 clickPoint = new Vector2(pos.x, pos.y);
                //spring back if user drags too close to the center
                if (Vector2.Distance(clickPoint, centerPoint) < 30f)
                {
                    SpringBack();
                    return;
                }

                currentAngle = Mathf.Atan2(clickPoint.y - centerPoint.y, clickPoint.x - centerPoint.x) * 180 / Mathf.PI;
                if (currentAngle < 0)
                {
                    currentAngle += 360;
                }
            }

            // Signed shortest difference in [-180, 180]; negative means clockwise from the click
            // point.
            float turnAngle = Mathf.DeltaAngle(initClickAngle, currentAngle);

            // Counter-clockwise drags near the start move the reference point instead of turning,
            // so the dial cannot turn backwards past zero.
            if (prevTurnAngle >= -90 && turnAngle > 0)
            {
                initClickAngle = currentAngle;
                return;
            }

            //deltaAngle switch between -180 and 180. use this to simulate 360 degree.
            if (turnAngle > 0)
            {
                // Folds a positive difference into a clockwise one, e.g. 30 becomes -330, so turns
                // past -180 keep counting down.
                turnAngle -= 360;
            }

            // Once the turn wraps past a full circle, the difference restarts near zero, so the
            // target moves up 360 to keep the remaining distance the same.
            if (turnAngle > -90 &&
                (prevTurnAngle % 360) > -360 && (prevTurnAngle % 360) < -270)
            {
                endTurnAngle += 360;
            }

                        if(turnAngle < endTurnAngle)
			{
				isTurning = false;
				EggHatch();

				AudioManager.instance.StopUISound(AudioManager.UISoundEffect.MenuSafeUnlock);

				return;
			}
			
            transform.localRotation = Quaternion.Euler(0, 0, initTurnAngle + turnAngle);

            // Speed of this frame's drag drives the sound rate: 25 degrees or more plays at full
            // rate, smaller moves at no less than a quarter, and no move is silent.
            float deltaAngle = Mathf.Abs(Mathf.Abs(turnAngle) - Mathf.Abs(prevTurnAngle));
            float rate;
            if (deltaAngle == 0)
            {
                rate = 0;
            }
            else
            {
                rate = Mathf.Clamp(deltaAngle / 25.0f, 0.25f, 1f);
            }
            AudioManager.instance.UISaveUnlock_SetRate(rate);

            prevTurnAngle = turnAngle;

            HideTutorial();

            //reset the timer, away player move the door
            lastMoveTime = Time.time;
        }
        else
        {
            AudioManager.instance.UISaveUnlock_SetRate(0);
        }
    }

    void FixedUpdate()
    {
        // Zero marks a fresh start, after Awake or Reset, and is replaced by the current time
        // once.
        if (lastMoveTime == 0)
        {
            lastMoveTime = Time.time;
			AndroidButtonMap.Toggle (false);
        }
        ShowTutorial();
    }

    private void SpringBack()
    {
        //reset variables
        isTurning = false;

        // Returns the dial 10 degrees toward zero, or to zero if it turned less than 10.
        float returnAngle = prevTurnAngle < -10 ? prevTurnAngle + 10 : 0;
        transform.localRotation = Quaternion.Euler(0, 0, initTurnAngle + returnAngle);

        // Target moves by the same amount so the distance still left to turn is kept.
        endTurnAngle -= returnAngle;
        prevTurnAngle = 0;
    }

    private void EggHatch()
    {
        UIShop.ToggleCardMachine(false);
        UIAnimations.Show("EggHatchHolder");
        Reset();
    }

    private void ShowTutorial()
    {
        //Display the tutorial after some seconds
        if (isFirstTime || Time.time - lastMoveTime > idelTimer)
        {
            if (!buttonTutorial.activeSelf)
            {
                buttonTutorial.SetActive(true);
            }
        }
    }

    private void HideTutorial()
    {
        buttonTutorial.SetActive(false);
    }

    /// <summary>
    /// Zero target makes the next press roll a new one.
    /// </summary>
    public void Reset()
    {
        //reset variables
        isTurning = false;
        initClickAngle = 0f;
        initTurnAngle = 0f;
        prevTurnAngle = 0f;
        endTurnAngle = 0f;

        transform.localRotation = Quaternion.Euler(0, 0, 0);

        lastMoveTime = 0f;
    }

    /// <summary>
    /// Editor menu action that clears the flag so the first-time tutorial shows again.
    /// </summary>
    [ContextMenu("DeleteKey")]
    public void DeleteKey()
    {
        PlayerPrefs.DeleteKey(KEY_FIRST_DRAW); ;
    }
}
