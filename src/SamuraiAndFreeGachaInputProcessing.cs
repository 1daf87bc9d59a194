/*
 * Catches taps that hit no NGUI collider: while enabled it is UICamera's fall-through target, and
 * each click is passed to the cut-scene root's InputHandler.
 */
using UnityEngine;

using Samurai.App.Demo;

public class SamuraiAndFreeGachaInputProcessing : Samurai.aMb
{
	[SerializeField]
	cMbDemoSceneSamuraiAndFreeGachaCutMain rootScript;


	// Use this for initialization
	void Start ()
	{
		
	}

    void OnEnable() {

        UICamera.fallThrough = this.gameObject;
    }
    void OnDisable() {

        // Cleared on disable so stray clicks stop reaching the root once this object is off.
        UICamera.fallThrough = null;
    }

	void OnHover (bool isOver)
	{

	}

	void OnPress (bool pressed)
	{
		
	}

	void OnClick ()
	{
        rootScript.InputHandler();
    }

    void OnDoubleClick ()
	{

	}

	void OnSelect (bool selected)
	{
	}

	void OnDrag (Vector2 delta)
	{
	}

	void OnDrop (GameObject go)
	{

	}

	void OnInput (string text)
	{

	}

	void OnSubmit ()
	{

	}

	void OnScroll (float delta)
	{

	}


}
