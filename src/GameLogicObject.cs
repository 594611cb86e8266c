using UnityEngine;

/// <summary>
/// Base for scene scripts that need the GameLogic and Player objects; subclasses overriding Start
/// must call base.Start for these fields to be set.
/// </summary>
public abstract class GameLogicObject : MonoBehaviour {
    protected GameLogic gameLogic;
    protected GameObject playerObject;

	// Use this for initialization
	protected virtual void Start () {
        gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
        playerObject = GameObject.Find("Player");
	}
	
	// Update is called once per frame
    protected virtual void Update () {
        
	}
}
