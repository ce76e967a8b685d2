/*
 * Moves the local character from mouse or touch drags and keeps the camera following it. Each
 * started frame, Update snaps the camera's forward onto one world axis and turns the drag from its
 * start point into a direction. It then adjusts that direction on Way ramps and writes it straight
 * into the Rigidbody velocity. AddForce, called on a bump, pauses that steering for 0.4 seconds
 * while a backward push plays out, and LevelUp keeps speed in line with the role table. Instance
 * points at the most recently awakened control.
 */
using System;
using UnityEngine;

//PLayerControl拖在角色上
public class PlayerControl : MonoBehaviour
{

    public static PlayerControl Instance;

    public float speed = 5.0f;//角色速度初始化5

    public GameObject camer;//摄像机；

    private Rigidbody PlayerR;
    /// <summary>
    /// Camera position minus player position. It is captured on the first started frame and
    /// reapplied every started frame.
    /// </summary>
    public Vector3 CameraOffetPos;//camera_position spawnpoint record
    /// <summary>
    /// False until the offset is captured. It is reset whenever the game is not started, so the
    /// next round captures the offset again.
    /// </summary>
    bool IsCaneMove;
    bool IsAddForce;
    /// <summary>
    /// Seconds of steering since the last bounce. AddForce needs more than 0.1.
    /// </summary>
    float AddForceInterval;

    //增加强制弹开时候，相反力，的数值
    public float CompensationValue = 1.6f;
    float preVSpeed;
    float preCurSpeed;
    float vSpeed;

    Vector3 Orientation = Vector3.zero;
    float screenSlideDis = 7;
    /// <summary>
    /// Starts at 3 with no sideways part, so before any drag the character moves along forward.
    /// Only the direction matters, because movement is later normalized or clamped.
    /// </summary>
    float curSpeed = 3;
    /// <summary>
    /// Vector3.zero marks that no drag is in progress.
    /// </summary>
    Vector3 MouseStartPos = Vector3.zero;

    CharacterController PlayerCC;
    /// <summary>
    /// The rounded height from the previous frame, compared on ramps to detect descent.
    /// </summary>
    private float OldY;
    private void Awake()
    {
        Instance = this;
        PlayerCC = transform.GetComponent<CharacterController>();
        PlayerR = this.gameObject.GetComponent<Rigidbody>();
        camer = Camera.main.gameObject;
        //让角色朝向与相机的朝向一致
        Vector3 cameraRotation = CreateGame.Instance.CurStartPosData.GetCameraRotation();
        // Only the model child's yaw is turned to match the start camera rotation. Its pitch and
        // roll are kept.
        Vector3 modelRotation = transform.GetChild(0).rotation.eulerAngles;
        modelRotation.y = cameraRotation.y;
        transform.GetChild(0).rotation = Quaternion.Euler(modelRotation);

        // Speed starts from the level-1 row. Start then follows MainPlayer level changes through
        // myLevelUp.
        LevelUp(1);
    }

    private void Start()
    {
        PlayerManage.GetInstance().MainPlayer.myLevelUp += LevelUp;
    }

    private void LevelUp(int curLevel)
    {
        speed = GameCache.GetInstance().RoleData[curLevel].MoveSpeed;
    }

    private void Update()
    {
       // While movement is stopped, nothing updates, not even the camera follow.
       if(CheckOnline.Instance.isStopMove)
        {
            return;
        }

        //游戏状态
        if (CreateGame.Instance.IsStartGame)
        {
            // Steering is skipped during a bounce so the pushed Rigidbody is not overwritten, but
            // the camera still follows.
            if (!IsAddForce)
            {
                AddForceInterval += Time.deltaTime;
                //初始化玩家与camera的相对位置
                if (!IsCaneMove)
                {
                    CameraOffetPos = camer.transform.position - transform.position;
                    IsCaneMove = true;
                }
                //摄像机的朝向
                Vector3 forward = camer.transform.TransformDirection(Vector3.forward).normalized;
                Vector3 right = camer.transform.TransformDirection(Vector3.right).normalized;
                forward.y = 0;
                // forward is collapsed onto a single world axis taken from the camera's right
                // vector. Example: with right = (1, 0, 0), forward.x equals right.z at 0, so
                // forward becomes (0, 0, 1).
                if (forward.x != right.z)
                {
                    if (forward.x > right.z)
                    {
                        forward.x = -right.z;
                        forward.z = 0;
                    }
                    else if (forward.x > right.x)
                    {
                        forward.z = right.x;
                        forward.x = 0;
                    }
                    else
                    {
                        forward.x = -right.z;
                        forward.z = 0;
                    }
                }
                else
                {
                    forward.z = right.x;
                    forward.x = 0;
                }
                // The first pressed frame only records the start point. Later frames steer by the
                // normalized offset from it, with screen y driving forward speed and screen x
                // driving sideways speed. An offset of 5 pixels or less stops the character.
                if (Input.GetMouseButton(0))
                {
                    //判断滑动的方向
                    if (MouseStartPos == Vector3.zero)
                    {
                        MouseStartPos = Input.mousePosition;
                    }
                    else
                    {
                        if (Math.Abs(Vector3.Distance(Input.mousePosition, MouseStartPos)) > 5)
                        {
                            Vector3 offsetValue = (Input.mousePosition - MouseStartPos).normalized;
                            curSpeed = offsetValue.y;
                            vSpeed = offsetValue.x;
                        }
                        else
                        {
                            curSpeed = vSpeed = 0;
                        }
                    }
                    preCurSpeed = curSpeed;
                    preVSpeed = vSpeed;
                }
                else
                {

                    // On release, curSpeed and vSpeed keep their last values, so the character
                    // keeps moving in the last drag direction until the next press.
                    MouseStartPos = Vector3.zero;

                    Vector3 OldMousePosition = new Vector3(preVSpeed, preCurSpeed, 0);
                    Vector3 dir = (this.camer.gameObject.GetComponent<Camera>().WorldToScreenPoint(transform.position) - OldMousePosition).normalized;
                    preCurSpeed = dir.y;
                    preVSpeed = dir.x;
                }
                Vector3 movement = forward * curSpeed + right * vSpeed;
                {
                    RaycastHit hit;
                    Vector3 CheckPos = transform.position;
                    CheckPos.y += 0.1f;
                    float YPosSpeedUp = 1;
                    // The ray starts 0.1 above the feet and hits only the WalkArea layer.
                    if (Physics.Raycast(CheckPos, -Vector3.up, out hit, Mathf.Infinity, LayerMask.GetMask("WalkArea")))
                    {
                        if (hit.transform.gameObject.tag == "Way")
                        {
                            
                            float Y = (float)Math.Round(transform.localPosition.y, 3);
                            // Only when the height dropped since the last frame does movement.y
                            // pull toward the ground below. On named speed-up pieces that pull is
                            // tripled, and the forward axis gets an extra 1.8 factor.
                            if (OldY > Y)
                            {
                                movement.y = hit.point.y - transform.position.y;
                                for (int i = 0; i < CreateGame.Instance.CurStartPosData.GetSpeedUpList().Count; i++)
                                {
                                    if (Equals(hit.transform.name, CreateGame.Instance.CurStartPosData.GetSpeedUpList()[i]))
                                    {
                                        movement.y *= 3;
                                        YPosSpeedUp = 1.8f;
                                    }
                                }
                            }
                            else
                            {
                                movement.y = 0;
                                for (int i = 0; i < CreateGame.Instance.CurStartPosData.GetSpeedUpList().Count; i++)
                                {
                                    if (Equals(hit.transform.name, CreateGame.Instance.CurStartPosData.GetSpeedUpList()[i]))
                                    {
                                        YPosSpeedUp = 1.8f;
                                    }
                                }
                            }

                            // The component along forward's axis is clamped, then boosted.
                            // Example: with forward along x on a speed-up piece, x is clamped to
                            // at most 1 and then multiplied by 1.6 and 1.8, giving 2.88 before
                            // speed is applied.
                            if (forward.x != 0)
                            {
                                movement.x = Mathf.Clamp(movement.x, -1, 1) * CompensationValue * YPosSpeedUp;
                                movement.z = Mathf.Clamp(movement.z, -1, 1);
                            }
                            else
                            {
                                movement.x = Mathf.Clamp(movement.x, -1, 1);
                                movement.z = Mathf.Clamp(movement.z, -1, 1) * CompensationValue * YPosSpeedUp;
                            }
                            movement.y = Mathf.Clamp(movement.y, -1, 1);

                            movement = speed * movement;
                        }
                        else
                        {
                            // Off Way ramps, or with nothing below, movement has a length equal to
                            // speed.
                            movement = speed * movement.normalized;
                        }
                    }
                    else
                    {
                        movement = speed * movement.normalized;
                    }
                }

                Orientation = movement.normalized;
                
                // Velocity is set outright each frame, so steering replaces any physics motion
                // except during a bounce.
                PlayerR.velocity = movement;
                OldY = (float)Math.Round(transform.localPosition.y, 3);

                Vector3 targetDir = transform.position;
                // The facing target adds the drag values on world x and z, not along the snapped
                // camera axes.
                targetDir.z += curSpeed;
                targetDir.x += vSpeed;
                transform.LookAt(targetDir);
            }
            //玩家移动的时候 相机相应移动
            camer.transform.position = transform.position + CameraOffetPos;
        }
        else
        {
            IsCaneMove = false;
        }
    }
    /// <summary>
    /// 角色碰撞时，后退碰撞距离
    /// </summary>
    public void AddForce()
    {
        if (!IsAddForce && AddForceInterval > 0.1f)
        {
            AddForceInterval = 0;
            IsAddForce = true;
            PlayerR.Sleep();
            // Sleep clears the current velocity first. The push, opposite the last movement
            // direction and scaled by the level's Bounciness, therefore starts from rest.
            PlayerR.AddForce(-Orientation * GameCache.GetInstance().RoleData[gameObject.GetComponent<BasePlayer>()._CurLevel].Bounciness);
            // IsAddForce blocks steering and further bounces until AddForceOver runs 0.4 seconds
            // later.
            Invoke("AddForceOver", 0.4f);
        }
    }
    void AddForceOver()
    {
        IsAddForce = false;
        // Sleeping again stops whatever drift the push left.
        PlayerR.Sleep();
        CancelInvoke("AddForceOver");
    }
}
