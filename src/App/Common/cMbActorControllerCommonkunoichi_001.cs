using UnityEngine;

namespace Samurai.App.Common {
	/// <summary>
	/// 汎用くのいち顔のアクターコントローラー.
	/// </summary>
	[AddComponentMenu ("Samurai/Actor Controller/Common/kunoichi_001")]
	public class cMbActorControllerCommonkunoichi_001 : aMbActorController
	{
		/// <summary>
		/// Awake this instance.
		/// </summary>
		override public void Awake()
		{
			// Adds no behaviour of its own; every Unity message goes straight to
			// aMbActorController, and the class exists to give this face its own component menu
			// entry.
			base.Awake();
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		override public void Start()
		{
			base.Start();
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		override public void Update()
		{
			base.Update();
		}

		/// <summary>
		/// FixedUpdate this instance.
		/// </summary>
		override public void FixedUpdate()
		{
			base.FixedUpdate();
		}
	}
}
