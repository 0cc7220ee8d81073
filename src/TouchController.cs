/*
 * Drives a 2D player from keyboard keys and on-screen touch buttons. Both input paths call the
 * same Start and Stop methods, which swap button sprites, play animations and set the direction
 * that Update turns into horizontal movement. A touch is matched to a button by a point raycast at
 * its world position and by the hit object's name. Each button remembers the finger that pressed
 * it, so only that finger releasing or sliding off stops it. A jump applies force only while
 * on_ground is true, which is set through Grounded, NotGrounded or OnGround. OnEnable resets the
 * run and reads upgrade levels and settings from Storage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TouchController : MonoBehaviour
{
    public LayerMask touchInputMask;
    private GameObject[] touchesOld;
    private List<GameObject> touchList = new List<GameObject>();
    /// <summary>
    /// These hold the finger id pressing each button, or -1 when none. Ended and off-button touches
    /// are compared against them to decide which button to release.
    /// </summary>
    private int leftFID = -1;
    private int rightFID = -1;
    private int jumpFID = -1;
    public SpriteRenderer srLeft, srRight, srJump;
    public Sprite left, leftTapped, right, rightTapped, jump, jumpTapped;
    public GameObject btn_left;
    public GameObject btn_right;
    public GameObject btn_jump;
    private GameObject[] touchPoint;
    private Camera cam;
    public GameObject player;
    public Animator player_anim;
    private Rigidbody2D rb2d;
    public TMPro.TextMeshPro txt_diamond;
    public AudioSource audio_jump;
    /// <summary>
    /// Holds "left", "right" or an empty string. Update moves the player only for the first two.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredString moving = string.Empty;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool on_ground = true;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool is_dead = false;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat jump_speed = 10.0f;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat speed = 0.5f;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat game_time = 0.0f;

    static TouchController instance;

    /// <summary>
    /// Only the first instance becomes Instance, but later instances still run. The Animator found
    /// on the player replaces any one assigned in the inspector.
    /// </summary>
    void Start()
    {
        if (instance == null)
            instance = this;

        if (Camera.main != null)
        {
            Camera.main.gameObject.transform.position = new Vector3(0f, 0f, -10f);
            cam = Camera.main;
        }

        rb2d = player.GetComponent<Rigidbody2D>();
        player_anim = player.GetComponent<Animator>();
    }

    public static TouchController Instance
    {
        get
        {
            return instance;
        }
    }

    public void SetFingerIDsDefault()
    {
        leftFID = -1;
        rightFID = -1;
        jumpFID = -1;
    }

    void OnEnable()
    {
        SetButtonPosition();
        game_time = 0.0f;
        txt_diamond.text = "0";
        moving = string.Empty;
        SetFingerIDsDefault();
        // The player starts airborne, so no jump is possible until Grounded is called.
        on_ground = false;
        is_dead = false;
        player.transform.position = new Vector3(-0.15f, -0.77f, 0.1f);
        // Each jump level adds 0.1, so level 3 gives 10.3. Level 9 is raised to 11.5 instead of
        // 10.9. Likewise, speed level 2 gives 0.7 units per second.
        jump_speed = 10.0f + Storage.Instance.CurrentJumpLevel * 0.1f;
        if (Storage.Instance.CurrentJumpLevel == 9)
        {
            jump_speed = 11.5f;
        }
        speed = 0.5f + Storage.Instance.CurrentSpeedLevel * 0.1f;
    }

    void Update()
    {
        if (is_dead == false)
        {
            game_time += Time.deltaTime;
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                StartJumping();
            }
            if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.UpArrow))
            {
                StopJumping();
            }
            // Movement uses the moving value from before this frame's input is read, so a key
            // press shows motion on the next frame. Translate works in local space, so after the
            // 180 degree yaw, local right points to world left.
            if (moving == "left")
            {
                player.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                player.transform.Translate(Vector3.right * speed * Time.deltaTime);
            }
            if (moving == "right")
            {
                player.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                player.transform.Translate(Vector3.right * speed * Time.deltaTime);
            }
            // Held keys call Start every frame. If both A and D are held, right wins because it is
            // set last. Because of the else-if, release is seen only on the frame the key comes
            // up.
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                StartMovingLeft();
            }
            else if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
            {
                StopMovingLeft();
            }
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                StartMovingRight();
            }
            else if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
            {
                StopMovingRight();
            }

            if (Input.touchCount > 0)
            {
                // touchList is rebuilt each frame from the objects under the current touches.
                touchesOld = new GameObject[touchList.Count];  //store old touches
                touchList.CopyTo(touchesOld);

                touchList.Clear();

                foreach (Touch touch in Input.touches)
                {
                    // Only x and y of the world point are kept, which match the finger under an
                    // orthographic camera. The zero direction makes the raycast a point test.
                    Vector3 wp = cam.ScreenToWorldPoint(touch.position);
                    Vector2 touchPos2d = new Vector2(wp.x, wp.y);
                    RaycastHit2D hitInformation = Physics2D.Raycast(touchPos2d, Vector2.zero);
                    if (hitInformation)
                    {
                        if (hitInformation.collider != null)
                        {
                            GameObject touchedObject = hitInformation.transform.gameObject;
                            touchList.Add(touchedObject);

                            if (touch.phase == TouchPhase.Began)
                            {
                                // Buttons are told apart only by GameObject name, so renaming
                                // btn-left, btn-right or btn-jump in the scene stops them from
                                // responding.
                                if (touchedObject.name == "btn-left")
                                {
                                    StartMovingLeft();
                                    leftFID = touch.fingerId;
                                }
                                else if (touchedObject.name == "btn-right")
                                {
                                    StartMovingRight();
                                    rightFID = touch.fingerId;
                                }
                                else if (touchedObject.name == "btn-jump")
                                {
                                    StartJumping();
                                    jumpFID = touch.fingerId;
                                }
                            }

                            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                            {
                                // A finger lifted over any collider, not only its own button,
                                // still frees the button it holds.
                                if (leftFID == touch.fingerId)
                                {
                                    StopMovingLeft();
                                    leftFID = -1;
                                }
                                else if (rightFID == touch.fingerId)
                                {
                                    StopMovingRight();
                                    rightFID = -1;
                                }
                                else if (jumpFID == touch.fingerId)
                                {
                                    StopJumping();
                                    jumpFID = -1;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A finger that slides off every collider releases its button at once,
                        // before it lifts. Sliding back does not press the button again, because
                        // pressing needs a Began phase.
                        if (leftFID == touch.fingerId)
                        {
                            StopMovingLeft();
                            leftFID = -1;
                        }
                        else if (rightFID == touch.fingerId)
                        {
                            StopMovingRight();
                            rightFID = -1;
                        }
                        else if (jumpFID == touch.fingerId)
                        {
                            StopJumping();
                            jumpFID = -1;
                        }
                    }
                }
            }
        }
    }

    void SetButtonPosition()
    {
        // ButtonPosition 1 puts jump on the left and both arrows on the right. Any other value, or
        // a missing Storage, puts the arrows left and jump right. The sprites are then reset to
        // their untapped state.
        if (Storage.Instance)
        {
            if (Storage.Instance.ButtonPosition == 1)
            {
                btn_left.transform.position = new Vector3(0.2f, -1.08f, -4f);
                btn_right.transform.position = new Vector3(0.5f, -1.08f, -4f);
                btn_jump.transform.position = new Vector3(-0.5f, -1.08f, -4f);
            }
            else
            {
                btn_right.transform.position = new Vector3(-0.2f, -1.08f, -4f);
                btn_jump.transform.position = new Vector3(0.5f, -1.08f, -4f);
                btn_left.transform.position = new Vector3(-0.5f, -1.08f, -4f);
            }
        }
        else
        {
            btn_right.transform.position = new Vector3(-0.2f, -1.08f, -4f);
            btn_jump.transform.position = new Vector3(0.5f, -1.08f, -4f);
            btn_left.transform.position = new Vector3(-0.5f, -1.08f, -4f);
        }

        srLeft.sprite = left;
        srRight.sprite = right;
        srJump.sprite = jump;
    }

    public void StartMovingLeft()
    {
        srLeft.sprite = leftTapped;
        player_anim.Play("player-run");
        moving = "left";
    }

    /// <summary>
    /// The sprite is always reset, but idle plays only if this direction is still the active one,
    /// so releasing left while right is held keeps the player running right.
    /// </summary>
    public void StopMovingLeft()
    {
        srLeft.sprite = left;
        if (moving == "left")
        {
            player_anim.Play("player-idle");
            moving = string.Empty;
        }
    }

    public void StartMovingRight()
    {
        srRight.sprite = rightTapped;
        player_anim.Play("player-run");
        moving = "right";
    }

    public void StopMovingRight()
    {
        srRight.sprite = right;
        if (moving == "right")
        {
            player_anim.Play("player-idle");
            moving = string.Empty;
        }
    }

    public void StartJumping()
    {
        srJump.sprite = jumpTapped;
        // The jump runs only on the ground and plays sound only when Sound is the string "true".
        // Velocity is zeroed first, so falling speed does not reduce the jump. The force is
        // jump_speed times 15, so 10.3 gives 154.5 upward.
        if (on_ground)
        {
            if (Storage.Instance.Sound == "true")
            {
                audio_jump.Play();
            }
            player_anim.Play("player-jump");

            rb2d.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

            //jump_speed - must be 10f in base!!!

            rb2d.GetComponent<Rigidbody2D>().AddForce(Vector2.up * jump_speed * 15);
        }
    }

    /// <summary>
    /// Releasing jump only restores the sprite and does not cut the jump short.
    /// </summary>
    public void StopJumping()
    {
        srJump.sprite = jump;
    }

    /// <summary>
    /// Setting this directly skips the run or idle animation choice that Grounded makes.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool OnGround
    {
        get
        {
            return on_ground;
        }

        set
        {
            on_ground = value;
        }
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsDead
    {
        get
        {
            return is_dead;
        }

        set
        {
            is_dead = value;
        }
    }

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat GameTime
    {
        get
        {
            return game_time;
        }
    }

    public GameObject Player
    {
        get
        {
            return player;
        }
    }

    /// <summary>
    /// On landing, the run or idle animation resumes depending on moving, unless the player is
    /// dead.
    /// </summary>
    public void Grounded()
    {
        on_ground = true;
        if (is_dead == false)
        {
            if (moving != string.Empty)
            {
                player_anim.Play("player-run");
            }
            else
            {
                player_anim.Play("player-idle");
            }
        }
    }

    public void NotGrounded()
    {
        on_ground = false;
    }
}
