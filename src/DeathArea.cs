using UnityEngine;

public class DeathArea : MonoBehaviour {
	
	protected ChopperLevel gameEngine;
	
	public void initGameEngine(ChopperLevel game) {
		gameEngine = game;
	}
	
	/// <summary>
	/// A victim falling into this area counts as lost to the level.
	/// </summary>
	void OnTriggerEnter2D(Collider2D collid) {
		if (collid.gameObject.tag == "collectable") {
			//a victim has collided this collider
			Victim victim = collid.gameObject.GetComponent<Victim>();
			victim.handleDied();
			gameEngine.handleLostVictim();
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
