/*
 * Runs one arrow's flight and what happens after it hits something. SetupArrow caches the wind
 * push that FixedUpdate applies, Update turns the arrow along its velocity, and the collision
 * callbacks decide what was hit. A hit on the target or apple freezes the arrow, parents it to
 * what it struck and sets a flag. Update then fades the arrow out, pays the points, destroys it
 * and asks the GameManager for the next arrow. SetManagerRef has to run before Start, SetupArrow
 * and the physics callbacks, because every one of them reads the manager reference.
 */
using System.Linq;
using UnityEngine;

public class Arrow : MonoBehaviour
{
    /// <summary>
    /// Set when the arrow sticks in the upper or lower body collider; it drives the fast fade in
    /// Update and stops later apple hits from being handled.
    /// </summary>
    private bool onBodyCollision;
    public GameObject arrowHead;
    public GameObject risingText;
    private GameManager gameManagerScript;
    public AudioClip targetHit;
    private float alpha;
    /// <summary>
    /// Alpha lost per second during the fade after a target or apple hit: 1 / 2 = 0.5, so full
    /// alpha 1 reaches 0 in about 2 seconds.
    /// </summary>
    private float life_loss;
    private PngAnimator PngAnimatorScript;
    private Rigidbody arrowRigidBody;
    private Vector3 windForce;
    /// <summary>
    /// "balloon" comes from the trigger, "apple" or "target" from collisions; it is read when the
    /// fade ends or at the Wall to choose which SetPoints counter to add to.
    /// </summary>
    private string targetTypeName = string.Empty;
    public Color color = Color.white;
    /// <summary>
    /// Ring points set by OnTargetCollision and 0 otherwise; also subtracted from the required
    /// coins in the game-over check.
    /// </summary>
    private int actualScore;
    /// <summary>
    /// Set by target or apple hits; it starts the slow fade and blocks later body hits.
    /// </summary>
    private bool collisionOccurred;

    // Use this for initialization
    void Start()
    {
        // The body's PngAnimator supplies the upperBody and lowerBody colliders that
        // OnCollisionEnter compares against.
        PngAnimatorScript = gameManagerScript.body.GetComponent<PngAnimator>();
        float fadeOutDuration = 2f;
        life_loss = 1f / fadeOutDuration;

        alpha = 1.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.GetComponent<Rigidbody>() != null)
        {
            // A frozen arrow has zero velocity, so it keeps its angle from the moment of impact
            // instead of snapping to 0.
            if (GetComponent<Rigidbody>().velocity != Vector3.zero)
            {
                Vector3 v = GetComponent<Rigidbody>().velocity;
                // Direction in degrees of the velocity in the XY plane, applied as the Z rotation
                // only; for example v = (1, 1) gives 45.
                float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
                transform.eulerAngles = new Vector3(0, 0, angle);
            }
        }

        if (collisionOccurred)
        {
            // At 60 fps with life_loss 0.5, each frame removes about 0.0083 alpha.
            alpha -= Time.deltaTime * life_loss;
            GetComponent<Renderer>().material.color = new Color(color.r, color.g, color.b, alpha);

            // Points are paid only after the fade. Destroy takes effect at the end of the frame,
            // so the CreateArrow call after it still runs.
            if (alpha <= 0f)
            {
                Debug.Log("collisionOccurred");
                if (targetTypeName == "target")
                {
                    Debug.Log("SetPoints(" + actualScore + ")");
                    // In this file SetPoints takes (score, balloons, apples): target (score, 0,
                    // 0), balloon (0, 1, 0), apple (0, 0, 1).
                    gameManagerScript.SetPoints(actualScore, 0, 0);
                }

                if(targetTypeName == "apple")
                {
                    gameManagerScript.body.transform.parent = gameManagerScript.apple.transform;
                    gameManagerScript.SetPoints(0, 0, 1);
                }

                Destroy(this.gameObject);
                gameManagerScript.CreateArrow();

            }
        }

        if (onBodyCollision)
        {

            // A body hit fades at 3.5 per second, about 0.29 s, and pays no points.
            alpha -= Time.deltaTime * 3.5f;
            GetComponent<Renderer>().material.color = new Color(color.r, color.g, color.b, alpha);

            if (alpha <= 0f)
            {
                Destroy(this.gameObject);
                Debug.Log("CreateArrow() from BODYCOLLISION");
                gameManagerScript.CreateArrow();
            }
        }
    }

    /// <summary>
    /// Must run before FixedUpdate can push the arrow; until then arrowRigidBody is null, so no
    /// force is applied. The collision handlers also use the cached body.
    /// </summary>
    public void SetupArrow(float windSpeed)
    {
        arrowRigidBody = this.gameObject.GetComponent<Rigidbody>();
        windForce = gameManagerScript.actualWindForce * windSpeed;
    }

    void FixedUpdate()
    {
        if (gameManagerScript.applyWindForce)
        {
            if (arrowRigidBody != null)
            {
                // AddForce in its default force mode on every physics step, so the wind gives a
                // steady acceleration until a collision clears applyWindForce.
                arrowRigidBody.AddForce(windForce);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The balloon is a trigger, so the arrow flies on through it; the balloon point is paid
        // only when this arrow later reaches the Wall.
        if (other.transform.name == "balloon")
        {
            gameManagerScript.OnBalloonPopSound();
            targetTypeName = "balloon";
            gameManagerScript.HideBalloon();
        }

        Debug.Log("TRIGGER: " + other.name);

    }

    void OnCollisionEnter(Collision other)
    {
        // Any solid contact stops the wind for the rest of this arrow's flight, including Wall, apple,
        // body and target; CreateArrow turns it on again for the next arrow.
        gameManagerScript.applyWindForce = false;

        // The Wall ends the shot. The level is set up again unless a balloon was popped on this
        // flight, in which case the balloon point is paid instead.
        if (other.transform.name == "Wall")
        {
            gameManagerScript.body.transform.parent = gameManagerScript.apple.transform;

            if (targetTypeName != "balloon")
            {
                gameManagerScript.SetupLevel(gameManagerScript.actualLevel, false);
            }

            if (targetTypeName == "balloon")
            {
                Debug.Log("SetPoints(balloon)");
                gameManagerScript.SetPoints(0, 1, 0);
            }

            gameManagerScript.CreateArrow();

            // Destroy is deferred, so the rest of this method still runs, including the game-over
            // check with the Wall counted.
            Destroy(this.gameObject);
        }

        if (onBodyCollision == false)
        {
            if (other.transform.name == "apple")
            {
                Debug.Log("Colliding with apple" + this.gameObject.GetInstanceID());
                gameManagerScript.OnAppleArrowCollision();
                targetTypeName = "apple";

                // Parenting makes the stuck arrow move with the apple. Kinematic and FreezeAll
                // stop physics from moving it, and collisionOccurred lets Update fade it and pay
                // the apple.
                arrowRigidBody.transform.parent = other.transform;

                arrowRigidBody.velocity = Vector3.zero;
                arrowRigidBody.isKinematic = true;
                arrowRigidBody.constraints = RigidbodyConstraints.FreezeAll;

                arrowHead.SetActive(false);
                Debug.Log("OnBodyCollision: " + onBodyCollision);
                collisionOccurred = true;
            }
        }

        // Body hits are ignored once the arrow is stuck in the target or apple.
        if (collisionOccurred == false)
        {
            if (other.collider == PngAnimatorScript.upperBody)
            {
                gameManagerScript.OnBodyArrowCollision();

                Debug.Log("Colliding with UPPER body" + this.gameObject.GetInstanceID());

                arrowRigidBody.transform.parent = other.transform;

                arrowRigidBody.velocity = Vector3.zero;
                arrowRigidBody.isKinematic = true;
                arrowRigidBody.constraints = RigidbodyConstraints.FreezeAll;

                arrowHead.SetActive(false);
                onBodyCollision = true;
                // The argument tells the manager which part was hit: 1 for the upper body, 2 for
                // the lower body.
                gameManagerScript.ArrowOnBody(1);
            }

            if (other.collider == PngAnimatorScript.lowerBody)
            {
                gameManagerScript.OnBodyArrowCollision();

                Debug.Log("Colliding with LOWER body");

                arrowRigidBody.transform.parent = other.transform;

                arrowRigidBody.velocity = Vector3.zero;
                arrowRigidBody.isKinematic = true;
                arrowRigidBody.constraints = RigidbodyConstraints.FreezeAll;

                arrowHead.SetActive(false);
                onBodyCollision = true;
                gameManagerScript.ArrowOnBody(2);
                Debug.Log("loweBody!!");
            }
        }

        if (other.transform.name == "target")
        {
            targetTypeName = "target";
            // Sets actualScore, which the game-over check below reads during this same call.
            OnTargetCollision(other);
        }

        // Coins needed, less what this hit pays when its fade ends, are rounded up in groups of 50:
        // 120 gives 2 rem 20, so 3 arrows are needed.
        int monedasPendientes = Mathf.Max(0, gameManagerScript.reqActualMonedas - actualScore);
        int monedasActualJuego = (monedasPendientes / 50);
        if (monedasPendientes % 50 != 0)
            monedasActualJuego++;
        // An apple hit pays its apple when its fade ends too; after the Wall the next arrow is
        // already handed out, so it counts with the ones left.
        int manzanasPendientes = Mathf.Max(0, gameManagerScript.reqActualManzanas - (targetTypeName == "apple" ? 1 : 0));
        int arrowsLeft = gameManagerScript.actualArrowQuantity + (other.transform.name == "Wall" ? 1 : 0);

        //game over evaluation
        if (arrowsLeft < (monedasActualJuego + gameManagerScript.reqActualGlobos + manzanasPendientes))
        {
            // Game over as soon as the arrows left cannot cover the coin arrows, balloons and
            // apples still required; for example 2 arrows against 1 + 1 + 1 = 3 ends the game.
            gameManagerScript.UpdateGuiGameOver_status();

            gameManagerScript.gameState = GameManager.GameStates.over;
            Debug.Log("GameManager_STATE_GAMEOVER");
            gameManagerScript.OnGameOverSound();
            gameManagerScript.gui_GameOver.SetActive(true);
            Debug.Log("================================ GAME OVER ==============================");
        }

    }

    /// <summary>
    /// Scores the hit by the contact height relative to the target's centre.
    /// </summary>
    void OnTargetCollision(Collision other)
    {
        gameManagerScript.OnTargetFound();

        // Contact height measured from the target's centre.
        float y = other.contacts[0].point.y;
        y -= other.transform.position.y;

        // The bands are nested and each narrower band overwrites the score, so the innermost match
        // wins. For y = 0.5, the 10, 20 and 30 bands match but not 40 (0.5 ≥ 0.4738), giving 30.
        // Outside every band the arrow is not frozen, the score stays 0 and the fade still starts.
        if (y < 1.48557f && y > -1.45483f)
        {
            arrowRigidBody.transform.parent = other.transform;

            arrowRigidBody.velocity = Vector3.zero;
            arrowRigidBody.isKinematic = true;
            arrowRigidBody.constraints = RigidbodyConstraints.FreezeAll;

            arrowHead.SetActive(false);
            actualScore = 10;
        }

        if (y < 1.124631 && y > -1.375244)
        {
            actualScore = 20;
        }

        if (y < 0.8060107 && y > -1.021649f)
        {
            actualScore = 30;
        }

        if (y < 0.473799 && y > -0.72f)
        {
            actualScore = 40;
        }

        // The centre band also plays the diamond pulse, adds a diamond and stores the new total in
        // PlayerPrefs straight away.
        if (y < 0.285f && y > -0.53f)
        {
            gameManagerScript.gameAnimationsScript.WinDiamondAnim(other.gameObject, this.gameObject);

            actualScore = 50;

            gameManagerScript.OnDiamondFoundSound();

            gameManagerScript.totalDiamonds++;
            gameManagerScript.diamondsTextMesh.text = gameManagerScript.totalDiamonds.ToString();
            PlayerPrefs.SetInt("TotalDiamondQ", gameManagerScript.totalDiamonds);

        }

        Debug.Log("Y VALUE IS: " + y);

        GameObject risingTextGo = Instantiate(risingText, Vector3.zero, Quaternion.identity);
        // The text is placed one unit left of and one unit above the target centre.
        risingTextGo.transform.position = other.transform.position + new Vector3(-1, 1, 0);
        risingTextGo.transform.name = "Texto de puntaje";

        TextMesh tm = risingTextGo.GetComponent<TextMesh>();
        tm.text = "+" + actualScore.ToString();
        Debug.Log("actualScore OnCollisionEnter: " + actualScore);

        collisionOccurred = true;
    }

    /// <summary>
    /// Must be called before Start, SetupArrow or any physics callback runs.
    /// </summary>
    public void SetManagerRef(GameManager _gameManagerScript)
    {
        gameManagerScript = _gameManagerScript;
    }
}
