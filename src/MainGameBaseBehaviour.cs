/*
 * Shared base for the main-game components. Unity's Start caches the sibling manager, operation,
 * score, generator and level-manager components from this GameObject, runs the subclass's
 * MainGame_Start hook, and then marks the component initialized. MainGame_Update runs each frame
 * only after activation is switched on, so every subclass must set SetActivation in its start hook
 * or it stays idle.
 */
using UnityEngine;

/// <summary>
/// メインゲーム：ベースビヘイビア
/// </summary>
public abstract class MainGameBaseBehaviour : MonoBehaviour {

	private MainGameManager		_mainGameManager;
	private MainGameOperation	_mainGameOperation;
	private MainGameScore		_mainGameScore;
	private MainGameGenerator	_mainGameGenerator;
	private MainGameLevelManager _mainGameLevelManager;
	private bool	_isInitialEnd;
	private bool	_isActivation;

	protected abstract void MainGame_Start();
	protected abstract void MainGame_Update();

	protected MainGameManager MainGame {
		get {
			return _mainGameManager;
		}
	}

	protected MainGameOperation Operation {
		get {
			return _mainGameOperation;
		}
	}

	protected MainGameScore Score {
		get {
			return _mainGameScore;
		}
	}

	protected MainGameGenerator Generator {
		get {
			return _mainGameGenerator;
		}
	}

	protected MainGameLevelManager LevelManager {
		get {
			return _mainGameLevelManager;
		}
	}

	public bool IsInitialized{
		get{ return _isInitialEnd;}
	}

	public bool	SetActivation {
		set { _isActivation = value; }
	}

	void Start () {
		// The lookups run before MainGame_Start, so the subclass hook can already use the cached
		// references.
		_mainGameOperation = GetComponent< MainGameOperation >();
		_mainGameManager   = GetComponent< MainGameManager >();
		_mainGameScore     = GetComponent< MainGameScore >();
		_mainGameLevelManager = GetComponent< MainGameLevelManager >();
		_mainGameGenerator = GetComponent< MainGameGenerator >();
		MainGame_Start();
		_isInitialEnd = true;
	}

	// Update is called once per frame
	void Update () {
		if(_isActivation){
			MainGame_Update();
		}
	}

}
