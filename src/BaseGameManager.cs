/*
 * Abstract base for the per-mode game managers. It keeps the current run's score and collected
 * diamonds and exposes the active manager through a static instance. Subclasses supply PrintType
 * and may override Start, Enabled, Disabled and the multiplayer hooks. The Get methods at the end
 * return this object cast to one mode, or null.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseGameManager: MonoBehaviour {
    /// <summary>
    /// Holds whichever manager last ran ReInstance.
    /// </summary>
    public static BaseGameManager instance = null;

    /// <summary>
    /// Cached on the first successful lookup; while no MenuInGame exists, each IncScore searches
    /// again.
    /// </summary>
    MenuInGame menuInGame;

    public RagdollWithBow hero;


    /// <summary>
    /// Both counters start at zero for each manager object, so a new manager begins a fresh run.
    /// </summary>
    private int score = 0;
    private int collectDiamonds = 0;



    public abstract void PrintType();

    void Awake() {
        ReInstance();
    }

    public void ReInstance() {
        // The newest manager wins. If another one is registered, that component is destroyed and
        // this one takes its place, so PrintType always runs on this object.
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(instance);
            instance = this;
        }
        instance.PrintType();
    }

	// Use this for initialization
	public virtual void Start () {
        
    }

    public virtual void Disabled() {
        

    }

    public virtual void Enabled() {


    }

    public void IncScore() {
        score++;
        if (menuInGame == null) {
            menuInGame = FindObjectOfType<MenuInGame>();
        }
        if (menuInGame) {
            // Example: a third call makes score 3, and the menu shows 3.
            menuInGame.RefreshScoreText(score);
        }
    }

    public int GetScore() {
        return score;
    }

    public void IncDiamonds(int count) {
        // The value is added without bounds, so a negative count lowers the total.
        collectDiamonds += count;
        Debug.Log("collectDiamonds in this game = " + collectDiamonds);
    }

    public int GetCollectDiamonds() {
        Debug.Log("GetCollectDiamonds = " + collectDiamonds);
        return collectDiamonds;
    }

    public virtual void AddNewEnemy() {}

    public virtual int GetCountWinStreakMultiplayer() {
        // The default for modes without a win streak.
        return 0;
    }

	/// <summary>
	/// Logs OK for each of the four types this object casts to and ERROR for the rest. The "as"
	/// cast yields null on a mismatch, and UnityEngine.Object's bool conversion turns that null
	/// into false.
	/// </summary>
	public void TryCast() {
        SingleGameManager single = this as SingleGameManager;
        MultiplayerGameManager multiplayer = this as MultiplayerGameManager;
        AppleGameManager apple = this as AppleGameManager;
        BottlesGameManager bottle = this as BottlesGameManager;
       
      
		
        if (single) {
            Debug.Log("Cast to SingleGameManager = OK");
        } else {
            Debug.Log("Cast to SingleGameManager = ERROR");
        }
        if (multiplayer) {
            Debug.Log("Cast to MultiplayerGameManager = OK");
        } else {
            Debug.Log("Cast to MultiplayerGameManager = ERROR");
        }
        if (apple) {
            Debug.Log("Cast to AppleGameManager = OK");
        } else {
            Debug.Log("Cast to AppleGameManager = ERROR");
        }
        if (bottle) {
            Debug.Log("Cast to BottlesGameManager = OK");
        } else {
            Debug.Log("Cast to BottlesGameManager = ERROR");
        }
    }

    public SingleGameManager GetSingleGameManager() {
       // Null when this manager is another mode, so callers must check the result.
       return this as SingleGameManager;
    }
    public MultiplayerGameManager GetMultiplayerGameManager() {
        return this as MultiplayerGameManager;
    }
    public AppleGameManager GetAppleGameManager() {
        return this as AppleGameManager;
    }
    public BottlesGameManager GetBottlesGameManager() {
        return this as BottlesGameManager;
    }
}
