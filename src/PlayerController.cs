using UnityEngine;

/// <summary>
/// Physics-based running, jumping with a landing queue and crouch-sliding; input is read in Update
/// and applied in FixedUpdate.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [Space(5)]
    [Header("Movement Parameters")]
    public AnimationCurve PlayerAcceleration;
    public AnimationCurve PlayerDecelleration;
    [HideInInspector]
    public bool aircontrol = true;

    public float RunningSpeed = 20;
    public float AirControl = 2.5f;
    
    public float jumpPower = 5;
    public float slidecontrol = 5;

    [Space(5)]
    [Header("Slide Parameters")]
    public AnimationCurve slidestrength;
    public AnimationCurve slidefriction;
    public float slidexThreshold = 0.1f;
    public bool ForceSlide = false;
    [Space(5)]
    [Header("Assignments")]
    public LayerMask groundlayer;
    public BoxCollider2D boxCollider;
    public SpriteRenderer SR; 
    float isgroundedheight;

    Rigidbody2D _playerRigidbody;
    PlayerEffects effects;

    bool iscrouching = false;
    bool issliding = false;

    public bool JumpQueued = false; //The player can press the jump button before hitting the ground, this allows the player to auto jump upon landing.

    private float horizontalInput;
    private bool shouldslide;

    void Start()
    {
        effects = GetComponentInChildren<PlayerEffects>();
        _playerRigidbody = GetComponent<Rigidbody2D>();
        boxCollider = GetComponent<BoxCollider2D>();
        SR = GetComponentInChildren<SpriteRenderer>();

        //arrived at by testing alterations to this value until it felt like it fit a standard jump
        isgroundedheight = boxCollider.bounds.extents.y + 0.1f;
    }
    void Update()
    {
        Inputs();
    }


    // All player movement based code in fixed update
    void FixedUpdate()
    {
        Movement();
    }

    bool canJump()
    {
        if (IsGrounded())
        {
            return true;
        }
        return false;
    }

    //base movement inputs ie jump and direction
    private void Inputs()
    {
        // sets horizontal float to input. I.e. D = +1, A = -1, D and A = 0,
        horizontalInput = Input.GetAxisRaw("Horizontal");

        //get jump inputs
        if (Input.GetKeyDown(KeyCode.Space))
        {
            //if the player is grounded at the time of jump button pressed, jump
            if (canJump())
            {
                //then move
                Jump();
            }
            else if (!IsGrounded() && !ForceSlide && isFalling())
            {
                //the player mustnt be grounded to do input the jump, however than means there needs to be a way to queue the jump so the player can press the jump button before hitting the ground
                JumpQueued = true;
            }
            
        }


        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            // Shift toggles sliding on and off rather than needing to be held.
            shouldslide = !shouldslide;
        }

        // W ends the crouch and the slide toggle; slideMovement restarts it while ForceSlide holds.
        if (Input.GetKeyDown(KeyCode.W) && iscrouching)
        {
            EndCrouch();
            shouldslide = false;
        }
    }



    // Checks if the player is on the ground before even thinking about enabling the directional movement
    //Essentially get user inputs then handle physics and movement
    private void Movement()
    {

        //visually handles direction change
        setCharDirection();

        //if grounded, can be applied force to move in a direction provided
        directionalMovement();

        //handles auto slowdown or stopping for movement
        counterMovement();

        //crouching and sliding
        slideMovement();
    }

    private void setCharDirection()
    {
        //if the player is pressing either left or right
        //flips the char model towards direction of input
        if (horizontalInput > 0)
        {
            effects.Flip(true);
            SR.flipX = true;
        }

        if (horizontalInput < 0)
        {
            effects.Flip(false);
            SR.flipX = false;
        }
    }

    private void directionalMovement()
    {
        //if the player is grounded
        if (IsGrounded())
        {
            //if the player earlier pressed the jump button prematurely, jump
            if (JumpQueued)
            {
                // The queued jump fires on the first grounded physics step and clears the queue.
                Jump();
            }

            //if the player isnt crouching, grounded movement control
            if (!iscrouching)
            {
                //if the horizontal input is not zero i.e. the player is moving in any direction
                if (horizontalInput != 0)
                {
                    //adds force in direction of input
                    _playerRigidbody.AddForce(new Vector2(horizontalInput * PlayerAcceleration.Evaluate(_playerRigidbody.velocity.magnitude), 0));


                }
                else if (horizontalInput == 0) //if no movement is being made, and the player is still on the ground
                {
                    //stops running anim
                    effects.PlayerStopped(_playerRigidbody.velocity.x);

                    // Braking force opposes the x direction and scales with the decel curve at
                    // current x speed; normalized uses the full velocity, so vertical speed
                    // weakens it.
                    _playerRigidbody.AddForce(new Vector2(-_playerRigidbody.velocity.normalized.x * PlayerDecelleration.Evaluate(Mathf.Abs(_playerRigidbody.velocity.x)), 0));
                    
                }
                //reset player drag
                _playerRigidbody.drag = 0;
            }
        }
        
    }

    private void counterMovement()
    {

        //if the player is going to the right, while holding left input
        if ((_playerRigidbody.velocity.x < -1 && horizontalInput > 0 || //left movement while right input
            _playerRigidbody.velocity.x > 1 && horizontalInput < 0) //right movement while left input
            && IsGrounded()) //and only on the ground
        {
            //apply force to slow to a slop in opposite direction of movement
            _playerRigidbody.AddForce(new Vector2(-_playerRigidbody.velocity.normalized.x * PlayerDecelleration.Evaluate(Mathf.Abs(_playerRigidbody.velocity.x)) * 1.5f, 0));

            //adds a running stop effect
            effects.PlayerStopped(_playerRigidbody.velocity.x);
        }

        //if the player is going to the right, while holding left input
        if ((_playerRigidbody.velocity.x < -1 && horizontalInput > 0 || //left movement while right input
            _playerRigidbody.velocity.x > 1 && horizontalInput < 0) //right movement while left input
            && !IsGrounded()) //and only in the air
        {
            //apply force to slow to a slop in oppositex direction of movement
            _playerRigidbody.AddForce(new Vector2(-_playerRigidbody.velocity.normalized.x * PlayerDecelleration.Evaluate(Mathf.Abs(_playerRigidbody.velocity.x)) * AirControl, 0));

            //adds a running stop effect
            effects.PlayerStopped(_playerRigidbody.velocity.x);
        }

        //if the player on slide or pressing crouch
        if (issliding)
        {
            //directly manipulate velocity instead of physics
            if (_playerRigidbody.velocity.x < -1 && horizontalInput > 0)
            {
                //grab current velocity and add a specific amount of speed opposite 
                _playerRigidbody.velocity = new Vector2(_playerRigidbody.velocity.x + slidecontrol, _playerRigidbody.velocity.y);
            }
            else if (_playerRigidbody.velocity.x > 1 && horizontalInput < 0)
            {
                _playerRigidbody.velocity = new Vector2(_playerRigidbody.velocity.x - slidecontrol, _playerRigidbody.velocity.y);
            }
            else
            {
                // With no counter-steer, drag follows the friction curve at current speed.
                _playerRigidbody.drag = slidefriction.Evaluate(_playerRigidbody.velocity.magnitude);
            }
        }
    }

    private void slideMovement()
    {
        //press and hold crouch(not toggle) or if slsope causes sliding, and the player isnt already crouched and is grounded
        if ((shouldslide && !iscrouching && IsGrounded()) || (ForceSlide && !iscrouching))
        {

            //if there is an input directing either left or right, and the xvelocity is greater than the slide threshold add additioanl slide force in the dir of input
            if (horizontalInput != 0 && (Mathf.Abs(_playerRigidbody.velocity.x) >= slidexThreshold))
            {
                StartCrouch(horizontalInput, true);
            }
            else
            {
                StartCrouch(horizontalInput, false);
            }

        }

        //if the player stops "sliding" while grounded, revert to original size
        if (!shouldslide && iscrouching && IsGrounded() && !ForceSlide)
        {
            EndCrouch();
        }
    }


    void Jump()
    {
        //stop sliding before jumping
        if (iscrouching)
        {
            EndCrouch();
            shouldslide = false;
        }
        // Sets rather than adds vertical speed, so jump height does not depend on earlier falling
        // speed.
        _playerRigidbody.velocity = new Vector2(_playerRigidbody.velocity.x, jumpPower);
        effects.Jump();
        JumpQueued = false;
    }

    public bool IsGrounded()
    {
        // to get the isgrounded working i had to draw a ray from the middle of the bounding box in a downwards direction the same magnitude as the y extent
        //of the bounding box (+ a small amount) to ensure that the ray will hit anything its touching i.e. if the player is 1 unit tall, half sits through the floor

        Color rayc;

        // Ray starts at the collider centre and sees only groundlayer, so the player's own collider
        // and a wall beside it are never the hit.
        RaycastHit2D hit = Physics2D.Raycast(boxCollider.bounds.center, Vector2.down, isgroundedheight, groundlayer);

        // Ground is when the ray meets groundlayer below the player and the player's collider
        // touches groundlayer.
        if (hit.collider != null && boxCollider.IsTouchingLayers(groundlayer))
        {
             rayc = Color.green;
            
            Debug.DrawRay(boxCollider.bounds.center, Vector2.down * isgroundedheight, rayc);
            return true;
        }

        rayc = Color.red;

        Debug.DrawRay(boxCollider.bounds.center, Vector2.down * isgroundedheight, rayc);
        return false;
    }

    bool isFalling()
    {
        return _playerRigidbody.velocity.y < 0;
    }

    void StartCrouch(float Dir, bool slide)
    {
        // Crouch doubles width and halves height; the size change is around the collider's offset,
        // so the bottom lifts unless the offset is adjusted.
        boxCollider.size = new Vector2(boxCollider.size.x * 2, boxCollider.size.y / 2);
        // Longer ground ray for the crouched shape; EndCrouch divides it back, so calls must stay
        // paired to avoid drift.
        isgroundedheight = isgroundedheight * 1.5f;
        if (slide)
        {

            if (Dir > 0)
            {
                // Adds the curve value along x in the input direction and subtracts it from y,
                // pushing down into the slope: a curve value of 4 with Dir 1 adds 4 to x and -4 to
                // y.
                _playerRigidbody.velocity = new Vector2((slidestrength.Evaluate(_playerRigidbody.velocity.magnitude) * Dir) + _playerRigidbody.velocity.x, (-slidestrength.Evaluate(_playerRigidbody.velocity.magnitude) * Dir) + _playerRigidbody.velocity.y);

            }
            else if (Dir < 0)
            {
                // With Dir negative the same expression also drives y down by the curve value.
                _playerRigidbody.velocity = new Vector2((slidestrength.Evaluate(_playerRigidbody.velocity.magnitude) * Dir) + _playerRigidbody.velocity.x, (slidestrength.Evaluate(_playerRigidbody.velocity.magnitude) * Dir) + _playerRigidbody.velocity.y);
            }
        }


        // Slide visuals follow the sprite's flipX as set by setCharDirection.
        effects.Sliding(SR.flipX);

        iscrouching = true;
        issliding = slide;

    }

    void EndCrouch()
    {
        isgroundedheight = isgroundedheight / 1.5f;
        boxCollider.size = new Vector2(boxCollider.size.x / 2, boxCollider.size.y * 2);

        effects.StopSliding();
        iscrouching = false;
        issliding = false;
    }

}
