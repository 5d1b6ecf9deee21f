using UnityEngine;

/// <summary>
/// The game's controller: sets up each level from the level table, hands out the arrows, counts
/// what the level still asks for and plays the sounds the arrows ask for.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum GameStates { play, over }

    public GameStates gameState = GameStates.play;
    public GameObject arrowPrefab, bow, body, apple, balloon, gui_GameOver;
    public TextMesh gui_GameOverTitle, gui_GameOverMessage, diamondsTextMesh;
    public GameAnimations gameAnimationsScript;
    public GameObject levelIcon;
    // The map's level objects, in level order.
    public GameObject[] levelsGameObjs;
    public AudioSource audioSource;
    public AudioClip balloonPopSound, gameOverSound, diamondFoundSound, appleHitSound, bodyHitSound;
    public AudioClip targetFoundSound, upperBodyCry, lowerBodyCry;

    // The level table: coins, balloons and apples asked, arrows given and wind, one entry a level.
    public int[] levelMonedas = { 50, 100, 150 };
    public int[] levelGlobos = { 0, 1, 1 };
    public int[] levelManzanas = { 1, 1, 2 };
    public int[] levelArrows = { 4, 8, 10 };
    public Vector3[] levelWind = { new Vector3(-0.5f, 0, 0), new Vector3(-1, 0, 0), new Vector3(1, 0, 0) };
    public float windSpeed = 1f;

    public int actualLevel, actualArrowQuantity, totalDiamonds;
    public int reqActualMonedas, reqActualGlobos, reqActualManzanas;
    public Vector3 actualWindForce;
    public bool applyWindForce;

    void Start()
    {
        totalDiamonds = PlayerPrefs.GetInt("TotalDiamondQ", 0);
        diamondsTextMesh.text = totalDiamonds.ToString();
        SetupLevel(actualLevel, true);
        gameAnimationsScript.SimpleLevelIconAnim(levelsGameObjs[actualLevel], levelIcon);
        CreateArrow();
    }

    /// <summary>
    /// A new level takes its asks and arrows from the table; a reload (newLevel false) keeps them.
    /// </summary>
    public void SetupLevel(int level, bool newLevel)
    {
        actualLevel = level;
        actualWindForce = levelWind[level];
        if (newLevel)
        {
            reqActualMonedas = levelMonedas[level];
            reqActualGlobos = levelGlobos[level];
            reqActualManzanas = levelManzanas[level];
            actualArrowQuantity = levelArrows[level];
        }
        balloon.SetActive(reqActualGlobos > 0);
    }

    /// <summary>
    /// SetManagerRef comes before SetupArrow, as Arrow requires; every new arrow gets the wind.
    /// </summary>
    public void CreateArrow()
    {
        if (gameState == GameStates.over)
            return;

        GameObject arrow = Instantiate(arrowPrefab, bow.transform.position, Quaternion.identity);
        Arrow arrowScript = arrow.GetComponent<Arrow>();
        arrowScript.SetManagerRef(this);
        arrowScript.SetupArrow(windSpeed);
        actualArrowQuantity--;
        applyWindForce = true;
    }

    /// <summary>
    /// Takes what was won off the level's asks, none below 0; when none is left the next level is
    /// set up, and after the last level the last one is played again.
    /// </summary>
    public void SetPoints(int monedas, int globos, int manzanas)
    {
        reqActualMonedas = Mathf.Max(0, reqActualMonedas - monedas);
        reqActualGlobos = Mathf.Max(0, reqActualGlobos - globos);
        reqActualManzanas = Mathf.Max(0, reqActualManzanas - manzanas);

        if (reqActualMonedas == 0 && reqActualGlobos == 0 && reqActualManzanas == 0)
        {
            int nextLevel = Mathf.Min(actualLevel + 1, levelArrows.Length - 1);
            gameAnimationsScript.MoveLevelIconOnMap(nextLevel, levelIcon, levelsGameObjs);
            SetupLevel(nextLevel, true);
        }
    }

    public void HideBalloon()
    {
        balloon.SetActive(false);
    }

    public void UpdateGuiGameOver_status()
    {
        gui_GameOverTitle.text = GameLanguage.instance.menuGameOver_title;
        gui_GameOverMessage.text = GameLanguage.instance.menuGameOver_messageArrow;
    }

    /// <summary>
    /// Plays the cry of the part hit: 1 upper body, 2 lower body.
    /// </summary>
    public void ArrowOnBody(int part)
    {
        audioSource.PlayOneShot(part == 1 ? upperBodyCry : lowerBodyCry);
    }

    public void OnBalloonPopSound()
    {
        audioSource.PlayOneShot(balloonPopSound);
    }

    public void OnGameOverSound()
    {
        audioSource.PlayOneShot(gameOverSound);
    }

    public void OnDiamondFoundSound()
    {
        audioSource.PlayOneShot(diamondFoundSound);
    }

    public void OnAppleArrowCollision()
    {
        audioSource.PlayOneShot(appleHitSound);
    }

    public void OnBodyArrowCollision()
    {
        audioSource.PlayOneShot(bodyHitSound);
    }

    public void OnTargetFound()
    {
        audioSource.PlayOneShot(targetFoundSound);
    }
}
