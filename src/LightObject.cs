/*
 * Base for objects whose light is shown or hidden; subclasses override the two calls and keep the
 * visibility flag.
 */
using UnityEngine;


public abstract class LightObject : MonoBehaviour {
	protected bool lightShown;

	public virtual void showLight(){
		lightShown=true;
	}

	public virtual void hideLight(){
		lightShown=false;
	}

	public bool isVisible(){
		return lightShown;
	}
}
