/*
 * Controls the Harikoinu actor. It shows and hides the actor's object, and when SetMotionRandom is
 * called every frame, it fires a random animator trigger every 6 to 8 seconds, but only while the
 * animator is in its Idle state.
 */
using UnityEngine;
using Samurai.App.Home;

namespace Samurai.App.Home
{
/*
 *	ハリコイヌコントローラ
 **/

[AddComponentMenu("Samurai/Actor Controller/Editor")]
public class cMbActorControllerHomeHarikoinu : aMbActorController {
	
	private const float IgnoreTimeMin = 6.0f;
	private const float IgnoreTimeMax = 8.0f;
	/// <summary>
	/// Seconds left until the next random motion; the first wait is 6 seconds.
	/// </summary>
	private float IgnoreCount = IgnoreTimeMin;

	#region プロパティ
	float IgnoreTime {
		get
		{
			float time = UnityEngine.Random.Range(IgnoreTimeMin, IgnoreTimeMax);
			return time;
		}
	}

	// Idle以外だとtrue
	bool IsNotIdle {
		get
		{
			bool result = !Anim.GetCurrentAnimatorStateInfo(0).IsName("Idle");
			return result;
		}
	}

	#endregion

	#region MonoBehaviour 派生メソッド

	// 表示
	public override void Show ()
	{
		if( this.Object != null )
		{
			CSTransform.SetSafeActive( this.Object, true );
		}
	}

	// 非表示
	public override void Hide ()
	{
		if( this.Object != null )
		{
			CSTransform.SetSafeActive( this.Object, false );
		}
	}


	public void ResetAutoBone()
	{
		// hardcode
		Transform bone = this.Object.transform.Find("Dummy001");
		if( bone != null )
		{
			cAutoBoneManager manager = bone.gameObject.GetComponent<cAutoBoneManager>();
			if( manager != null )
			{
				manager.Reset();
			}
		}
	}

	public void SetMotionRandom()
	{
		// Counts down by frame time, so it must be called once per frame to keep time.
		IgnoreCount = IgnoreCount - Time.deltaTime;
		if( IgnoreCount > 0)
		{
			return;
		}

		// Outside Idle the countdown is not reset, so the next call tries again.
		if( IsNotIdle )
		{
			return;
		}

		// トリガーの数を調べる
		int num = Anim.parameters.Length;

		if( num > 0 )
		{
			// どの命令を出すか
			int index = UnityEngine.Random.Range( 0,num );

			// トリガーを引く
			Anim.SetTrigger( Anim.parameters[index].name );
		}
		
		// Draws a new random wait of 6 to 8 seconds.
		IgnoreCount = IgnoreTime;
	}
	#endregion
}
}
