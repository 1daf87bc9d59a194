/*
 * Plays a prize layout for a count set from outside: Start fires the Animator trigger named by the
 * count as text, so prizeCount must be assigned before Start.
 */
using UnityEngine;
using Galnovo.Demo;
using Galnovo.Demo.StringExtensions;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Demo;

/// <summary>
/// Free point prize layout controller.
/// デモ用カットシーンで表示するフリーポイントガチャの景品レイアウト切り替え用
/// </summary>
public class FreePointPrizeLayoutController : Samurai.aMb
{
	[SerializeField, Tooltip ("")]
	private Animator animator;
	private int m_PrizeCount;

	public int prizeCount {
		set{this.m_PrizeCount = value;}
	}


	void Start()
	{
		printf ("prizeCount:".LightBlue () + m_PrizeCount); 
		//Animatorの切り替え

		animator.SetTrigger (m_PrizeCount.ToString());
	}

	void Init()
	{
		
	}

	void Update()
	{
		
	}
}
