/*
 * Shows one crystal by colour id and plays its animator; both arrays are indexed by the same id,
 * so they must stay aligned.
 */
using UnityEngine;
using Galnovo.Demo;
using Galnovo.Demo.SamuraiAndFreeGacha;

using Samurai.App;

public class OrbController : Samurai.aMb
{
	[SerializeField]
	private GameObject[] crystalObjectList;
	[SerializeField]
	private Animator[] crystalAnimatorList;
	private int mColorId;

	public int colorId{ get { return mColorId; } }

	void Start ()
	{
	}



	public void ChaneActiveObject (GameObject[] goList, bool bl)
	{
		foreach (var obj in goList) {
			obj.SetActive (bl);
		}
	}

	public void PlayAnimation ()
	{
		// Uses the id stored by DisplayOrbByID, so call that first; before it, mColorId is 0.
		crystalAnimatorList [mColorId].SetTrigger ("Start");
	}

	public void HideOrbAll ()
	{
		ChaneActiveObject (crystalObjectList, false);
	}

	public void DisplayOrbByID (int id)
	{
		mColorId = id;

		HideOrbAll ();

		printf ("クリスタルコントローラのカラーID:" + mColorId);

		crystalObjectList [mColorId].SetActive (true);

	}
}
